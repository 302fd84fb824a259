/*
 * Renders an edit form for a GModel as a one-row, three-column table: a text box for the class
 * name, three switches for boolean flags, and a list of links to the model's base entities. Each
 * input gets the current value, a callback that writes the new value back into the GModel
 * property, and an expression naming that property, so edits land on the supplied model as they
 * happen. Nothing is rendered while GModel is null, and link addresses come from
 * GetBaseEntityHref.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Blazor.Editor.Models;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using System;
using System.Linq.Expressions;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents
{
    public class GControllerEditComponent : SilverSolutionComponentBase
    {

        /// <summary>
        /// Read on every render and written by the input callbacks; the form works on this object's
        /// properties directly rather than keeping values of its own.
        /// </summary>
        [Parameter] public GModel GModel { get; set; }

        /// <summary>
        /// The tree is built by hand, so each sequence number is a fixed literal that lets the
        /// renderer match frames between renders; numbers must stay unique here and must not be
        /// computed at run time, while repeating them inside the base-entity loop is expected
        /// because each pass emits the same shape.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning an empty tree until the parent supplies a model keeps every GModel access
            // below from throwing.
            if (GModel != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "container-fluid");
                builder.OpenElement(2, "table");
                builder.AddAttribute(3, "class", "table");
                builder.AddMarkupContent(4, "<thead><tr><th scope=\"col\"></th><th scope=\"col\"></th><th scope=\"col\">Base Entities</th></tr></thead>");
                builder.OpenElement(5, "tbody");
                builder.OpenElement(6, "tr");

                builder.OpenElement(7, "td");
                builder.AddAttribute(8, "width", "30%");
                builder.OpenElement(9, "div");
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "my-2");
                builder.AddContent(12, "ClassName");
                builder.OpenComponent<SfTextBox>(13);
                builder.AddAttribute(14, "Value", GModel.ClassName);
                // Creating the callback with this as receiver makes the component re-render after
                // the value is written, so the text box and the model stay in step.
                builder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => GModel.ClassName = value));
                // The expression identifies GModel.ClassName to the text box, completing the
                // Value, ValueChanged and ValueExpression triple of Blazor two-way binding.
                builder.AddAttribute(16, "ValueExpression", (Expression<Func<string>>)(() => GModel.ClassName));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(17, "td");
                builder.AddAttribute(18, "width", "30%");
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "mt-4");

                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "d-flex justify-content-between my-2");
                builder.AddContent(23, "Serializable");
                builder.OpenComponent<SfSwitch<bool>>(24);
                // Each switch uses the same binding triple, with Checked, CheckedChanged and
                // CheckedExpression in place of Value.
                builder.AddAttribute(25, "Checked", GModel.Serializable);
                builder.AddAttribute(26, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => GModel.Serializable = value));
                builder.AddAttribute(27, "CheckedExpression", (Expression<Func<bool>>)(() => GModel.Serializable));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "class", "d-flex justify-content-between my-2");
                builder.AddContent(30, "IncludeErrors");
                builder.OpenComponent<SfSwitch<bool>>(31);
                builder.AddAttribute(32, "Checked", GModel.IncludeErrors);
                builder.AddAttribute(33, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => GModel.IncludeErrors = value));
                builder.AddAttribute(34, "CheckedExpression", (Expression<Func<bool>>)(() => GModel.IncludeErrors));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(35, "div");
                builder.AddAttribute(36, "class", "d-flex justify-content-between my-2");
                builder.AddContent(37, "IncludeDataRowConstuctor");
                builder.OpenComponent<SfSwitch<bool>>(38);
                builder.AddAttribute(39, "Checked", GModel.IncludeDataRowConstuctor);
                builder.AddAttribute(40, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => GModel.IncludeDataRowConstuctor = value));
                builder.AddAttribute(41, "CheckedExpression", (Expression<Func<bool>>)(() => GModel.IncludeDataRowConstuctor));
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(42, "td");
                builder.AddAttribute(43, "width", "40%");
                builder.OpenElement(44, "div");
                builder.AddAttribute(45, "class", "d-flex flex-column beList");
                builder.OpenElement(46, "ul");
                // GBaseEntities and its BaseEntities are dereferenced without a check, so both
                // must be non-null; an empty collection renders an empty list.
                foreach (var baseEntity in GModel.GBaseEntities.BaseEntities)
                {
                    builder.OpenElement(47, "li");
                    builder.OpenElement(48, "a");
                    builder.AddAttribute(49, "class", "text-decoration-none");
                    builder.AddAttribute(50, "href", GetBaseEntityHref(baseEntity.Name));
                    builder.AddContent(51, baseEntity.Name);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // These four closes end the row, body, table and outer container in reverse order
                // of opening; every Open call needs its matching Close or the tree is malformed.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// The entity name goes into the path as is, with no URL encoding; for example
        /// configuration ID 7 and name Customer give /Editor/7/BaseEntities/Customer.
        /// </summary>
        private string GetBaseEntityHref(string name)
        {
            return $"/Editor/{Solution.Configuration.ID}/BaseEntities/{name}";
        }
    }
}
