/*
 * Builds the description that code generation uses for one business controller (usings, model
 * entities with typed properties, and repository lookup methods) from the solution's business
 * entities, base entities and lookups, and keeps a per-solution list of such controllers in a JSON
 * file. Create finds the business entity named like the controller, turns its base entities into
 * GBaseEntity and GProperty entries through AddGBaseEntities, AddGProperty and PropCheck, then
 * ExtractLookups gathers the lookups those properties name and AddGMethodParameter gives each one
 * a repository method. UpdateLookup later adds or drops lookups on a built controller as one
 * property's lookup is set or cleared. LoadGControllerJson and SaveGControllerJson share
 * GControllerList and solutionId, and the list is reread from disk only when the solution ID
 * changes or the list is empty.
 */
using Newtonsoft.Json;
using Silver.Application;
using Silver.Blazor.Editor.Models;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using Silver.Models.EditModel.Lookup;
using Silver.Services.EditorServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Linq;

namespace Silver.Blazor.Editor.Services
{
    public class GeneratorModelFactory : IGeneratorModelFactory
    {
        /// <summary>
        /// ID of the solution whose controllers GControllerList currently holds; set by both save
        /// and load and compared in LoadGControllerJson to decide whether to reread the file.
        /// </summary>
        private string solutionId;


        private readonly IBusinessEntityEditService beService;
        private readonly IBaseEntityEditService baseEES;
        private readonly ILookupEditService lookupES;
        private GControllerList gControllerList;

        /// <summary>
        /// The in-memory controller list that SaveGControllerJson writes out; LoadGControllerJson
        /// creates it if it is null and replaces it when it reads a file.
        /// </summary>
        public GControllerList GControllerList { get => gControllerList; set => gControllerList = value; }

        public GeneratorModelFactory(IBusinessEntityEditService beService, IBaseEntityEditService baseEES, ILookupEditService lookupES)
        {
            this.beService = beService;
            this.baseEES = baseEES;
            this.lookupES = lookupES;
        }

        /// <summary>
        /// Builds ApplicationPath/xml/&lt;solution name&gt;.GeneratedCode.json, so a solution named
        /// Shop maps to Shop.GeneratedCode.json; save and load use the same path, which ties each
        /// file to one solution name.
        /// </summary>
        private string GetSolutionPath(Silver.Application.SilverSolution solution)
        {
            return Path.Combine(Silver.Application.SilverApplication.Instance.Configuration.ApplicationPath,
                    "xml", solution.Configuration.Name + ".GeneratedCode.json");
        }

