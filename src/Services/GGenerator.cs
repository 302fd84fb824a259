/*
 * Builds C# source text for generated model and repository classes from a GController description,
 * and a simpler model class for a business entity. The public entry points write using directives
 * and a braced namespace block. Inside it they place the text from GenerateModel and/or
 * GenerateRepository, indented one tab by AddIdentationToLines. The byte[] variants return that
 * same text encoded as UTF-8. GenerateModel derives one property list and feeds it to the
 * property, DataRow-constructor and business-entity-constructor emitters. GenerateRepository
 * appends one section per enabled repository flag in a fixed order, and only the lookup section
 * reads from the injected lookupEditService.
 */
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Lookup;
using System.IO;
using System.Text;
using Silver.Application;
using Silver.Blazor.Editor.Models;
using Silver.Services.EditorServices;

namespace Silver.Blazor.Editor.Services;

/// <summary>
/// Implements IGGenerator and keeps no state between calls apart from the injected service, so each
/// generated text depends only on the arguments passed in.
/// </summary>
public class GGenerator : IGGenerator
{
    /// <summary>
    /// Read only by GenerateRepoLookup, which is why that emitter is an instance method while the
    /// other emitters are static.
    /// </summary>
    private readonly ILookupEditService lookupEditService;

    public GGenerator(ILookupEditService lookupEditService)
    {
        this.lookupEditService = lookupEditService;
    }
    
    
    /// <summary>
    /// Emits a class named after beModel.Name with a "Model" suffix, so "Order" becomes "public
    /// class OrderModel", and gives it one get/set auto-property per distinct property of the
    /// matched base entities. The output has no usings or namespace.
    /// </summary>
    public string GetBusinessEntitiesModelCode(BusinessEntityEditModel beModel, List<BaseEntityEditModel> beList)
    {
        var tempCode = "";
        var baseEntityList = new List<BaseEntityEditModel>();
        // If beList holds two entries with the same name, FirstOrDefault takes the first. A name
        // listed twice in beModel is added twice, but its properties collapse in the DistinctBy
        // below.
        foreach (var entity in beModel.BaseEntity.Where(x => beList.Any(y => y.Name == x.Name)))
        {
            // The order follows beModel.BaseEntity. A name with no match in beList is left out.
            baseEntityList.Add(beList.FirstOrDefault(x => x.Name == entity.Name));
        }

        // Keeps the first occurrence of each BaseEntityPropertyName, so a property shared by two
        // base entities takes its type from the earlier one.
        var properties = baseEntityList.Select(x => x.Properties).ToList().SelectMany(x => x.Property).ToList()
            .DistinctBy(x => x.BaseEntityPropertyName).ToList();
            
        tempCode += $"public class {beModel.Name}Model\n";
        tempCode += "{\n";
        foreach (var property in properties)
        {
            // For example, DataType "date" and name OrderDate produce "\tpublic DateTime?
            // OrderDate {get; set;}".
            tempCode += $"\tpublic {PropCheck(property)} {property.BaseEntityPropertyName} " + "{get; set;}\n";
        }

        tempCode += "}\n";
        return tempCode;
    }
    /// <summary>
    /// Produces the same text as EncloseModelWithNameSpace, returned as UTF-8 bytes.
    /// </summary>
    public byte[] GetModelCsFile(SilverSolution solution, GController gController)
    {
        var result = "";
        var body = "";
        // Usings come first so they sit above the namespace block in the produced file.
        result += AddUsings(gController);
        result += $"namespace {gController.Namespace}\n";
        result += "{\n";
        body += GenerateModel(gController);
        // Shifts the whole model one tab to the right inside the namespace braces. Lines that are
        // already indented gain one more tab.
        body = AddIdentationToLines(1, body);
        result += body;
        // The closing namespace brace has no trailing newline.
        result += "}";
        return Encoding.UTF8.GetBytes(result);
    }

    /// <summary>
    /// When gController.Repository is null, GenerateRepository returns an empty string, and the
    /// output holds only the usings and an empty namespace block.
    /// </summary>
    public byte[] GetRepositoryCsFile(SilverSolution solution, GController gController)
    {
        var result = "";
        var body = "";
        result += AddUsings(gController);
        result += $"namespace {gController.Namespace}\n";
        result += "{\n";
        body += GenerateRepository(solution, gController);
        body = AddIdentationToLines(1, body);
        result += body;
        result += "}";
        return Encoding.UTF8.GetBytes(result);
    }
    
