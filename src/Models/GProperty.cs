/*
 * Editable model for one entity property as the editor generates it: its name, type, summary,
 * owning entity, key, required and nullable flags, accessor keywords and an optional lookup name.
 * Each setter passes its backing field to SetValue, and the defaults make a new property enabled
 * with plain "get" and "set" accessors.
 */
using Newtonsoft.Json;
using Silver.Models.EditModel;
using System;

namespace Silver.Blazor.Editor.Models;

public class GProperty : BaseEditModel
{
    public GProperty()
    {
        
    }
    /// <summary>
    /// Not serialized, so a fresh Guid is made for every instance.
    /// </summary>
    [JsonIgnore]
    public Guid Id { get; set; } = Guid.NewGuid();
    public bool Enable { get { return enable; } set { SetValue(ref this.enable, value); } }
    public string Summery { get { return summery; } set { SetValue(ref this.summery, value); } }
    public string BaseEntityName { get { return baseEntityName; } set { SetValue(ref this.baseEntityName, value); } }
    public string Name { get { return name; } set { SetValue(ref this.name, value); } }
    public bool Required { get { return required; } set { SetValue(ref this.required, value); } }
    public bool IsNullable { get { return isNullable; } set { SetValue(ref this.isNullable, value); } }
    public bool KeyProperty { get { return keyProperty; } set { SetValue(ref this.keyProperty, value); } }
    public string Type { get { return type; } set { SetValue(ref this.type, value); } }
    public string SetType { get { return setType; } set { SetValue(ref this.setType, value); } }
    /// <summary>
    /// Because this property is named GetType, it hides object.GetType in member lookup through a
    /// GProperty reference.
    /// </summary>
    public string GetType { get { return getType; } set { SetValue(ref this.getType, value); } }
    public string CustomName { get { return customName; } set { SetValue(ref this.customName, value); } }
    public string LookupName { get { return lookupName; } set { SetValue(ref this.lookupName, value); } }

    private string summery;
    private string baseEntityName;
    private string name;
    private bool required;
    private bool isNullable;
    private bool keyProperty;
    private string type;
    private string customName;
    private string lookupName;
    /// <summary>
    /// Defaults to the plain accessor keywords and an enabled property until they are edited.
    /// </summary>
    private string setType = "set";
    private string getType = "get";
    private bool enable = true;
}
