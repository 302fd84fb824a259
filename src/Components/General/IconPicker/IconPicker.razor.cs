/*
 * Shows a toggle button that opens a panel listing a fixed set of icon classes. Clicking one
 * closes the panel and passes the class string to IconPicked. isOpen is the only state: the toggle
 * button flips it and Pick clears it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution;

namespace Silver.Blazor.Editor.Components.General.IconPicker
{
    /// <summary>
    /// A small button that opens a panel of common Font Awesome 5 icons; a click on one raises
    /// IconPicked with its classes (e.g. "fas fa-user") and closes the panel.
    /// </summary>
    public class IconPicker : SilverSolutionComponentBase
    {
        [Parameter] public EventCallback<string> IconPicked { get; set; }

        /// <summary>
        /// One static array shared by every picker. Each entry serves as the button tooltip and as
        /// the class of the i element, so it must be a complete class string.
        /// </summary>
        private static readonly string[] Icons =
        {
            "fas fa-user", "fas fa-users", "fas fa-user-tie", "fas fa-id-card", "fas fa-address-book",
            "fas fa-building", "fas fa-home", "fas fa-folder", "fas fa-folder-open", "fas fa-file",
            "fas fa-file-alt", "fas fa-file-invoice", "fas fa-clipboard-list", "fas fa-list", "fas fa-th-list",
            "fas fa-table", "fas fa-box", "fas fa-boxes", "fas fa-truck", "fas fa-shopping-cart",
            "fas fa-tags", "fas fa-tag", "fas fa-money-bill", "fas fa-credit-card", "fas fa-chart-bar",
            "fas fa-chart-line", "fas fa-calendar", "fas fa-clock", "fas fa-tasks", "fas fa-check-square",
            "fas fa-envelope", "fas fa-phone", "fas fa-comments", "fas fa-bell", "fas fa-globe",
            "fas fa-map-marker-alt", "fas fa-cog", "fas fa-wrench", "fas fa-lock", "fas fa-key",
            "fas fa-star", "fas fa-heart", "fas fa-flag", "fas fa-database"
        };

        /// <summary>
        /// Whether the panel is shown. It is per instance, so two pickers on a page open
        /// independently.
        /// </summary>
        private bool isOpen;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "position-relative");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "btn btn-sm btn-outline-secondary");
            builder.AddAttribute(5, "title", "Pick an icon");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => isOpen = !isOpen));
            builder.AddMarkupContent(7, "<i class=\"fas fa-icons\"></i>");
            builder.CloseElement();
            // The panel exists in the render tree only while open. It is positioned absolutely
            // against the relative wrapper, with a high z-index so it overlays the content that
            // follows.
            if (isOpen)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "card shadow p-1 position-absolute end-0 d-flex flex-row flex-wrap");
                builder.AddAttribute(10, "style", "width:18rem;z-index:1050;");
                foreach (var icon in Icons)
                {
                    builder.OpenElement(11, "button");
                    builder.AddAttribute(12, "type", "button");
                    builder.AddAttribute(13, "class", "btn btn-sm btn-light m-1");
                    builder.AddAttribute(14, "title", icon);
                    // foreach gives each pass its own icon variable, so every button's handler
                    // picks its own entry.
                    builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Pick(icon)));
                    builder.OpenElement(16, "i");
                    builder.AddAttribute(17, "class", icon);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private async Task Pick(string icon)
        {
            // The panel is closed before the await. The re-render that follows the callback then
            // already shows it shut, even if the parent's handler takes a while.
            isOpen = false;
            await IconPicked.InvokeAsync(icon);
        }
    }
}