        /// <summary>
        /// A controller whose name matches no business entity still gets a full GController, but
        /// with an empty model and a repository with no lookups set.
        /// </summary>
        public GController Create(Silver.Application.SilverSolution Solution, BusinessControllerEditModel businessController)
        {
            List<BusinessEntityEditModel> businessEntities = beService.GetList(Solution);
            List<BaseEntityEditModel> baseEntitiesList = baseEES.GetBaseEntityList(Solution);
            // Matching is by exact, case-sensitive name equality, and with several entities of the
            // same name the first one wins.
            var be = businessEntities.FirstOrDefault(x => x.Name == businessController.Name);

                        GController gController;
            if (be is not null)
            {
                // Looked up again by the same name, so this is the entity found above; base entities
                // that the solution no longer holds are left out.
                ICollection<Silver.Models.EditModel.BusinessEntity.BaseEntity> beIR = businessEntities.FirstOrDefault(x => x.Name == businessController.Name).BaseEntity.Where(x => baseEntitiesList.Any(y => y.Name == x.Name)).ToList();
                List<BaseEntityEditModel> baseEntities = new List<BaseEntityEditModel>();
                // Every name in beIR has a match in baseEntitiesList because of the filter above,
                // so this list lines up one to one with beIR and holds no nulls.
                foreach (Silver.Models.EditModel.BusinessEntity.BaseEntity entity in beIR)
                {
                    baseEntities.Add(baseEntitiesList.FirstOrDefault(x => x.Name == entity.Name));
                }
                // The model entities are built before the repository, because ExtractLookups reads
                // the LookupName values that AddGProperty puts on these properties.
                GBaseEntities gBaseEntities = AddGBaseEntities(baseEntities, beIR);
                // The two using entries built from the solution name point at that solution's own
                // Data and Repository namespaces; a null solution name still gives ".Data" and
                // ".Repository", while Namespace falls back to "".
                gController = new GController()
                {
                    Usings = new List<string>()
                    {
                        "Silver.BusinessEntities",
                        "Silver.Core",
                        "Silver.Extensions",
                        "Silver.Models",
                        "Silver.Services",
                        "System.ComponentModel.DataAnnotations",
                        "System.Data",
                        Solution.Configuration.Name + ".Data",
                        Solution.Configuration.Name + ".Repository",
                    },

                    ControllerName = businessController.Name,
                    SolutionName = Solution.Configuration.Name,
                    Namespace = Solution.Configuration.Name ?? "",

                    Model = new GModel()
                    {
                        ControllerName = businessController.Name,
                        GBaseEntities = gBaseEntities
                    },

                    Repository = new GRepository()
                    {
                        ControllerName = businessController.Name,
                        Lookups = ExtractLookups(Solution, gBaseEntities, businessController.Name)
                    },
                };

            }
            else
            {
                gController = new GController()
                {
                    Usings = new List<string>()
                    {
                        "Silver.BusinessEntities",
                        "Silver.Core",
                        "Silver.Extensions",
                        "Silver.Models",
                        "Silver.Services",
                        "System.ComponentModel.DataAnnotations",
                        "System.Data",
                        Solution.Configuration.Name + ".Data",
                        Solution.Configuration.Name + ".Repository",
                    },

                    ControllerName = businessController.Name,
                    SolutionName = Solution.Configuration.Name,
                    Namespace = Solution.Configuration.Name ?? "",

                    Model = new GModel()
                    {
                        ControllerName = businessController.Name,
                        GBaseEntities = new GBaseEntities()
                    },

                    Repository = new GRepository()
                    {
                        ControllerName = businessController.Name,
                    },
                };
            }

            return gController;
        }

        /// <summary>
        /// Produces one GBaseEntity for each business-entity reference, in the reference order, and
        /// looks up each reference's edit model by name to supply the properties.
        /// </summary>
        public GBaseEntities AddGBaseEntities(List<BaseEntityEditModel> baseEntities, ICollection<Silver.Models.EditModel.BusinessEntity.BaseEntity> businessEntities)
        {
            GBaseEntities gbe = new GBaseEntities();

            foreach (Silver.Models.EditModel.BusinessEntity.BaseEntity beItem in businessEntities)
            {

                gbe.BaseEntities.Add(new GBaseEntity()
                {
                    Main = beItem.Behaviour == "Main" ? true : false,
                    Name = beItem.Name,
                    Properties = AddGProperty(baseEntities.FirstOrDefault(x => x.Name == beItem.Name), beItem)
                });

            }

            return gbe;
        }