    public string EncloseModelWithNameSpace(SilverSolution solution, GController gController)
    {
        var result = "";
        var body = "";
        result += AddUsings(gController);
        result += $"namespace {gController.Namespace}\n";
        result += "{\n";
        body += GenerateModel(gController);
        body = AddIdentationToLines(1, body);
        result += body;
        result += "}";
        return result;
    }

    /// <summary>
    /// GenerateModel ends with "}\n", so the repository class starts on its own line after the
    /// model class.
    /// </summary>
    public string EncloseModelAndRepoWithNameSpace(SilverSolution solution, GController gController)
    {
        var result = "";
        var body = "";
        result += AddUsings(gController);
        result += $"namespace {gController.Namespace}\n";
        result += "{\n";
        body += GenerateModel(gController);
        body += GenerateRepository(solution, gController);
        body = AddIdentationToLines(1, body);
        result += body;
        result += "}";
        return result;
    }

    /// <summary>
    /// Writes one using line per entry, in list order, with no de-duplication. An empty Usings list
    /// yields an empty string.
    /// </summary>
    private static string AddUsings(GController gController)
    {
        var tempCode = string.Empty;
        foreach (var nameSpace in gController.Usings)
        {
            tempCode += $"using {nameSpace};\n";
        }

        return tempCode;
    }
    
    /// <summary>
    /// Writes the members in this order: the optional Errors property, the properties, the
    /// parameterless constructor, GetEntity, the optional DataRow constructor and the
    /// IBusinessEntity constructor.
    /// </summary>
    private static string GenerateModel(GController gController)
    {
        var tempCode = "";
        if (gController.Model.Serializable)
        {
            tempCode += "[Serializable]\n";
        }
        tempCode += $"public partial class {gController.Model.ClassName}\n";
        tempCode += "{\n";

        // Properties are de-duplicated by Name, and the first base entity listed wins. The same
        // list of enabled properties feeds the declarations and both constructors, so they stay in step.
        var properties = gController.Model.GBaseEntities.BaseEntities.SelectMany(x => x.Properties.Properties).ToList()
            .DistinctBy(x => x.Name).Where(x => x.Enable).ToList();
        // The members are collected without indentation and then shifted one tab, so they sit
        // inside the class braces.
        var finalBody = "";

        finalBody += GenerateModelProperties(gController, properties);
        finalBody += GenerateModelCtor(gController.Model.ClassName);
        finalBody += GenerateModelGetEntity();
        if (gController.Model.IncludeDataRowConstuctor)
        {
            finalBody += GenerateModelDataRowCtor(gController.Model.ClassName, properties);
        }
        finalBody += GenerateModelBusinessEntityCtor(gController.Model.ClassName, properties);
        finalBody = AddIdentationToLines(1, finalBody);
        tempCode += finalBody;
        tempCode += "}\n";
        return tempCode;
    }
    
    /// <summary>
    /// Returns an empty string when there is no Repository, so callers can append the result
    /// without checking. Each section generator indents its own text, and finalBody is not indented
    /// again here.
    /// </summary>
    private string GenerateRepository(SilverSolution solution, GController gController)
    {
        var tempCode = "";
        if (gController.Repository != null)
        {
            tempCode += $"public partial class {gController.Repository.RepositoryName}\n";
            tempCode += "{\n";

            var finalBody = "";
            // The services region is always emitted because every other section refers to
            // controllerService, _controllerName or Errors, which are declared there.
            finalBody += GenerateRepoServices(gController);

            if (gController.Repository.GetSbel)
            {
                finalBody += GenerateRepoGetSbel();
            }

            // The generated GetAllAsync calls GetSbelAsync, so its output needs the GetSbel flag
            // as well to compile.
            if (gController.Repository.GetAll)
            {
                finalBody += GenerateRepoGetAll(gController);
            }

            if (gController.Repository.GetSbe)
            {
                finalBody += GenerateRepoGetSbe();
            }

            // The generated GetAsync calls GetSbeAsync, so it relies on the GetSbe section being
            // present.
            if (gController.Repository.Get)
            {
                finalBody += GenerateRepoGet(gController);
            }

            if (gController.Repository.Delete)
            {
                finalBody += GenerateRepoDelete();
            }

            if (gController.Repository.Update)
            {
                finalBody += GenerateRepoUpdate(gController);
            }

            if (gController.Repository.Create)
            {
                finalBody += GenerateRepoCreate(gController);
            }

            if (gController.Repository.IncludeLookups)
            {
                finalBody += GenerateRepoLookup(solution, gController);
            }
            
            if (gController.Repository.IncludeMethods)
            {
                finalBody += GenerateExtendedMethods(gController);
            }

            tempCode += finalBody;
            tempCode += "}\n\n";
        }

        return tempCode;
    }

