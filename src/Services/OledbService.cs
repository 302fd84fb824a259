/*
 * Keeps OleDB tables in step with base-entity edit models. Each entity operation finds the
 * solution's OleDB domain whose Identifier matches the entity's OleDBIdentifier, then reads the
 * table's columns through SqlBuilder.GetOledbDatabaseTableColumns. The Try* methods add missing
 * audit or key columns with ALTER TABLE through RunSql. After a successful statement they reload
 * the column list, add a matching Property to the edit model, and add a business-entity Property
 * to the entity fetched from businessEES. RunSql opens a fresh connection for each statement and
 * reduces any failure to false. GetAvailableTables and IsServerAvailable reset the shared Errors
 * property and report outcomes as SilverActionResult values.
 */
using Silver.Core;
using Silver.Services;
using Silver.Services.EditorServices;
using Microsoft.Data.SqlClient;
using System.Data;
using Silver.Models.EditModel;
using Pluralize.NET;
using Silver.Application;
using Silver.Models.ViewModels;
using System.Data.OleDb;

namespace Silver.Blazor.Editor.Services
{
    public class OledbService : IOledbService
    {
        private readonly IEditorService editorService;
        private readonly IDomainService domainService;
        private readonly IBusinessEntityEditService businessEES;
        private readonly IPluralize pluralizer;
        private readonly IUserService userService;
        private readonly ISilverControllerEditService silverControllerEditService;
        private readonly IBusinessEntityEditService businessEntityEditService;

        /// <summary>
        /// Replaced at the start of GetAvailableTables and IsServerAvailable, so it only reflects
        /// the latest of those calls; the Try* methods never write to it.
        /// </summary>
        public Errors Errors { get; set; }
        public OledbService(IEditorService editorService, IDomainService domainService, IBusinessEntityEditService businessEES, IPluralize pluralizer, IUserService userService, ISilverControllerEditService silverControllerEditService, IBusinessEntityEditService businessEntityEditService)
        {
            Errors = new Errors();
            this.editorService = editorService;
            this.domainService = domainService;
            this.businessEES = businessEES;
            this.pluralizer = pluralizer;
            this.userService = userService;
            this.silverControllerEditService = silverControllerEditService;
            this.businessEntityEditService = businessEntityEditService;
            Console.WriteLine($"{GetType().Name} Initialized...");
        }
        /// <summary>
        /// Returning true only means the domain was found; a failed ALTER leaves the column missing
        /// and the method still returns true.
        /// </summary>
        public bool TryAddCreator(SilverSolution solution, BaseEntityEditModel baseEntityModel)
        {
            var sqlDomain = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == baseEntityModel.Domain.OleDB.OleDBIdentifier);
            if (sqlDomain != null)
            {
                // Loaded first so the existence checks below test the live table rather than
                // whatever list the model held before.
                baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, sqlDomain.ConnectionString);