        /// <summary>
        /// Takes the base entity's edit model (the first parameter) for the property list and the
        /// business-entity reference for the behaviour and the entity name that is stamped onto
        /// every property.
        /// </summary>
        private static GProperties AddGProperty(BaseEntityEditModel baseEntities, Silver.Models.EditModel.BusinessEntity.BaseEntity be)
        {
            GProperties properties = new GProperties();

            foreach (Silver.Models.EditModel.Property prop in baseEntities.Properties.Property)
            {
                // A property with an Input takes its lookup name only when the control type is not
                // an empty string; a property with no Input never links to a lookup.
                if (prop.Input != null)
                {
                properties.Properties.Add(new GProperty()
                {
                    Type = PropCheck(prop),
                    IsNullable = false,
                    Name = prop.BaseEntityPropertyName,
                    Required = prop.Required,
                        KeyProperty = be.Behaviour == "Main" ? prop.PrimaryKey : false,

                        LookupName = prop.Input.ControlType != "" ? prop.Input.LookupName : "",
                    BaseEntityName = be.Name
                });
            }
            else
            {
                    // Same shape as the branch above except that LookupName is always empty, so
                    // ExtractLookups skips this property.
                    properties.Properties.Add(new GProperty()
                    {
                        Type = PropCheck(prop),
                        IsNullable = false,
                        Name = prop.BaseEntityPropertyName,
                        Required = prop.Required,
                        KeyProperty = be.Behaviour == "Main" ? prop.PrimaryKey : false,
                        LookupName = "",
                        BaseEntityName = be.Name
                    });
                }
        }

            return properties;
        }
        /// <summary>
        /// Maps a stored data type to the C# type text written into generated code: TreatAsBoolean
        /// wins over any data type, and the matches are case-sensitive, so "date" becomes
        /// "DateTime?" while "Date" or "int" is passed through unchanged.
        /// </summary>
        private static string PropCheck(Silver.Models.EditModel.Property prop)
        {
            if (prop.TreatAsBoolean)
                return "bool";

            return prop.DataType switch
            {
                "guid" => "string",
                "date" or "datetime" => "DateTime?",
                "oledbimage" => "byte[]",
                "time" => "TimeSpan?",
                _ => prop.DataType
            };
        }

        /// <summary>
        /// Changes the given GLookup objects in place and returns the same instance; a lookup whose
        /// name is not among the solution's lookups, or whose Where.Append list is null, is left
        /// with no Method.
        /// </summary>
        public GLookups AddGMethodParameter(Silver.Application.SilverSolution Solution, GLookups glookups)
        {

            List<LookUpEditModel> lookups = lookupES.GetLookups(Solution);

            foreach (GLookup lookup in glookups.Lookups) // loop though the lookups
            {
                LookUpEditModel lookupEdit = lookups.FirstOrDefault(x => x.Name == lookup.LookupName);

                

                // Lookups are matched by exact name, and the first one wins when several share a
                // name.
                if (lookupEdit != null && lookupEdit.Domain.OleDB.QueryExtensions.Where.Append != null)
                {   
                    //need to extract the Paramaiters from the queryextentions
                    List<GMethodParameter> GmethodParameters = new List<GMethodParameter>(); // Initiate the methodParams

                    ObservableCollection<LookupAppend> append = lookupEdit.Domain.OleDB.QueryExtensions.Where.Append; //extracts the queryextentions from the lookup
                    // An empty append list still reaches the assignment below, giving a method
                    // with no parameters.
                    if (append.Count > 0) //check if queryextentions has many... 
                    {
                        foreach (LookupAppend item in append)
                        {
                            // Each where-append field becomes one parameter, in list order, with
                            // its data type copied as it is and not run through PropCheck.
                            GmethodParameters.Add(new GMethodParameter() { DataType = item.DataType, Name = item.FieldName }); //built ou the method params
                        }
                    }

                   
                    // The method name is built from the lookup name, so a lookup named Country
                    // gives GetCountryLookup.
                    lookup.Method = (new GRepositoryMethod("Get" + lookup.LookupName + "Lookup", GmethodParameters));

                }
            }
            return glookups;
        }
        /// <summary>
        /// Adds one GLookup for every property that names a lookup; two properties using the same
        /// lookup produce two entries, each linking one property, and these are not merged here.
        /// </summary>
        public GLookups ExtractLookups(SilverSolution Solution, GBaseEntities baseEntities, string controllerName)
        {
            GLookups glookups = new GLookups();
            foreach (GBaseEntity be in baseEntities.BaseEntities)
            {
                foreach (GProperty prop in be.Properties.Properties)
                {
                    if (!string.IsNullOrEmpty(prop.LookupName))
                    {
                        glookups.Lookups.Add(new GLookup()
                        {
                            LookupName = prop.LookupName,
                            ControllerName = controllerName,
                            LinkedProperties = new List<string>() { prop.Name },
                        });
                    }
                }
            }

            // The return value is ignored because AddGMethodParameter fills in the same glookups
            // object that is returned below.
            AddGMethodParameter(Solution, glookups);
            return glookups;
        }