    /// <summary>
    /// Returns level tab characters. A level of zero or less gives an empty string.
    /// </summary>
    private static string AddIdentation(int level)
    {
        string tempCode = string.Empty;
        for (int i = 0; i < level; i++)
        {
            tempCode += "\t";
        }

        return tempCode;
    }

    /// <summary>
    /// ReadLine treats \n, \r\n and \r as line ends. Each line gets level tabs and is rejoined with
    /// \n, so every output line ends in \n even when the input's last line did not. For example,
    /// "a\nb" at level 1 becomes "\ta\n\tb\n", and blank lines also get tabs. Because the emitters
    /// nest these calls, a statement in a repository method ends up three tabs deep: one from its
    /// method body, one from its section and one from the namespace.
    /// </summary>
    private static string AddIdentationToLines(int level, string body)
    {
        string resultBody = "";
        StringReader strReader = new StringReader(body);
        while (true)
        {
            string s = strReader.ReadLine();
            if (s != null)
            {
                for (int i = 0; i < level; i++)
                {
                    s = s.Insert(0, "\t");
                }

                s += "\n";
                resultBody += s;
            }
            else
            {
                break;
            }
        }

        return resultBody;
    }

    /// <summary>
    /// Lowers only the first character, using the current culture, so "OrderModel" becomes
    /// "orderModel". An empty value makes Substring throw ArgumentOutOfRangeException.
    /// </summary>
    private static string LowerTheFirstChar(string value)
    {
        return value.Substring(0, 1).ToLower() + value[1..];
    }

    /// <summary>
    /// Maps lookup parameter types with case-sensitive matches. Unlike PropCheck, date types stay
    /// non-nullable here, and any other value passes through unchanged.
    /// </summary>
    private static string TypeCheck(string type)
    {
        return type switch
        {
            "guid" => "string",
            "date" => "DateTime",
            "datetime" => "DateTime",
            _ => type
        };
    }

    /// <summary>
    /// TreatAsBoolean overrides DataType completely. Otherwise "time" maps to "TimeSpan?" and an
    /// unlisted value such as "int" passes through as written.
    /// </summary>
    private static string PropCheck(Silver.Models.EditModel.Property prop)
    {
        if (prop.TreatAsBoolean)
            return "bool";
        return prop.DataType switch
        {
            "guid" => "string",
            "date" => "DateTime?",
            "datetime" => "DateTime?",
            "oledbimage" => "byte[]",
            "time" => "TimeSpan?",
            _ => prop.DataType
        };
    }

    /// <summary>
    /// For each property it writes, in order, an optional summary doc block, [Key], [Required] and
    /// then the declaration. The Errors property comes before all of them when IncludeErrors is
    /// set.
    /// </summary>
    private static string GenerateModelProperties(GController gController, List<GProperty> properties)
    {
        var result = "";
        if (gController.Model.IncludeErrors)
        {
            result += "public Error Errors {get; set;}\n";
        }
        foreach (var prop in properties)
        {
            if (prop.Enable)
            {
                // "?" is appended to prop.Type, and SetType is inserted verbatim after "get;". For
                // example, Type "int", IsNullable and SetType "set" give "public int? Age {get;
                // set;}".
                var isNullable = prop.IsNullable ? "?" : "";
                var name = MemberName(prop);

                if (!string.IsNullOrEmpty(prop.Summery))
                {
                    result += "/// <summary>\n";
                    // Each summary line becomes its own "/// " line, whether the text uses \n or
                    // \r\n line breaks.
                    StringReader sr = new StringReader(prop.Summery);
                    string sLine = "";
                    while (true)
                    {
                        sLine = sr.ReadLine();
                        if (sLine != null)
                        {
                            result += "/// " + sLine + "\n";
                        }
                        else
                            break;
                    }

                    result += "/// </summary>\n";
                }
                
                if (prop.KeyProperty)
                {
                    result += "[Key]\n";
                }
                if (prop.Required)
                {
                    result += "[Required]\n";
                }
                result += $"public {prop.Type}{isNullable} {name} {{get; {prop.SetType};}}\n";
            }
        }

        return result;
    }
    
