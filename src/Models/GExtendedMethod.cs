/*
 * Editable model tying a controller name and an extended method text to a GRepositoryMethod; every
 * setter hands its backing field by reference to BaseEditModel.SetValue.
 */
using Newtonsoft.Json;
using Silver.Models.EditModel;
using System;

namespace Silver.Blazor.Editor.Models;

public class GExtendedMethod : BaseEditModel
{
    public GExtendedMethod()
    {

    }
    /// <summary>
    /// Newtonsoft skips this property, so every instance gets a new Guid, including one loaded from
    /// JSON.
    /// </summary>
    [JsonIgnore]
    public Guid Id { get; set; } = Guid.NewGuid();
    public string ControllerName { get { return controllerName; } set { SetValue(ref this.controllerName, value); } }
    public string ExtendedMethod { get { return extendedMethod; } set { SetValue(ref this.extendedMethod, value); } }
    public GRepositoryMethod Method { get { return method; } set { SetValue(ref this.method, value); } }

    private string controllerName;
    private string extendedMethod;
    private GRepositoryMethod method;
}
