/*
 * Blazor code-behind holding only the GController cascaded under that name by an ancestor
 * component.
 */
using Syncfusion.Blazor.Buttons;
using Microsoft.AspNetCore.Components;
using Silver.Blazor.Editor.Models;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents;

public partial class GenerateRepositoryComponent : SilverSolutionComponentBase
{
    [CascadingParameter(Name = "GController")]
    public GController GController { get; set; }
}
