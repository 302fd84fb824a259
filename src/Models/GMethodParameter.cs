/*
 * Editable model for one method parameter: its data type, name, default value, nullability and a
 * method content text. Each setter passes its backing field to SetValue.
 */
using Newtonsoft.Json;
using Silver.Models.EditModel;
using System;

namespace Silver.Blazor.Editor.Models;

public class GMethodParameter : BaseEditModel
{
    public GMethodParameter()
    {

    }
    /// <summary>
    /// Ignored by Newtonsoft, so it is regenerated on every load and is not stable across saves.
    /// </summary>
    [JsonIgnore]
    public Guid Id { get; set; } = Guid.NewGuid();
    public string DataType { get { return dataType; } set { SetValue(ref this.dataType, value); } }
    public string Name { get { return name; } set { SetValue(ref this.name, value); } }
    public string DefaultValue { get { return defaultValue; } set { SetValue(ref this.defaultValue, value); } }
    public bool IsNullable { get { return isNullable; } set { SetValue(ref this.isNullable, value); } }
    public string MethodContent { get { return methodContent; } set { SetValue(ref this.methodContent, value); } }

    private string methodContent;
    private string dataType;
    private string name;
    private string defaultValue;
    private bool isNullable;
}