    /// <summary>
    /// An empty CustomName falls back to Name. The declaration, the constructors and the key read in
    /// UpdateAsync all use this member name.
    /// </summary>
    private static string MemberName(GProperty prop)
    {
        return !string.IsNullOrEmpty(prop.CustomName) ? prop.CustomName : prop.Name;
    }

    /// <summary>
    /// The column or business-entity property a constructor reads is always the property's Name. A
    /// custom-named member does not declare that name, so it is emitted as a string literal.
    /// </summary>
    private static string SourceName(GProperty prop)
    {
        return MemberName(prop) == prop.Name ? $"nameof({prop.Name})" : $"\"{prop.Name}\"";
    }

    /// <summary>
    /// Emits a public parameterless constructor whose body is a single blank line.
    /// </summary>
    private static string GenerateModelCtor(string className)
    {
        var result = "";
        result += $"public {className}()\n";
        result += "{\n";
        result += "\n";
        result += "}\n";
        return result;
    }

    /// <summary>
    /// Each assignment is guarded by Columns.Contains, so a row that lacks a column leaves that
    /// member at its default. For example, Name "Id", CustomName "Key" and Type int give: if
    /// (row.Table.Columns.Contains("Id")) { Key = row.GetProperty&lt;int&gt;("Id"); }.
    /// </summary>
    private static string GenerateModelDataRowCtor(string className, List<GProperty> properties)
    {
        var result = "";
        result += $"public {className}(DataRow row)\n";
        result += "{\n";
        var temp = "";
        foreach (var property in properties)
        {
            temp += "if (row.Table.Columns.Contains(" + SourceName(property) + "))\n";
            temp += "{\n";
            // The generic argument is prop.Type without the "?" that the declaration may carry.
            temp += $"{AddIdentation(1)}{MemberName(property)} = row.GetProperty<{property.Type}>({SourceName(property)});\n";
            temp += "}\n";
        }

        temp = AddIdentationToLines(1, temp);
        result += temp;
        result += "}\n";
        return result;
    }

    /// <summary>
    /// The generated GetEntity copies the model into be through SetProperty(this) and returns that
    /// same instance. The repository's UpdateAsync and Create rely on it to write model values
    /// back.
    /// </summary>
    private static string GenerateModelGetEntity()
    {
        var result = "";
        result += $"public IBusinessEntity GetEntity(IBusinessEntity be)\n";
        result += "{\n";
        result += $"{AddIdentation(1)}be.SetProperty(this);\n";
        result += $"{AddIdentation(1)}return be;\n";
        result += "}\n";
        return result;
    }
    
    /// <summary>
    /// Always emitted, unlike the DataRow constructor. The repository emitters build models with
    /// new ClassName(sbe.Data) and resolve to whichever constructor matches Data's type.
    /// </summary>
    private static string GenerateModelBusinessEntityCtor(string className, List<GProperty> properties)
    {
        var result = "";
        result += $"public {className}(IBusinessEntity be)\n";
        result += "{\n";
        var temp = "";
        foreach (var property in properties)
        {
            temp += $"{MemberName(property)} = be.GetProperty<{property.Type}>({SourceName(property)});\n";
        }

        temp = AddIdentationToLines(1, temp);
        result += temp;
        result += "}\n";
        return result;
    }
    
    /// <summary>
    /// The region declares Errors, the injected controllerService and _controllerName. The whole
    /// region is indented one tab and followed by a blank line, which is the pattern every
    /// repository section follows.
    /// </summary>
    public static string GenerateRepoServices(GController gController)
    {
        var result = "";
        result += "#region constructor that injects needed services such as: controllerService;\n";
        result += "public Errors Errors {get; set;} = new();\n";
        result += "private readonly IControllerService controllerService;\n";
        // The controller name is written between quotes, and each generated controller call passes
        // _controllerName to name its controller.
        result += $"string _controllerName = \"{gController.Repository.ControllerName}\";\n";
        result += $"public {gController.Repository.RepositoryName}(IControllerService controllerService)\n";
        result += "{\n";
        result += $"{AddIdentation(1)}this.controllerService = controllerService;\n";
        result += "}\n";
        result += "#endregion\n";
        result = AddIdentationToLines(1, result);
        result += "\n";
        return result;
    }
    
