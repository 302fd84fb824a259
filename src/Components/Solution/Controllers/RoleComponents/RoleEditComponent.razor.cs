/*
 * Edits one role of a business controller: for a new role it lets the user pick the
 * sub-controller, and for an existing one it shows the controller name and an active switch. Below
 * that it lets the user map properties of the controller's business entity to properties of the
 * role's business entity, and keep a list of role properties. OnParametersSet looks up both
 * business entities through the injected services. It also makes sure the model's Mappings and
 * RoleProperties lists exist and copies RoleProperties into editable rows. Row edits go through
 * RolePropertyChange and RolePropertyDelete, which write back into the bound RoleEditModel in
 * place and rebuild the exclusion list so that no two rows offer the same value. Choosing a
 * controller reloads the role business entity and reports the name to the parent through
 * OnControllerChange.
 */
#pragma warning disable 1591

namespace Silver.Blazor.Editor.Components.Solution.Controllers.RoleComponents
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Microsoft.AspNetCore.Components;
    using System.Net.Http;
    using System.Net.Http.Json;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using static Microsoft.AspNetCore.Components.Web.RenderMode;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.JSInterop;
    using Silver.Blazor.Editor;
    using Silver.Blazor.Editor.Components;
    using Blazored.Toast;
    using Silver.Models.EditModel;
    using Silver.Models.EditModel.Controller;
    using Silver.Models.EditModel.BusinessEntity;
    using Silver.Services.EditorServices;
    using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;
    using Silver.Blazor.Editor.Components.General.Dropdowns;
    using Silver.Models.ViewModels;
    using System.Dynamic;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using Newtonsoft.Json;
    using System.Text.Encodings.Web;

    public class RoleEditComponent : Silver.Blazor.Editor.Components.Solution.SilverSolutionComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Builds a header row, then the mapping and property tables. The tables appear only once a
        /// controller name is set. The sequence numbers are fixed per position so Blazor can match
        /// elements between renders, including inside the loops.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "row m-0 p-1");
            // A new role gets a controller dropdown; an existing role shows the name as text plus
            // the IsActive switch, so its controller cannot be changed here.
            if (IsNewRole)
            {
                __builder.OpenElement(2, "div");
                __builder.AddAttribute(3, "class", "col-6 ms-2");
                __builder.AddMarkupContent(4, "<label>Controller</label>\n            ");
                __builder.OpenComponent<Silver.Blazor.Editor.Components.General.Dropdowns.ControllerDropDownComponent>(5);
                __builder.AddComponentParameter(6, "OnControllerSelect", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, SelectController)));
                // The current controller is removed from the exclusion list so the dropdown can
                // still show it as selected. For example, ExcludeControllers ["A","B"] with
                // ControllerName "A" passes ["B"].
                __builder.AddComponentParameter(7, "ExcludedControllers", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<System.String>>(ExcludeControllers.Where(x => x != RoleEditModel.ControllerName).ToList()));
                __builder.AddComponentParameter(8, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(RoleEditModel.ControllerName));
                // Two-way binding writes the picked name straight into
                // RoleEditModel.ControllerName. OnControllerSelect separately routes the pick to
                // SelectController.
                __builder.AddComponentParameter(9, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => RoleEditModel.ControllerName = __value, RoleEditModel.ControllerName))));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(10, "div");
                __builder.AddAttribute(11, "class", "d-flex col-6");
                __builder.OpenElement(12, "div");
                __builder.AddAttribute(13, "class", "ms-2");
                __builder.AddMarkupContent(14, "\n                Controller Name : ");
                __builder.AddContent(15, RoleEditModel.ControllerName);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(16, "\n        ");
                __builder.OpenElement(17, "div");
                __builder.AddAttribute(18, "class", "d-flex col-6");
                __builder.OpenElement(19, "div");
                __builder.AddAttribute(20, "class", "d-flex align-items-center ms-2");
                __builder.AddMarkupContent(21, "<div class=\"me-2\">IsActive</div>\n                ");
                // Binds a Syncfusion switch to RoleEditModel.IsActive through the TypeInference
                // helper below, passing the value, its change callback and the expression
                // identifying the field.
                __Blazor.Silver.Blazor.Editor.Components.Solution.Controllers.RoleComponents.RoleEditComponent.TypeInference.CreateSfSwitch_0<bool>(__builder, 22, 23, RoleEditModel.IsActive, 24, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => RoleEditModel.IsActive = __value, RoleEditModel.IsActive)), 25, (System.Linq.Expressions.Expression<System.Func<bool>>)(() => RoleEditModel.IsActive));
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // Only null hides the tables; an empty controller name still renders them, with
            // whatever role entity was found last.
            if (RoleEditModel.ControllerName is not null)
            {
                __builder.OpenElement(26, "div");
                __builder.AddAttribute(27, "class", "col-6");
                __builder.OpenElement(28, "table");
                __builder.AddAttribute(29, "class", "mx-2 mt-4 table table-sm table-valign-center");
                __builder.AddAttribute(30, "style", "table-layout:fixed;");
                __builder.OpenElement(31, "tbody");
                __builder.OpenElement(32, "tr");
                __builder.AddAttribute(33, "style", "border-style:hidden;");
                __builder.AddMarkupContent(34, "<th width=\"46%\">Property</th>\n                        ");
                __builder.AddMarkupContent(35, "<th width=\"46%\">Map to</th>\n                        ");
                __builder.OpenElement(36, "td");
                __builder.AddAttribute(37, "width", "8%");
                __builder.OpenElement(38, "button");
                __builder.AddAttribute(39, "type", "button");
                __builder.AddAttribute(40, "class", "btn btn-sm");
                // Appends an empty mapping; the EventCallback re-renders, so a new blank row
                // appears in the loop below.
                __builder.AddAttribute(41, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RoleEditModel.Mappings.Add(new SubControllerMapping())));
                __builder.AddMarkupContent(42, "<i class=\"fas fa-plus text-success\"></i>");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                // Each row's lambdas capture their own mapping object, so edits and deletes act on
                // that exact instance.
                foreach (var mapping in RoleEditModel.Mappings)
                {
                    __builder.OpenElement(43, "tr");
                    __builder.AddAttribute(44, "style", "border-style:hidden;");
                    __builder.OpenElement(45, "td");
                    __builder.OpenComponent<Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.BusinessEntityPropertyDropDown>(46);
                    __builder.AddComponentParameter(47, "BusinessEntity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.BusinessEntity.BusinessEntityEditModel>(BusinessEntityEditModel));
                    // The left dropdown lists properties of the controller's entity. When a value
                    // is picked, SelectRelatedMapping may also fill the right-hand side of the
                    // same mapping.
                    __builder.AddComponentParameter(48, "ValueHasChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Silver.Models.ViewModels.SilverComboBoxModel>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Silver.Models.ViewModels.SilverComboBoxModel>(this, (propertyName) => SelectRelatedMapping(mapping, propertyName))));
                    __builder.AddComponentParameter(49, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(mapping.ControllerProperty));
                    // ValueChanged is a plain Action here, so it only stores the value and raises
                    // no re-render of this component.
                    __builder.AddComponentParameter(50, "ValueChanged", new System.Action<System.String>(__value => mapping.ControllerProperty = __value));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(51, "\n\n                            ");
                    __builder.OpenElement(52, "td");
                    __builder.OpenComponent<Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.BusinessEntityPropertyDropDown>(53);
                    // The right dropdown lists properties of the role's business entity and writes
                    // them into SubControllerProperty.
                    __builder.AddComponentParameter(54, "BusinessEntity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.BusinessEntity.BusinessEntityEditModel>(RoleBusinessEntityEditModel));
                    __builder.AddComponentParameter(55, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(mapping.SubControllerProperty));
                    __builder.AddComponentParameter(56, "ValueChanged", new System.Action<System.String>(__value => mapping.SubControllerProperty = __value));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(57, "\n                            ");
                    __builder.OpenElement(58, "td");
                    __builder.OpenElement(59, "button");
                    __builder.AddAttribute(60, "type", "button");
                    __builder.AddAttribute(61, "class", "btn btn-sm");
                    // Removal runs on click, after rendering, so it does not disturb the foreach
                    // that built the rows.
                    __builder.AddAttribute(62, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RoleEditModel.Mappings.Remove(mapping)));
                    __builder.AddMarkupContent(63, "<i class=\"fas fa-trash text-danger\"></i>");
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(64, "\n        ");
                __builder.OpenElement(65, "div");
                __builder.AddAttribute(66, "class", "col-6");
                __builder.OpenElement(67, "table");
                __builder.AddAttribute(68, "class", "mx-2 mt-4 table table-sm table-valign-center");
                __builder.AddAttribute(69, "style", "table-layout:fixed;");
                __builder.OpenElement(70, "tbody");
                __builder.OpenElement(71, "tr");
                __builder.AddAttribute(72, "style", "border-style:hidden;");
                __builder.AddMarkupContent(73, "<th width=\"46%\">Property List</th>\n                        ");
                __builder.OpenElement(74, "td");
                __builder.AddAttribute(75, "width", "4%");
                __builder.OpenElement(76, "button");
                __builder.AddAttribute(77, "type", "button");
                __builder.AddAttribute(78, "class", "btn btn-sm");
                __builder.AddAttribute(79, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, RolePropertyAdd));
                __builder.AddMarkupContent(80, "<i class=\"fas fa-plus text-success\"></i>");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                // Rows come from the local roleProperties list, not the model, because blank rows
                // exist only here until a value is chosen.
                foreach (var property in roleProperties)
                {
                    __builder.OpenElement(81, "tr");
                    __builder.AddAttribute(82, "style", "border-style:hidden;");
                    __builder.OpenElement(83, "td");
                    __builder.OpenComponent<Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.BusinessEntityPropertyDropDown>(84);
                    __builder.AddComponentParameter(85, "BusinessEntity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.BusinessEntity.BusinessEntityEditModel>(RoleBusinessEntityEditModel));
                    __builder.AddComponentParameter(86, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(property.StringValue));
                    __builder.AddComponentParameter(87, "ValueChanged", new System.Action<System.String>((p) => RolePropertyChange(property, p)));
                    // Each row hides values used by other rows but keeps its own. For example,
                    // with RoleProperties ["Id","Name"] the row holding "Name" gets ["Id"].
                    __builder.AddComponentParameter(88, "ExcludedProperties", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<System.String>>(ExcludeProperties.Where(x => x != property.StringValue).ToList()));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(89, "\n                            ");
                    __builder.OpenElement(90, "td");
                    __builder.OpenElement(91, "button");
                    __builder.AddAttribute(92, "type", "button");
                    __builder.AddAttribute(93, "class", "btn btn-sm");
                    // Deletion goes through RolePropertyDelete so the model list and exclusions
                    // stay in step with the rows.
                    __builder.AddAttribute(94, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RolePropertyDelete(property)));
                    __builder.AddMarkupContent(95, "<i class=\"fas fa-trash text-danger\"></i>");
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }
        #pragma warning restore 1998

        [Inject]
        private IBusinessEntityEditService beEs { get; set; }

        [Inject]
        private ISilverControllerEditService controllerES { get; set; }

       [Parameter]
       public RoleEditModel RoleEditModel { get; set; }

       [Parameter]
       public BusinessControllerEditModel SBC { get; set; }

       [Parameter]
        public bool IsNewRole { get; set; } = false;

        /// <summary>
        /// Entity of the selected sub-controller. It is set in OnParametersSet and SelectController
        /// and feeds the right-hand and property-list dropdowns.
        /// </summary>
        public BusinessEntityEditModel RoleBusinessEntityEditModel { get; set; }

        /// <summary>
        /// Entity of the owning controller, resolved from SBC on every parameter set.
        /// </summary>
        public BusinessEntityEditModel BusinessEntityEditModel { get; set; }

       [Parameter]
       public List<string> ExcludeControllers { get; set; }

       [Parameter]
       public EventCallback<string> OnControllerChange { get; set; }

       /// <summary>
       /// Fresh copy of RoleEditModel.RoleProperties, rebuilt by UpdateExcludeProperties after
       /// every change.
       /// </summary>
       private List<string> ExcludeProperties = new();

       private List<string> businessEntityPropertyList = new();

       /// <summary>
       /// One row per role property, plus blank rows added by RolePropertyAdd that are not yet in
       /// the model.
       /// </summary>
       private List<SilverComboBoxModel> roleProperties = new();

       /// <summary>
       /// Runs on each parameter update. Rows are rebuilt from the model every time, so blank rows
       /// that never got a value are dropped.
       /// </summary>
       protected override void OnParametersSet()
       {
        var bEs = beEs.GetList(Solution);
        // Matched by name; FirstOrDefault leaves the property null when no entity has that name.
        BusinessEntityEditModel = bEs.FirstOrDefault(x => x.Name == SBC.SilverBusinessEntity.BusinessEntityName);
        
        roleProperties = new();

        // When the controller name is null or empty, RoleBusinessEntityEditModel is not reassigned
        // and keeps any earlier value.
        if (RoleEditModel is not null && !string.IsNullOrEmpty(RoleEditModel.ControllerName))
        {
            var controllers = controllerES.GetControllersList(Solution);
            var subController = controllers.FirstOrDefault(x => x.Name == RoleEditModel.ControllerName);

            var bEsRole = beEs.GetList(Solution);
            RoleBusinessEntityEditModel = bEsRole.FirstOrDefault(x => x.Name == subController.SilverBusinessEntity.BusinessEntityName);            
        }

        // Rendering iterates Mappings, so it must not be null by the time BuildRenderTree runs.
        RoleEditModel.Mappings ??= new();

        // A null or empty list is replaced by a new one so later Add and IndexOf calls have a list
        // to work on; otherwise each value becomes one editable row.
        if (RoleEditModel.RoleProperties is null || RoleEditModel.RoleProperties.Count == 0)
        {
            RoleEditModel.RoleProperties = new();
        }
        else
        {
            foreach (var rp in RoleEditModel.RoleProperties)
            {
                roleProperties.Add(new SilverComboBoxModel() { StringValue = rp });
            }
        }

        if (RoleBusinessEntityEditModel is not null)
        {
            businessEntityPropertyList = new();
            // Names from all base entities of the role business entity are flattened into one
            // list. The list is rebuilt only when a role entity is found; otherwise it keeps its
            // earlier content.
            foreach (var be in RoleBusinessEntityEditModel.BaseEntity)
            {
                foreach (var p in be.Property)
                {
                    // Properties of the Main base entity keep their bare name, while others are
                    // prefixed. For example, property "City" of a non-Main base entity "Address"
                    // becomes "Address.City".
                    businessEntityPropertyList.Add(be.Behaviour == "Main" ? p.BaseEntityPropertyName : be.Name + "." + p.BaseEntityPropertyName);
                }
            }
        }


            // Exclusions must match the freshly loaded RoleProperties before the next render.
            UpdateExcludeProperties();
       }

       /// <summary>
       /// Resolves the role entity for the picked controller name, then tells the parent. The
       /// lookup happens first, so the entity is set before the parent reacts.
       /// </summary>
       private void SelectController(string bControllerName)
       {
        var controllers = controllerES.GetControllersList(Solution);
        var subController = controllers.FirstOrDefault(x => x.Name == bControllerName);

        var bEs = beEs.GetList(Solution);
        RoleBusinessEntityEditModel = bEs.FirstOrDefault(x => x.Name == subController.SilverBusinessEntity.BusinessEntityName);

        OnControllerChange.InvokeAsync(bControllerName);
       }

       /// <summary>
       /// Fills the right-hand side of a mapping from the left-hand choice when the role entity has
       /// a property with the same name in the base entity named in AdditionalData. If the key, the
       /// base entity or the property is missing, the mapping is left unchanged.
       /// </summary>
       private void SelectRelatedMapping(SubControllerMapping mapping, SilverComboBoxModel comboBoxModel)
       {
        if (comboBoxModel.AdditionalData.ContainsKey("BaseEntityName"))
        {
            string baseEntityName = comboBoxModel.AdditionalData["BaseEntityName"].ToString();
            var baseEntity = RoleBusinessEntityEditModel.BaseEntities.FirstOrDefault(x => x.Name == baseEntityName);
            if(baseEntity is not null)
            {
                // The property is found in the BaseEntities collection by the combo box's Text.
                var property = baseEntity.Properties.Property.FirstOrDefault(x => x.BaseEntityPropertyName == comboBoxModel.Text);
                if (property is not null)
                {
                    // The Main check reads the BaseEntity collection. For example, base entity
                    // "Address" with Text "City" gives "City" if Address is Main, otherwise
                    // "Address.City".
                    mapping.SubControllerProperty = RoleBusinessEntityEditModel.BaseEntity.First(x => x.Name == baseEntityName).Behaviour == "Main" ? property.BaseEntityPropertyName : baseEntityName + "." + property.BaseEntityPropertyName;
                }
            }
        }
       }

       /// <summary>
       /// The blank row only enters RoleEditModel.RoleProperties once RolePropertyChange gives it a
       /// value.
       /// </summary>
       private void RolePropertyAdd()
        => roleProperties.Add(new SilverComboBoxModel() { StringValue = "" });

       /// <summary>
       /// Keeps the model list in step with a row's new value. A blank row appends; a filled row
       /// replaces its old value at the same index. For example, with ["Id","Name"], changing
       /// "Name" to "Code" gives ["Id","Code"]. If the old value is not found, the new one is
       /// appended.
       /// </summary>
       private void RolePropertyChange(SilverComboBoxModel property, string changedProperty)
       {
        if (property.StringValue == "")
        {
            RoleEditModel.RoleProperties.Add(changedProperty);
        }
        else
        {
            // IndexOf returns the first match, so with duplicate values the earliest entry is
            // replaced.
            var index = RoleEditModel.RoleProperties.IndexOf(property.StringValue);
            if (index == -1)
            {
                RoleEditModel.RoleProperties.Add(changedProperty);
            }
            else
            {
                RoleEditModel.RoleProperties[index] = changedProperty;
            }
        }
        // The row takes the new value only after the model is updated, because the lookup above
        // needs the old value.
        property.StringValue = changedProperty;
        UpdateExcludeProperties();
        // ValueChanged is a plain Action, so the other rows see the new exclusions only by this.
        StateHasChanged();
       }

       /// <summary>
       /// Removes the row by reference, then the first model entry with its value. A blank row has
       /// no model entry, so only the row goes.
       /// </summary>
       private void RolePropertyDelete(SilverComboBoxModel property)
       {
        roleProperties.RemoveAll(p => p == property);

        RoleEditModel.RoleProperties.Remove(property.StringValue);

        UpdateExcludeProperties();
       }

       /// <summary>
       /// Replaces the list with a new copy rather than sharing the model's list. Later model edits
       /// therefore reach the dropdowns only after this runs again.
       /// </summary>
       private void UpdateExcludeProperties()
       {
        ExcludeProperties = new();
        ExcludeProperties.AddRange(RoleEditModel.RoleProperties.ToList());
       }
    }
}
#pragma warning restore 1591
namespace __Blazor.Silver.Blazor.Editor.Components.Solution.Controllers.RoleComponents.RoleEditComponent
{
    /// <summary>
    /// Helper that renders SfSwitch with its value type taken from the bound argument, used for the
    /// IsActive switch.
    /// </summary>
    internal static class TypeInference
    {
        public static void CreateSfSwitch_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1, int __seq2, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg2)
        {
        // Opens SfSwitch<TValue> and sets Checked, CheckedChanged and CheckedExpression under the
        // sequence numbers passed in by the caller.
        __builder.OpenComponent<global::Syncfusion.Blazor.Buttons.SfSwitch<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Checked", __arg0);
        __builder.AddComponentParameter(__seq1, "CheckedChanged", __arg1);
        __builder.AddComponentParameter(__seq2, "CheckedExpression", __arg2);
        __builder.CloseComponent();
        }
    }
}
