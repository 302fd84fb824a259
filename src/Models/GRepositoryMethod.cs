/*
 * Editable model of one repository method: its summary, accessor, async flag, name and parameter
 * list. The method name never holds spaces, and the default name set at construction stays fixed.
 */
using Newtonsoft.Json;
using Silver.Models.EditModel;
using System;
using System.Collections.Generic;

namespace Silver.Blazor.Editor.Models;

public class GRepositoryMethod : BaseEditModel
{
    public GRepositoryMethod()
    {

    }

    /// <summary>
    /// Sets the default name first, then the parameters (null becomes an empty list), then the
    /// editable name, which passes through the space-stripping setter.
    /// </summary>
    public GRepositoryMethod(string methodName, List<GMethodParameter> parameters)
    {
        DefaultMethodName = methodName;
        Parameters = parameters ?? new List<GMethodParameter>();
        MethodName = methodName;
    }

    [JsonIgnore]
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Summery { get { return summery; } set { SetValue(ref this.summery, value); } }
    public string Accessor { get { return accessor; } set { SetValue(ref this.accessor, value); } }
    public bool IsAsync { get { return isAsync; } set { SetValue(ref this.isAsync, value); } }
    /// <summary>
    /// Init-only and assigned straight to the field, so it bypasses SetValue and cannot change
    /// after construction.
    /// </summary>
    public string DefaultMethodName { get { return defaultMethodName; } init { defaultMethodName = value; } }
    public string MethodName
    {
        // Spaces are removed on both read and write. "Get By Id" becomes "GetById", while tabs and
        // other whitespace are kept.
        get { return methodName?.Replace(" ", ""); }
        set
        {
            string trimmed = value?.Replace(" ", "");
            SetValue(ref this.methodName, trimmed);
        }
    }

    public List<GMethodParameter> Parameters
    {
        get { return parameters; }
        set
        {
            // A null value becomes an empty list. Parameters are attached only when a
            // ChangeTracker exists, and MarkChanged runs either way. Later Add calls on this List
            // do not attach.
            parameters = value ?? new List<GMethodParameter>();
            if (ChangeTracker is not null)
            {
                foreach (GMethodParameter parameter in parameters)
                    parameter.AttachTracker(ChangeTracker, false);
            }
            MarkChanged();
        }
    }

    private string methodName;
    private string summery;
    private string defaultMethodName;
    private string accessor = "public";
    private bool isAsync = true;
    private List<GMethodParameter> parameters = new List<GMethodParameter>();
}