    /// <summary>
    /// The generated method fills in null arguments, with start defaulting to 0 and end to 1000.
    /// When controllerService reports errors, it copies them into Errors and returns null.
    /// </summary>
    public static string GenerateRepoGetSbel()
    {
        var result = "";
        // The body is indented once inside the method, and then the whole method is indented once
        // inside the class.
        result += $"public async Task<SilverBusinessEntityList> GetSbelAsync(List<SearchFieldModel> searchFields = null, SortFieldsModel sortField = null, int? start = null, int? end = null)\n";
        result += "{\n";
        var temp = "";
        temp += "//we check if any of these are null then we create them.\n";
        temp += "searchFields ??= new();\n";
        temp += "sortField ??= new();\n";
        temp += "start ??= 0;\n";
        temp += "end ??= 1000;\n";
        temp += "\n";
        temp += "var result = await controllerService.GetSbelAsync(_controllerName, searchFields, sortField,null , start.Value, end.Value);\n";
        temp += "//Error Check\n";
        temp += "if (controllerService.Errors.Count > 0)\n";
        temp += "{\n";
        temp += $"{AddIdentation(1)}Errors = controllerService.Errors;\n";
        temp += $"{AddIdentation(1)}return null;\n";
        temp += "}\n";
        temp += "return result;\n";
        temp = AddIdentationToLines(1, temp);
        result += temp;
        result += "}\n";
        result = AddIdentationToLines(1, result);
        result += "\n";
        return result;
    }

    /// <summary>
    /// With ClassName "Order", this emits Task&lt;List&lt;Order&gt;&gt; GetAllAsync and a loop that
    /// declares var order = new Order(sbe.Data) for each entity returned by GetSbelAsync.
    /// </summary>
    public static string GenerateRepoGetAll(GController gController)
    {
        var result = "";
        result += $"public async Task<List<{gController.Model.ClassName}>> GetAllAsync(List<SearchFieldModel> searchFields = null, SortFieldsModel sortField = null, int? start = null, int? end = null)\n";
        result += "{\n";
        var temp = "";
        temp += "searchFields ??= new();\n";
        temp += "sortField ??= new();\n";
        temp += "start ??= 0;\n";
        temp += "end ??= 1000;\n";
        temp += "\n";
        temp += "var sbel = await GetSbelAsync(searchFields, sortField, start.Value, end.Value);\n";
        temp += $"var modelsList = new List<{gController.Model.ClassName}>();\n";
        temp += "foreach (var sbe in sbel)\n";
        temp += "{\n";
        // The loop variable name comes from LowerTheFirstChar, so ClassName must not be empty.
        temp += $"{AddIdentation(1)}var {LowerTheFirstChar(gController.Model.ClassName)} = new {gController.Model.ClassName}(sbe.Data);\n";
        temp += $"{AddIdentation(1)}modelsList.Add({LowerTheFirstChar(gController.Model.ClassName)});\n";
        temp += "}\n";
        temp += "return modelsList;\n";
        temp = AddIdentationToLines(1, temp);
        result += temp;
        result += "}\n";
        result = AddIdentationToLines(1, result);
        result += "\n";
        return result;
    }

    /// <summary>
    /// Fetches one entity by key and follows the same error pattern as GetSbelAsync, returning null
    /// and setting Errors.
    /// </summary>
    public static string GenerateRepoGetSbe()
    {
        var result = "";
        result += $"public async Task<SilverBusinessEntity> GetSbeAsync(string key)\n";
        result += "{\n";
        var temp = "";
        temp += "var sbe = await controllerService.GetSbeAsync(_controllerName, key);\n";
        temp += "//Error Check\n";
        temp += "if (controllerService.Errors.Count > 0)\n";
        temp += "{\n";
        temp += $"{AddIdentation(1)}Errors = controllerService.Errors;\n";
        temp += $"{AddIdentation(1)}return null;\n";
        temp += "}\n";
        temp += "return sbe;\n";
        temp = AddIdentationToLines(1, temp);
        result += temp;
        result += "}\n";
        result = AddIdentationToLines(1, result);
        result += "\n";
        return result;
    }