        /// <summary>
        /// Called after gProperty's lookup changes to lookupName; a known lookup name adds or
        /// updates its repository entry, and an empty name prunes the entries no property still
        /// uses.
        /// </summary>
        public void UpdateLookup(SilverSolution Solution, GController gController, GProperty gProperty, string lookupName)
        {
            //Load the lookup which was selected
            List<LookUpEditModel> lookups = lookupES.GetLookups(Solution);
            LookUpEditModel lookup = lookups.FirstOrDefault(x => x.Name == lookupName);


            if (lookup != null)
            {
                // Only lookups with a where-append list get a repository entry, as in
                // AddGMethodParameter, so selecting any other lookup leaves the repository
                // unchanged.
                if (lookup.Domain.OleDB.QueryExtensions.Where.Append != null)
                {
                    if (gController.Repository.Lookups == null)
                    {
                        gController.Repository.Lookups = new GLookups();
                    }
                    //need to extract the fieldName from the queryextentions
                    List<GMethodParameter> GmethodParameters = new List<GMethodParameter>(); // Initiate the methodParams

                    ObservableCollection<LookupAppend> append = lookup.Domain.OleDB.QueryExtensions.Where.Append; //extracts the queryextentions from the lookup
                    if (append.Count > 0) //check if queryextentions has many... 
                    {
                        foreach (LookupAppend item in append)
                        {
                            GmethodParameters.Add(new GMethodParameter() { DataType = item.DataType, Name = item.FieldName }); //built ou the method params
                        }
                    }

                    // An existing entry for the same lookup is reused, so a second property
                    // choosing it is appended to that entry's LinkedProperties instead of adding a
                    // new lookup.
                    GLookup glookup = gController.Repository.Lookups.Lookups.FirstOrDefault(x => x.LookupName == lookupName);
                    if (glookup == null)
                    {
                        glookup = new GLookup() { LinkedProperties = new List<string>() };
                        gController.Repository.Lookups.Lookups.Add(glookup);
                    }


                    glookup.ControllerName = gController.ControllerName;
                    glookup.LookupName = lookupName;
                    // Nothing checks whether the name is already listed, so setting the same
                    // lookup twice on one property lists it twice.
                    glookup.LinkedProperties.Add(gProperty.Name);
                    glookup.Method = (new GRepositoryMethod("Get" + lookupName + "Lookup", GmethodParameters));
                }
            }


            //remove if not used.
            if (string.IsNullOrEmpty(lookupName))
            {
                // Contains compares by Equals, so gProperty must be one of the property objects
                // held in this controller's model for the pruning below to run.
                List<GBaseEntity> be = gController.Model.GBaseEntities.BaseEntities.Where(x => x.Properties.Properties.Contains(gProperty)).ToList(); // create a list of base entities which has the inputted property.

                // For example, with lookup A linked to P1 and P2 and lookup B linked to P3,
                // clearing P3 when its LookupName is already empty leaves lookProps as P1 and P2,
                // so gLookups holds A twice and B is dropped; the Distinct at the end removes the
                // repeat.
                if (be.Count > 0)
                {
                    // The properties of all base entities are scanned, as ExtractLookups does, so a
                    // lookup stays while a property of any base entity still uses it.
                    List<GProperty> lookProps = gController.Model.GBaseEntities.BaseEntities.SelectMany(x => x.Properties.Properties).Where(x => !string.IsNullOrEmpty(x.LookupName)).ToList(); //list of the properties which still use a lookup.
                    ObservableCollection<GLookup> gLookups = new ObservableCollection<GLookup>();
                    foreach (GProperty lookupProp in lookProps)
                    {
                        // A property may still name a lookup that has no entry in Repository.Lookups
                        // (one without a Where.Append list); it adds nothing.
                        GLookup usedLookup = gController.Repository.Lookups.Lookups.FirstOrDefault(x=> x.LookupName == lookupProp.LookupName );
                        if (usedLookup != null)
                            gLookups.Add(usedLookup); //adds the associated lookups to gLookups list to be used declared above.
                    }

                    // The same GLookup can occur several times in gLookups, which is harmless here
                    // because removing a name that is already gone changes nothing.
                    foreach (GLookup gLookup in gLookups)
                    {
                        gLookup.LinkedProperties.RemoveAll(x => x == gProperty.Name); //the cleared property is no longer used in the lookups that stay.
                    }

                    gController.Repository.Lookups.Lookups = gLookups;
                }
            }
            // A name that matches no lookup of the solution is cleared from the property, so it is
            // not saved pointing at a lookup that does not exist.
            if (!string.IsNullOrEmpty(lookupName) && lookup == null)
            {
                gProperty.LookupName = "";
            }

            // Removes duplicate entries from the list, comparing them with Equals, whichever
            // branch ran above.
            gController.Repository.Lookups.Lookups = new ObservableCollection<GLookup>(gController.Repository.Lookups.Lookups.Distinct());
            

        }
        /// <summary>
        /// Writes the whole controller list, not just one controller, to the solution's file and
        /// returns true once it is written; only FileNotFoundException is caught, so any other IO
        /// or serialization error is thrown to the caller.
        /// </summary>
        public bool SaveGControllerJson(SilverSolution solution)
        {
            try
            {
                var settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };

                string solutionPath = GetSolutionPath(solution);

                string json = JsonConvert.SerializeObject(GControllerList, settings);
                File.WriteAllText(solutionPath, json);
                // The list in memory is what the file now holds, so a later load keeps it instead
                // of rereading the file.
                solutionId = solution.Configuration.ID;
                return true;
            }
            catch (FileNotFoundException ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }

        }

