/*
 * Describes one lookup: its name and controller, the GRepositoryMethod behind it, the property
 * names it links to, and a return type that starts as "DataTable".
 */
using Newtonsoft.Json;
using Silver.Models.EditModel;
using System;
using System.Collections.Generic;

namespace Silver.Blazor.Editor.Models;

public class GLookup : BaseEditModel
{
    public GLookup()
    {

    }
    [JsonIgnore]
    public Guid Id { get; set; } = Guid.NewGuid();
    /// <summary>
    /// Only assigning a new list goes through SetValue; adding to or removing from the existing
    /// List does not.
    /// </summary>
    public List<string> LinkedProperties { get { return linkedProperties; } set { SetValue(ref this.linkedProperties, value); } }
    public string ReturnType { get { return returnType; } set { SetValue(ref this.returnType, value); } }
    public string ControllerName { get { return controllerName; } set { SetValue(ref this.controllerName, value); } }
    public string LookupName { get { return lookupName; } set { SetValue(ref this.lookupName, value); } }
    public GRepositoryMethod Method { get { return method; } set { SetValue(ref this.method, value); } }

    private string controllerName;
    private string lookupName;
    private GRepositoryMethod method;
    private string returnType = "DataTable";
    private List<string> linkedProperties = new List<string>();
}