    /// <summary>
    /// Wraps the generated GetSbeAsync and builds the model from sbe.Data.
    /// </summary>
    public static string GenerateRepoGet(GController gController)
    {
        var result = "";
        result += $"public async Task<{gController.Model.ClassName}> GetAsync(string key)\n";
        result += "{\n";
        var temp = "";
        temp += "var sbe = await GetSbeAsync(key);\n";
        temp += $"var model = new {gController.Model.ClassName}(sbe.Data);\n";
        temp += "return model;\n";
        temp = AddIdentationToLines(1, temp);
        result += temp;
        result += "}\n";
        result = AddIdentationToLines(1, result);
        result += "\n";
        return result;
    }

    /// <summary>
    /// Emits two overloads with the same name. One takes an IBusinessEntity and deletes it through
    /// the controller. The other fetches the entity by key string and passes sbe.Data to the first.
    /// </summary>
    public static string GenerateRepoDelete()
    {
        var result = "";
        result += $"public void DeleteAsync(IBusinessEntity be)\n";
        result += "{\n";
        var temp = "";
        temp += $"var controller = controllerService.GetController(_controllerName);\n";
        temp += $"controller.Delete(be);\n";
        temp += "//Error Check\n";
        temp += "if (controllerService.Errors.Count > 0)\n";
        temp += "{\n";
        temp += $"{AddIdentation(1)}Errors = controller.Errors;\n";
        temp += "}\n";
        temp = AddIdentationToLines(1, temp);
        result += temp;
        result += "}\n";
        
        result += "\n";
        result += $"public async Task DeleteAsync(string key)\n";
        result += "{\n";
        temp = "";
        temp += $"var sbe = await controllerService.GetSbeAsync(_controllerName, key);\n";
        temp += $"DeleteAsync(sbe.Data);\n";
        temp = AddIdentationToLines(1, temp);
        result += temp;
        result += "}\n"; 
        
        // Both overloads are indented together in one pass.
        result = AddIdentationToLines(1, result);
        result += "\n";
        return result;
    }

    /// <summary>
    /// The parameter is named after the lowered class name, for example "Order order". The key
    /// member is chosen when the code is generated, not when it runs.
    /// </summary>
    public static string GenerateRepoUpdate(GController gController)
    {
        var result = "";
        result += $"public async Task<{gController.Model.ClassName}> UpdateAsync({gController.Model.ClassName} {LowerTheFirstChar(gController.Model.ClassName)})\n";
        result += "{\n";
        var temp = "";
        // This needs a base entity flagged Main that has a property flagged KeyProperty. If either
        // is missing, FirstOrDefault returns null and generation throws NullReferenceException.
        temp += $"var sbe = await controllerService.GetSbeAsync(_controllerName, {LowerTheFirstChar(gController.Model.ClassName)}.{MemberName(gController.Model.GBaseEntities.BaseEntities.FirstOrDefault(x=>x.Main).Properties.Properties.FirstOrDefault(x=>x.KeyProperty))});\n";
        // GetEntity writes the incoming model's values into the fetched entity before it is passed
        // to UpdateSbeAsync. The true argument is emitted as written.
        temp += $"await controllerService.UpdateSbeAsync({LowerTheFirstChar(gController.Model.ClassName)}.GetEntity(sbe.Data), true);\n";
        temp += "if (controllerService.Errors.Count > 0)\n";
        temp += "{\n";
        temp += $"{AddIdentation(1)}Errors = controllerService.Errors;\n";
        temp += $"{AddIdentation(1)}" + "{\n";
        temp += $"{AddIdentation(2)}var result = new {gController.Model.ClassName}(sbe.Data);\n";
        temp += $"{AddIdentation(2)}return result;\n";
        temp += $"{AddIdentation(1)}" + "}\n";
        temp += "\n";
        temp += "}\n";
        temp += "\n";
        // This line has no trailing newline, but the method's closing brace still lands on its own
        // line because AddIdentationToLines appends \n to the last line.
        temp += $"return new {gController.Model.ClassName}(sbe.Data);";
        temp = AddIdentationToLines(1, temp);
        result += temp;
        result += "}\n";
        result = AddIdentationToLines(1, result);
        result += "\n";
        return result;
    }

