using Microsoft.AspNetCore.Components;
using Silver.Application;

namespace Silver.Blazor.Editor.Components.Solution
{
    /// <summary>
    /// Base of the editor's components: the solution being edited, cascaded by the editor pages.
    /// </summary>
    public abstract class SilverSolutionComponentBase : ComponentBase
    {
        [CascadingParameter]
        public SilverSolution Solution { get; set; }
    }
}
