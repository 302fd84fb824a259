/*
 * Blazor code-behind for editing a GLookup: it takes GController and SBCStringList as named
 * cascading values, GRepository and GLookup as parameters, and fills the accessor choices once on
 * initialization.
 */
using Microsoft.AspNetCore.Components;
using Silver.Blazor.Editor.Models;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents;

public partial class GLookupEditComponent : SilverSolutionComponentBase
{
    [CascadingParameter(Name = "GController")]
    public GController GController { get; set; }

    [CascadingParameter(Name = "SBCStringList")]
    public List<string> SBCStringList { get; set; }

    [Parameter]
    public GRepository GRepository { get; set; }

    [Parameter]
    public GLookup GLookup { get; set; }

    List<string> accessorList;

    List<string> dataTypeList;


    protected override void OnInitialized()
    {
        // The accessor options hold just these three access modifiers, in this order.
        accessorList = new List<string>
        {
            "public", "private", "internal"
        };
    }
}