    /// <summary>
    /// Emits Create without an Async suffix. The generated code gets a new entity from
    /// controllerService, fills it through GetEntity and calls controller.Create. It then assigns
    /// controller.Errors unconditionally and returns a model built from that entity.
    /// </summary>
    public static string GenerateRepoCreate(GController gController)
    {
        var result = "";
        result += $"public async Task<{gController.Model.ClassName}> Create({gController.Model.ClassName} model)\n";
        result += "{\n";
        var temp = "";
        temp += "//await keyword should be added after the update \n";
        temp += "var controller = controllerService.GetController(_controllerName);\n";
        temp += "var sbe = controllerService.GetNewSbe(controller);\n";
        temp += "controller.Create(model.GetEntity(sbe.Data));\n";
        temp += "Errors = controller.Errors;\n";
        temp += $"return new {gController.Model.ClassName}(sbe.Data);\n";
        temp = AddIdentationToLines(1, temp);
        result += temp;
        result += "}\n";
        result = AddIdentationToLines(1, result);
        result += "\n";
        return result;
    }

    /// <summary>
    /// For each configured lookup it builds a parameter list and signature, an optional summary
    /// block, and a body that collects filters and calls controllerService.GetLookup.
    /// </summary>
    public string GenerateRepoLookup(SilverSolution solution, GController gController)
    {
        var result = "";
        result += "#region Lookup\n";
        foreach (var lookup in gController.Repository.Lookups.Lookups)
        {
            var parameter = "";
            if (lookup.Method.Parameters.Count > 0)
            {
                List<string> parList = new List<string>();
                foreach (var par in lookup.Method.Parameters)
                {
                    // For example, DataType "guid" and Name "CustomerId" give "string customerId".
                    parList.Add(TypeCheck(par.DataType) + " " + LowerTheFirstChar(par.Name));
                }

                parameter = string.Join(", ", parList.ToArray());
            }

            // DataTable is returned as is. Any other return type is wrapped in List<> in the
            // signature.
            var returnType = lookup.ReturnType == "DataTable" ? "DataTable" : $"List<{lookup.ReturnType}>";
            // Async lookups get an "Async" suffix and an async Task return. For example,
            // MethodName "GetCustomers", ReturnType "Customer", Accessor "public" and one guid
            // parameter give "public async Task<List<Customer>> GetCustomersAsync(string
            // customerId)".
            var methodName = lookup.Method.IsAsync ? $"{lookup.Method.MethodName}Async({parameter})" : $"{lookup.Method.MethodName}({parameter})";
            var signature = lookup.Method.IsAsync ? $"async Task<{returnType}> {methodName}" : $"{returnType} {methodName}";
            if (!string.IsNullOrEmpty(lookup.Method.Summery))
            {
                result += "/// <summary>\n";
                StringReader sr = new StringReader(lookup.Method.Summery);
                string sLine = "";
                while (true)
                {
                    sLine = sr.ReadLine();
                    if (sLine != null)
                    {
                        result += "/// " + sLine + "\n";
                    }
                    else
                        break;
                }

                result += "/// </summary>\n";
            }
            result += $"{lookup.Method.Accessor} {signature}\n";
            result += "{\n";
            var body = "";
            // The lookup's name is emitted as a string literal, and GetLookup receives it together
            // with the filters.
            body += $"string nameOfLookup = \"{lookup.LookupName}\";\n";
            body += "var filters = new SilverLookUpFilters();\n";
            // Filters are only built when the method has parameters. First throws
            // InvalidOperationException if no lookup in the solution has this LookupName.
            if (lookup.Method.Parameters.Count > 0)
            {
                var oleObject = lookupEditService.GetLookups(solution).First(x => x.Name == lookup.LookupName).Domain
                    .OleDB;
                foreach (var append in oleObject.QueryExtensions.Where.Append)
                {
                    // The filter argument name is the lowered FieldName, so it must match a method
                    // parameter lowered the same way. For example, FieldName "CustomerId"
                    // refers to parameter customerId. FieldValue and Operator are emitted as
                    // string literals, and the argument value is passed through ToString().
                    body +=
                        $"filters.Add(new SilverLookUpFilter(\"{append.FieldValue}\", {LowerTheFirstChar(append.FieldName)}.ToString(), \"{append.Operator}\"));\n";
                }
            }

            // The synchronous variant blocks on .Result, while the async variant awaits the call.
            body += lookup.Method.IsAsync ? $"var table = await controllerService.GetLookup(nameOfLookup, filters);\n" : $"var table = controllerService.GetLookup(nameOfLookup, filters).Result;\n";
            
            // For a list return type, the list variable is named after the lowered type, such as
            // customerList, and receives one element per row of the table.
            if (lookup.ReturnType != "DataTable")
            {
                body += $"List<{lookup.ReturnType}> {LowerTheFirstChar(lookup.ReturnType)}List = new();\n";
                body += "foreach (DataRow row in table.Rows)\n";
                body += "{\n";
                body += $"{AddIdentation(1)}{LowerTheFirstChar(lookup.ReturnType)}List.Add(new {lookup.ReturnType}());\n";
                body += "}\n";
                body += $"return {LowerTheFirstChar(lookup.ReturnType)}List;\n";
            }
            else
            {
                body += "return table;\n";
            }
            
            body = AddIdentationToLines(1, body);
            result += body;
            
            result += "}\n";
        }

        result += "#endregion Lookup\n";
        // The whole region, with every lookup method in it, is indented one tab in a single pass.
        result = AddIdentationToLines(1, result);
        result += "\n";
        return result;
    }