        /// <summary>
        /// Keeps the controller list in memory across calls and reads the file only when the
        /// solution ID differs from solutionId or the list is empty, so edits in memory are not
        /// overwritten by the saved copy while the same solution stays open.
        /// </summary>
        public void LoadGControllerJson(SilverSolution solution)
        {
            //this is used to keep the generatedCode object in memory until the asolution is changed.



            if (GControllerList == null)
            {
                GControllerList = new GControllerList();
            }

            if (solutionId != solution.Configuration.ID || GControllerList.GControllers.Count == 0)
            {

                try
                {


                    string solutionPath = GetSolutionPath(solution);


                    // With no file the list starts empty for this solution, so the previous
                    // solution's controllers are not kept.
                    if (File.Exists(solutionPath))
                    {
                        var jsonString = File.ReadAllText(solutionPath);
                        // An existing but empty file leaves the current list as it is, and
                        // solutionId is still updated below.
                        if (!string.IsNullOrEmpty(jsonString))
                        {
                            // The deserialized list replaces the current one as a whole, so
                            // controllers that are not in the file are dropped.
                            GControllerList = JsonConvert.DeserializeObject<GControllerList>(jsonString);

                        }
                    }
                    else GControllerList = new GControllerList();

                    // solutionId is stored only after the file was read or found missing, so a
                    // failed load is retried on the next call.
                    solutionId = solution.Configuration.ID;
                }
                catch (FileNotFoundException ex)
                {
                    // A FileNotFoundException is only logged, and because solutionId is left
                    // unchanged, the next call tries the read again.
                    Console.WriteLine(ex.ToString());

                }





            }




        }
    }
}
