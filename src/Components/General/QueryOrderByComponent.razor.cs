/*
 * Fills the append editor base with an order-by list. Each Append's PropertyName holds a prefixed
 * property name and its Operator holds ASC or DESC. Reads and writes go to OrderBy.Appends, and
 * every real change raises OnChange with the OrderBy object. The drop-down works with unprefixed
 * names, and PropertyChanged adds the prefix back when storing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.ObjectModel;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Silver.Models.EditModel.SilverBusinessEntity;
using Syncfusion.Blazor.DropDowns;

namespace Silver.Blazor.Editor.Components.General
{
    /// <summary>
    /// Editor of a linked list's sort order: properties of the cascaded business entity, stored as
    /// "BusinessEntityProperty:&lt;name&gt;" like the add dialog stores them, each ASC or DESC.
    /// </summary>
    public class QueryOrderByComponent : QueryAppendsComponent
    {
        [Parameter] public OrderBy OrderBy { get; set; }
        [Parameter] public EventCallback<OrderBy> OnChange { get; set; }

        /// <summary>
        /// The two directions offered in the drop-down. The list is shared by all instances.
        /// </summary>
        private static readonly List<string> directions = new() { "ASC", "DESC" };

        protected override string Title => "Order By";
        protected override string TableHead => "<thead><tr><th>Property</th><th width=\"25%\">Direction</th><th width=\"20%\"></th></tr></thead>";
        protected override string DefaultOperator => "ASC";
        /// <summary>
        /// Reads and writes through OrderBy, so OrderBy must be set before the first render.
        /// </summary>
        protected override ObservableCollection<Append> Appends { get => OrderBy.Appends; set => OrderBy.Appends = value; }
        protected override Task RaiseChange() => OnChange.InvokeAsync(OrderBy);

        protected override void RenderCells(RenderTreeBuilder builder, Append append)
        {
            builder.OpenElement(0, "td");
            builder.AddContent(1, WithoutPrefix(append.PropertyName));
            builder.CloseElement();
            builder.OpenElement(2, "td");
            builder.AddContent(3, append.Operator);
            builder.CloseElement();
        }

        protected override void RenderEditors(RenderTreeBuilder builder, Append append)
        {
            builder.OpenElement(0, "td");
            builder.OpenComponent<BusinessEntityPropertyDropDown>(1);
            builder.AddComponentParameter(2, "IncludeBeName", true);
            builder.AddComponentParameter(3, "BusinessEntity", BusinessEntity);
            // The drop-down works with bare names, so the stored prefix is stripped before
            // comparing with its items.
            builder.AddComponentParameter(4, "Value", WithoutPrefix(append.PropertyName));
            builder.AddComponentParameter(5, "ValueChanged", new Action<string>(value => PropertyChanged(append, value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(6, "td");
            builder.OpenComponent<SfDropDownList<string, string>>(7);
            builder.AddComponentParameter(8, "DataSource", directions);
            builder.AddComponentParameter(9, "Value", append.Operator);
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
            {
                append.Operator = value;
                // Changed raises nothing for the draft, so a direction picked in the add row is
                // only reported on Add.
                return Changed(append);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void PropertyChanged(Append append, string value)
        {
            // Only a real change is stored and raised; a name saved without the prefix keeps it.
            if (WithoutPrefix(append.PropertyName) == value)
                return;
            // Empty or null is stored as it is. Any other value gets the prefix: "Name" is stored
            // as "BusinessEntityProperty:Name".
            append.PropertyName = string.IsNullOrEmpty(value) ? value : PropertyPrefix + value;
            // The drop-down reports through a plain Action, which re-renders nothing here.
            StateHasChanged();
            // The Action gives nowhere to await, so the task from Changed is discarded and the
            // parent's handler is left to run on its own.
            _ = Changed(append);
        }
    }
}