    /// <summary>
    /// Emits a private ExecuteMethodAsync helper and, for each extended method, two public
    /// overloads. One takes an id string and fetches the entity first, and the other takes a
    /// SilverBusinessEntity directly. Unlike the other sections, no blank line is appended after
    /// the region.
    /// </summary>
    private static string GenerateExtendedMethods(GController gController)
    {
        var result = "";
        var temp = "";
        
        temp += "#region ExtendedMethods\n";
        temp += "private async Task<bool> ExecuteMethodAsync(string methodName, SilverBusinessEntity sbe)\n";
        temp += "{\n";
        temp += $"{AddIdentation(1)}var controller = controllerService.GetController(_controllerName);\n";
        // The false argument is emitted as written. When the call fails, Errors is replaced with
        // the controller's errors and false is returned.
        temp += $"{AddIdentation(1)}var success = controller.ExecuteExtendedMethod(methodName, false, sbe);\n";
        temp += $"{AddIdentation(1)}if (!success)\n";
        temp += $"{AddIdentation(1)}" + "{\n";
        temp += $"{AddIdentation(2)}Errors = new Errors();\n";
        temp += $"{AddIdentation(2)}Errors = controller.Errors;\n";
        temp += $"{AddIdentation(1)}" +  "}\n";
        temp += $"{AddIdentation(1)}return success;\n";
        temp += "}\n";
        temp += "\n";
        // MethodName is used both as the C# method name and as the string passed to
        // ExecuteMethodAsync. Two entries with the same name would therefore produce duplicate
        // overloads.
        foreach (var partialMethod in gController.Repository.ExtendedMethods.ExtendedMethods)
        {
            temp += $"public async Task<bool> {partialMethod.Method.MethodName}(string id)\n";
            temp += "{\n";
            temp += $"{AddIdentation(1)}var sbe = await controllerService.GetSbeAsync(_controllerName, id);\n";
            temp += $"{AddIdentation(1)}var res = await ExecuteMethodAsync(\"{partialMethod.Method.MethodName}\", sbe);\n";
            temp += $"{AddIdentation(1)}return res;\n";
            temp += "}\n";
            
            temp += "\n";
            
            temp += $"public async Task<bool> {partialMethod.Method.MethodName}(SilverBusinessEntity silverBusinessEntity)\n";
            temp += "{\n";
            temp += $"{AddIdentation(1)}var methodName = \"{partialMethod.Method.MethodName}\";\n";
            temp += $"{AddIdentation(1)}//Here run the extendedMethod with the sameName\n";
            temp += $"{AddIdentation(1)}var res = await ExecuteMethodAsync(methodName, silverBusinessEntity);\n";
            temp += $"{AddIdentation(1)}return res;\n";
            temp += "}\n";
            
        }
        temp += "#endregion ExtendedMethods\n";
        // The helper, the overloads and the region markers are indented together, one tab, to sit
        // inside the class.
        temp = AddIdentationToLines(1, temp);
        result += temp;
        return result;
    }
}
