/*
 * Lists every dashboard of the solution as a clickable row and marks one as active. The selection
 * is first read from the Uri parameter in OnParametersSet. A click then changes it and asks
 * IAppUriUpdate to point the address at that dashboard under the current controller.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Data;
using Silver.Models.Dashboard.Grid;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.DashboardComponent
{
    /// <summary>
    /// The solution's dashboards for its users; the one named in the address after "Dashboard" is
    /// selected.
    /// </summary>
    public class UserDashboardTabComponent : SilverSolutionComponentBase
    {
        [Parameter] public string Uri { get; set; }

        [Inject] private IAppUriUpdate uriUpdate { get; set; }

        private DashboardModel selected;

        protected override void OnParametersSet()
        {
            var segments = Uri?.Split('/') ?? Array.Empty<string>();
            var index = Array.IndexOf(segments, "Dashboard");
            // For Uri "a/BusinessControllers/Orders/Dashboard/Sales", the segment after
            // "Dashboard" is "Sales". With no "Dashboard" segment, or nothing after it, name is
            // null and only a dashboard with a null Name could match.
            var name = index >= 0 && index + 1 < segments.Length ? segments[index + 1] : null;
            selected = Solution.Configuration.Dashboards.FirstOrDefault(x => x.Name == name);
        }

        private void Select(DashboardModel dashboard)
        {
            // The click callback was created with this component as receiver, so the component
            // re-renders after Select and the clicked row turns active at once.
            selected = dashboard;
            // Takes the first segment after "BusinessControllers/", which is "Orders" in the
            // example above, so Uri must contain that text when a row is clicked.
            var controllerName = Uri.Split("BusinessControllers/")[1].Split('/')[0];
            uriUpdate.InvokeControllerUriUpdate(new UriInfo(false, false, UriInfo.UriEntityType.Controller, controllerName, new List<string> { "Dashboard", dashboard.Name }));
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "list-group");
            foreach (var dashboard in Solution.Configuration.Dashboards)
            {
                builder.OpenElement(2, "button");
                builder.AddAttribute(3, "type", "button");
                builder.AddAttribute(4, "class", "list-group-item list-group-item-action" + (dashboard == selected ? " active" : ""));
                builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Select(dashboard)));
                builder.OpenElement(6, "strong");
                builder.AddContent(7, dashboard.Name);
                builder.CloseElement();
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "small");
                builder.AddContent(10, dashboard.Description);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