                // Column names are matched exactly here, so "created" in lower case would not
                // count and the ALTER would be attempted.
                if (!baseEntityModel.DbColumnInfos.Any(x => x.COLUMN_NAME == "Created"))
                {
                    // Create Created column in data table 
                    var cmdText = $"ALTER TABLE {baseEntityModel.DbColumnInfos.FirstOrDefault().TABLE_NAME} ADD Created DATETIME NULL DEFAULT GETDATE()";
                    // The table name is taken from the first column row, so the table must already
                    // have at least one column.
                    var result = RunSql(cmdText, sqlDomain.ConnectionString);
                    // Add Created column in data table 

                    if (result)
                    {
                        // Reload DbColumnInfos on baseEntityModel
                        baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, sqlDomain.ConnectionString);
                        // Add Created property in BaseEntityModel
                        AddBaseEntityProperty(baseEntityModel, columnName: "Created");
                        // Update BusinessEntity
                        UpdateBusinessEntity(solution, baseEntityModel: baseEntityModel, "Created");
                    }
                }
                // The CreatedBy check sees the list reloaded after a successful Created step, or
                // the original list if that step failed.
                if (!baseEntityModel.DbColumnInfos.Any(x => x.COLUMN_NAME == "CreatedBy"))
                {
                    // Create CreatedBy column in data table 
                    var cmdText = $"ALTER TABLE {baseEntityModel.DbColumnInfos.FirstOrDefault().TABLE_NAME} ADD CreatedBy UNIQUEIDENTIFIER NULL";
                    var result = RunSql(cmdText, sqlDomain.ConnectionString);
                    // Add Created column in data table 

                    if (result)
                    {
                        // Reload DbColumnInfos on baseEntityModel
                        baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, sqlDomain.ConnectionString);
                        // Add Created property in BaseEntityModel
                        AddBaseEntityProperty(baseEntityModel, columnName: "CreatedBy");
                        // Update BusinessEntity
                        UpdateBusinessEntity(solution, baseEntityModel: baseEntityModel, "CreatedBy");
                    }
                }
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Unlike the Try* methods, this does not test the domain for null before use.
        /// </summary>
        public bool CreateTableFromBaseEntity(SilverSolution solution, BaseEntityEditModel bEditModel)
        {
            var sqlDomain = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == bEditModel.Domain.OleDB.OleDBIdentifier);
            // Parsed only to read the database name. A missing domain throws here.
            var sqlConBuilder = SqlBuilder.TryParsConnectionString(sqlDomain.ConnectionString);
            // The query is built from the edit model's definition plus the database name parsed
            // out of the connection string.
            var cmdText = SqlBuilder.CreateTableQuery(bEditModel, sqlConBuilder.DatabaseName);
            return RunSql(cmdText, sqlDomain.ConnectionString);
        }
        public bool TryAddModifier(SilverSolution solution, BaseEntityEditModel baseEntityModel)
        {
            var sqlDomain = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == baseEntityModel.Domain.OleDB.OleDBIdentifier);
            if (sqlDomain != null)
            {
                baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, sqlDomain.ConnectionString);
               
               
                // Mirrors TryAddCreator for Modified and ModifiedBy; each statement runs on its
                // own connection, so one column can be added while the next fails.
                if (!baseEntityModel.DbColumnInfos.Any(x => x.COLUMN_NAME == "Modified"))
                {
                    // Create Modified column in data table 
                    var cmdText = $"ALTER TABLE {baseEntityModel.DbColumnInfos.FirstOrDefault().TABLE_NAME} ADD Modified DATETIME NULL DEFAULT GETDATE()";
                    var result = RunSql(cmdText, sqlDomain.ConnectionString);
                    // Add Modified column in data table 

                    if (result)
                    {
                        // Reload DbColumnInfos on baseEntityModel
                        baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, sqlDomain.ConnectionString);
                        // Add Modified property in BaseEntityModel
                        AddBaseEntityProperty(baseEntityModel, columnName: "Modified");
                        // Update BusinessEntity
                        UpdateBusinessEntity(solution, baseEntityModel: baseEntityModel, "Modified");
                    }
                }
                if (!baseEntityModel.DbColumnInfos.Any(x => x.COLUMN_NAME == "ModifiedBy"))
                {
                    // Create ModifiedBy column in data table 
                    var cmdText = $"ALTER TABLE {baseEntityModel.DbColumnInfos.FirstOrDefault().TABLE_NAME} ADD ModifiedBy UNIQUEIDENTIFIER NULL";
                    var result = RunSql(cmdText, sqlDomain.ConnectionString);
                    // Add Modified column in data table 

                    if (result)
                    {
                        // Reload DbColumnInfos on baseEntityModel
                        baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, sqlDomain.ConnectionString);
                        // Add Modified property in BaseEntityModel
                        AddBaseEntityProperty(baseEntityModel, columnName: "ModifiedBy");
                        // Update BusinessEntity
                        UpdateBusinessEntity(solution, baseEntityModel: baseEntityModel, "ModifiedBy");
                    }
                }
                return true;
            }
            else
                return false;
        }
        public async Task<SilverActionResult> GetAvailableTables(string connectionString)
        {
            // Cleared here and then cleared again inside IsServerAvailable, so errors from an
            // earlier call never leak into this result.
            Errors = new Errors();

            // Tesing server connection
            var checkServerStatus = await IsServerAvailable(connectionString);

            // Only an explicit Error result stops here; the server check runs without the catalog,
            // so a reachable server with a bad database name still passes.
            if (checkServerStatus.Result == SilverActionResult.SilverActionsResults.Error)
            {
                // Server is unavailable or has an error!
                // Note:: Possible not reachable, maybe a problem with the cenvention string?
                return checkServerStatus;
            }

            List<string> tables = new List<string>();

            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                try
                {

                    //Server cenvention is valid
                    // Open the connection
                    connection.Open();

                    // Get the list of catalogs
                    DataTable schemaTable = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Catalogs, null);

                    if (schemaTable != null)
                    {
                        foreach (DataRow row in schemaTable.Rows)
                        {
                            string tableName = row["CATALOG_NAME"].ToString();
                            tables.Add(tableName);
                           
                        }
                    }

                    // Returning inside the try leaves the failure result below reachable only
                    // through one of the catch blocks.
                    return new SilverActionResult() { ResultObject = tables };

                }
                catch (OleDbException oe)
                {
                    // Each catch records the message and falls through to the error result instead
                    // of rethrowing.
                    Errors.Add(new Error(oe.Message));
                }
                catch (ArgumentException ae)
                {

                    Errors.Add(new Error(ae.Message));
                }
                catch (Exception e)
                {

                    Errors.Add(new Error(e.Message));
                }
                finally
                {
                    connection.Dispose();
                }

            }

            // The Errors passed back are the ones collected by this call's catch blocks.
            return new SilverActionResult(SilverActionResult.SilverActionsResults.Error, Errors, "Failed to fetch the list of tables from server");
        }
        public async Task<SilverActionResult> IsServerAvailable(string connectionString, int timeout = 0)
        {
            Errors = new Errors();

            // Get Database name
            OleDbConnectionStringBuilder oleDbConnectionString = new OleDbConnectionStringBuilder(connectionString);

            // DbConnectionStringBuilder keys are case-insensitive, so "Initial Catalog" in the
            // string matches; when the key is absent, database is null and the string is used
            // unchanged.
            oleDbConnectionString.TryGetValue("initial catalog", out object database);

            // Replace exsisting database name in connection string if any
            if (database != null && database.ToString() != "")
            {
                // Removes the catalog, so the connection opens at server level and a missing
                // database does not count as an unreachable server.
                oleDbConnectionString.Remove("initial catalog");
                connectionString = oleDbConnectionString.ConnectionString;
            }

            OleDbConnection? connection = new OleDbConnection(connectionString);

            try
            {
                await connection.OpenAsync();
                // Success depends only on OpenAsync completing; no command is run against the
                // server.
                return new SilverActionResult(SilverActionResult.SilverActionsResults.Ok, null, "OleDB server is available", null);
            }
            catch (OleDbException oe)
            {
                Errors.Add(new Error(oe.Message));
            }
            catch (ArgumentException ae)
            {
                Errors.Add(new Error(ae.Message));
            }
            catch (Exception e)
            {
                Errors.Add(new Error(e.Message));
            }
            finally
            {
                connection.Dispose();
            }
            // Reached only after one of the catch blocks has added a message to Errors.
            return new SilverActionResult(SilverActionResult.SilverActionsResults.Error, Errors, "OleDB server is unavailable");
        }
        /// <summary>
        /// Each call uses its own connection with no shared transaction, so every statement commits
        /// on its own. Any exception is written to the console and turned into false, so callers
        /// learn nothing about the cause.
        /// </summary>
        static bool RunSql(string cmdText, string conString)
        {
            try
            {
                using var conn = new OleDbConnection(conString);
                using var cmd = new OleDbCommand(cmdText, conn);
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// When Id is true the property is typed "guid" and marked as primary key; otherwise
        /// GetDataType supplies the type, which is "" for any name besides the four audit columns.
        /// </summary>
        public void AddBaseEntityProperty(BaseEntityEditModel baseEntityModel, string columnName, bool Id = false)
        {
            // Null when columnName is not in the current DbColumnInfos, which is why callers
            // reload that list right after the ALTER.
            Silver.Models.DbColumnInfo dbcInfo = baseEntityModel.DbColumnInfos.FirstOrDefault(x => x.COLUMN_NAME == columnName);
            if (Id)
            {
                baseEntityModel.Properties.Property.Add(new Silver.Models.EditModel.Property()
                {
                    BaseEntity = baseEntityModel,
                    BaseEntityPropertyName = columnName,
                    DataType = "guid",
                    PrimaryKey = true,
                    Label = new Silver.Models.EditModel.Label() { LabelText = columnName },
                    Input = new Silver.Models.EditModel.Input(),
                    Domain = new Silver.Models.EditModel.Domain()
                    {
                        OleDB = new Silver.Models.EditModel.OleDB()
                        {
                            DataColumnName = columnName
                        }
                    },
                    DbColumnInfo = dbcInfo
                });
            }                
            else
            {
                baseEntityModel.Properties.Property.Add(new Silver.Models.EditModel.Property()
                {
                    BaseEntity = baseEntityModel,
                    BaseEntityPropertyName = columnName,
                    DataType = GetDataType(columnName),
                    Label = new Silver.Models.EditModel.Label() { LabelText = columnName },
                    Input = new Silver.Models.EditModel.Input(),
                    Domain = new Silver.Models.EditModel.Domain()
                    {
                        OleDB = new Silver.Models.EditModel.OleDB()
                        {
                            DataColumnName = columnName
                        }
                    },
                    DbColumnInfo = dbcInfo
                });
            }
        }
        /// <summary>
        /// Does nothing when the list is null or no business entity has the edit model's Name.
        /// </summary>
        void UpdateBusinessEntity(SilverSolution solution, BaseEntityEditModel baseEntityModel, string columnName, bool Id=false)
        {
            var businessEntities = businessEES.GetList(solution);
            if (businessEntities != null)
            {
                var businessEntity = businessEntities.FirstOrDefault(x => x.Name == baseEntityModel.Name);
                if (businessEntity != null)
                {
                    // First requires a base entity with that same Name inside the matched business
                    // entity; if there is none, it throws InvalidOperationException.
                    var baseEntity = businessEntity.BaseEntity.First(x => x.Name == baseEntityModel.Name);

                    // A key column gets a property hidden from add, update and list views, with no
                    // ordinal or source. An audit column gets an ordinal, is read-only on input,
                    // and takes its value from GetSourceModel.
                    if (Id)
                    {
                        baseEntity.Property.Add(new Silver.Models.EditModel.BusinessEntity.Property()
                        {
                            BaseEntityPropertyName = columnName,
                            Label = new Silver.Models.EditModel.BusinessEntity.Label() { LabelText = columnName },
                            Input = new Silver.Models.EditModel.BusinessEntity.Input()
                            {
                                ShowOnAddNew = false,
                                ShowOnUpdate = false,
                            },
                            Search = new Silver.Models.EditModel.BusinessEntity.Search(),
                            List = new Silver.Models.EditModel.BusinessEntity.List()
                            {
                                ListColumnField = "false"
                            },
                            Domain = new Silver.Models.EditModel.BusinessEntity.Domain()
                        });
                    }
                    else
                    { 
                        baseEntity.Property.Add(new Silver.Models.EditModel.BusinessEntity.Property()
                        {
                            BaseEntityPropertyName = columnName,
                            OrdinalPosition = GetOrdinalPosition(columnName),
                            Label = new Silver.Models.EditModel.BusinessEntity.Label() { LabelText = columnName },
                            Input = new Silver.Models.EditModel.BusinessEntity.Input()
                            {
                                ShowOnAddNew = false,
                                ShowOnUpdate = false,
                                ReadOnly = "true",
                                EditableOnUpdate = false
                            },
                            Source = GetSourceModel(columnName),
                            Domain = new Silver.Models.EditModel.BusinessEntity.Domain()
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Orders the audit columns after ordinary ones, for example "ModifiedBy" gives 103. Any
        /// other name shares 100 with "Created".
        /// </summary>
        int GetOrdinalPosition(string columnName) => columnName switch
        {
            "Created" => 100,
            "CreatedBy" => 101,
            "Modified" => 102,
            "ModifiedBy" => 103,
            _ => 100
        };
        /// <summary>
        /// Maps each audit column to the type string stored on the edit-model property; unknown
        /// names give an empty string.
        /// </summary>
        string GetDataType(string columnName) => columnName switch
        {
            "Created" => "datetime",
            "CreatedBy" => "guid",
            "Modified" => "datetime",
            "ModifiedBy" => "guid",
            _ => ""
        };
        /// <summary>
        /// The Created pair is filled only on add new, while the Modified pair is filled on both
        /// add new and update. Each pair uses one identifier for the time and one for the user.
        /// </summary>
        Silver.Models.EditModel.BusinessEntity.Source GetSourceModel(string columnName) => columnName switch
        {
            "Created" => new Silver.Models.EditModel.BusinessEntity.Source
            {
                DynamicIdentifier = "$$System:DateTimeNow$$",
                OnAddNew = true
            },
            "CreatedBy" => new Silver.Models.EditModel.BusinessEntity.Source
            {
                DynamicIdentifier = "$$Security:UserControllerID$$",
                OnAddNew = true
            },
            "Modified" => new Silver.Models.EditModel.BusinessEntity.Source
            {
                DynamicIdentifier = "$$System:DateTimeNow$$",
                OnAddNew = true,
                OnUpdate = true
            },
            "ModifiedBy" => new Silver.Models.EditModel.BusinessEntity.Source
            {
                DynamicIdentifier = "$$Security:UserControllerID$$",
                OnAddNew = true,
                OnUpdate = true
            },
            _ => new Silver.Models.EditModel.BusinessEntity.Source()
        };
        /// <summary>
        /// The key name is the singular form of the entity name plus "Id"; for example, a Name of
        /// "Customers" gives "Customer" and a column named CustomerId.
        /// </summary>
        public bool TryAddId(SilverSolution solution, BaseEntityEditModel baseEntityModel)
        {
            var sqlDomain = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == baseEntityModel.Domain.OleDB.OleDBIdentifier);
            if (sqlDomain != null)
            {
                string singlurName = pluralizer.Singularize(baseEntityModel.Name);
                // Held in a local, so the model's DbColumnInfos changes only after the column has
                // actually been added.
                var dbColumInfo = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, sqlDomain.ConnectionString);
                if (!dbColumInfo.Any(x => x.COLUMN_NAME == singlurName + "Id"))
                {
                    // Create Id column in data table 
                    var cmdText = $"ALTER TABLE {dbColumInfo.FirstOrDefault().TABLE_NAME} ADD {singlurName}Id UNIQUEIDENTIFIER NOT NULL PRIMARY KEY DEFAULT NEWID()";
                    var result = RunSql(cmdText, sqlDomain.ConnectionString);
                    // Add Id column in data table 

                    if (result)
                    {
                        // Reloaded so the new key column's info can be found by name and attached
                        // to the property.
                        baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, sqlDomain.ConnectionString);
                        //// Add Id property in BaseEntityModel
                        AddBaseEntityProperty(baseEntityModel, singlurName + "Id", Id: true);
                        // Update BusinessEntity
                        UpdateBusinessEntity(solution, baseEntityModel: baseEntityModel, singlurName + "Id",Id:true);
                    }
                }                
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Returns true when the table already has a column of that name, compared without regard
        /// to case. A missing domain also gives false, so callers cannot tell it apart from an
        /// absent column.
        /// </summary>
        public bool ColumnIsAvailable(SilverSolution solution, BaseEntityEditModel baseEntityModel, string columnName)
        {
            var sqlDomain = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == baseEntityModel.Domain.OleDB.OleDBIdentifier);
            if (sqlDomain != null)
            {
                var dbColumInfo = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, sqlDomain.ConnectionString);
                foreach (var item in dbColumInfo)
                {
                    if (item.COLUMN_NAME.ToLower() == columnName.ToLower())
                    {
                        return true;
                    }
                }
                return false; 
                
            }
            else
                return false;
        }
        /// <summary>
        /// Runs the given text as is on the given connection; the bool is RunSql's success flag.
        /// </summary>
        public bool CreateTableFromQuery(string query, string conString)
        {
            return RunSql(query, conString);
        }
        public void CreateNewProperties(BaseEntityEditModel beem, string dbName, string connectionString)
        {
            System.Text.StringBuilder cmdBuilder = new System.Text.StringBuilder();

            List<string> newEntityBaseProperties = new List<string>();
        }
        /// <summary>
        /// Single quotes are doubled for the N'' literal and ']' is doubled inside the brackets, so
        /// "a]b" becomes [a]]b]. The IF NOT EXISTS guard makes a repeated call succeed without
        /// creating a second database.
        /// </summary>
        public bool CreateDatabase(string databaseName, string conString)
        {
            string cmdText = $"IF NOT EXISTS (SELECT name FROM sys.databases WHERE name = N'{databaseName?.Replace("'", "''")}') " +
                              "CREATE DATABASE[" + databaseName?.Replace("]", "]]") + "]";
            return RunSql(cmdText, conString);
        }

        public bool DropDatabase(string databaseName, string conString)
        {
            // Uses the same bracket escaping as CreateDatabase, but has no existence check, so a
            // missing database makes RunSql return false.
            string cmdText = "DROP DATABASE [" + databaseName?.Replace("]", "]]") + "];";
            return RunSql(cmdText, conString);
        }
        /// <summary>
        /// Each property must carry a DbColumnInfo, and the domain must exist, since neither is
        /// checked before use.
        /// </summary>
        public SilverActionResult CreateNewColumns(SilverSolution solution, BaseEntityEditModel beem)
        {
            var oleDomain = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == beem.Domain.OleDB.OleDBIdentifier);
            var sqlCB = SqlBuilder.TryParsConnectionString(oleDomain.ConnectionString);
            var cmdText = string.Empty;
            List<string> logList = new List<string>();
            bool result;
            SilverActionResult sr = new SilverActionResult() { Result = SilverActionResult.SilverActionsResults.Ok };

            // Only properties flagged IsNewColumn are sent, so a second call skips columns already
            // added.
            foreach (var newProperty in beem.Properties.Property.Where(x => x.DbColumnInfo.IsNewColumn))
            {
                cmdText = SqlBuilder.CreateNewColumnQuery(newProperty, beem.BusinessObjectName, sqlCB.DatabaseName);

                result = RunSql(cmdText, oleDomain.ConnectionString);

                if (result)
                {
                    // The flag is cleared only after success, so a failed column and every one
                    // after it remain flagged for the next attempt.
                    newProperty.DbColumnInfo.IsNewColumn = false;
                    logList.Add($"New Column {newProperty.BaseEntityPropertyName} added to {sqlCB.DatabaseName} successfully!");
                }
                else
                {
                    logList.Add($"column {newProperty.BaseEntityPropertyName} could not be added to {sqlCB.DatabaseName}");
                    sr.Errors.Add(new Error(logList.Last()));
                    sr.Result = SilverActionResult.SilverActionsResults.Error;
                    // Stops at the first failure. Columns added before it stay in the table, and
                    // the log ends with the failure message, which is also copied into Errors.
                    break;
                }

            }
            // The caller receives one message per attempted column, in the order they were tried.
            sr.ResultObject = logList;
            return sr;
        }
    }
}
