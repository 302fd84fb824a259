/*
 * Edits one SubController of SBC: its UiName, the controller it points to, its visibility and its
 * where constraints. OnParametersSet resolves two business entity models by name through the edit
 * services. The source entity comes from SBC's SilverBusinessEntity, and the target entity from
 * the controller named in SubController.BusinessController. SelectSubBE repeats the target lookup
 * when the dropdown picks another controller, and both models are passed on to the visibility
 * buttons and ConstraintsListComponent. Validation runs through the EditContext built in
 * OnParametersSet, where HandleValidationRequested flags each constraint with a blank
 * PropertyName, and Validate lets code outside the form trigger it.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Blazor.Editor.Components.General.Dropdowns;
using Silver.Blazor.Editor.Components.General.ParametersAndConditions;
using Silver.Blazor.Editor.Components.General.StateMethodButtons;
using Silver.Models.Actions;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using Silver.Models.EditModel.CopyAction;
using Silver.Models.ViewModels;
using Silver.Services;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Inputs;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.SubControllerComponents
{
    public class SubControllerEditComponent : SilverSolutionComponentBase
    {
        [Parameter] public SubController SubController { get; set; }
        [Parameter] public BusinessControllerEditModel SBC { get; set; }
        [Inject] private IBusinessEntityEditService beEs { set; get; }
        [Inject] private ISilverControllerEditService controllerES { set; get; }
        /// <summary>
        /// Target entity: the entity of the controller named in SubController.BusinessController,
        /// null until that name resolves.
        /// </summary>
        public BusinessEntityEditModel SubControllerBusinessEntityEditModel { set; get; }
        /// <summary>
        /// Source entity: the one named by SBC's SilverBusinessEntity.
        /// </summary>
        public BusinessEntityEditModel BusinessEntityEditModel { set; get; }


        /// <summary>
        /// Created in OnParametersSet, which Blazor runs before the first render, so the EditForm
        /// below and Validate have a context once the component has rendered.
        /// </summary>
        private EditContext? editContext;
        /// <summary>
        /// Bound to editContext and replaced together with it; holds the messages added by
        /// HandleValidationRequested.
        /// </summary>
        private ValidationMessageStore? messageStore;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row m-0 p-1");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "style", "width:48% ; padding-right:0;");
            builder.AddMarkupContent(4, "<label>Ui Name</label>");
            builder.OpenComponent<SfTextBox>(5);
            builder.AddComponentParameter(6, "Value", SubController.UiName);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SubController.UiName = value));
            builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<string>>)(() => SubController.UiName));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "style", "width:48%; padding-right:0;");
            builder.AddMarkupContent(11, "<label>Sub Controller</label>");
            builder.OpenComponent<ControllerDropDownComponent>(12);
            // OnControllerSelect reloads the target entity through SelectSubBE, while ValueChanged
            // stores the chosen name on SubController.
            builder.AddComponentParameter(13, "OnControllerSelect", EventCallback.Factory.Create<string>(this, SelectSubBE));
            builder.AddComponentParameter(14, "Value", SubController.BusinessController);
            builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SubController.BusinessController = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "row mt-2 p-1");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "style", "width:48% ; padding-right:0; display:flex; align-items:center;margin-left:1rem;");
            builder.AddMarkupContent(20, "<div class=\"me-3 \">Visibility:</div>");
            builder.OpenElement(21, "div");
            // Without a source entity the visibility buttons are left out and only their empty
            // container is rendered.
            if (BusinessEntityEditModel is not null)
            {
                builder.OpenComponent<CascadingValue<BusinessEntityEditModel>>(22);
                // A named cascade, so descendants read the entity under the name "BusinessEntity"
                // rather than by type alone.
                builder.AddComponentParameter(23, "Name", "BusinessEntity");
                builder.AddComponentParameter(24, "Value", BusinessEntityEditModel);
                builder.AddComponentParameter(25, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<TriStateMethodActionButtons>(26);
                    childBuilder.AddComponentParameter(27, "SourceAction", "Visibility");
                    childBuilder.AddComponentParameter(28, "Value", SubController.Visibility);
                    childBuilder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SubController.Visibility = value));
                    childBuilder.AddComponentParameter(30, "MethodCallerAction", SubController.VisibilityMethodAction);
                    childBuilder.AddComponentParameter(31, "MethodCallerActionChanged", EventCallback.Factory.Create<MethodCallerAction>(this, value => SubController.VisibilityMethodAction = value));
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The where constraints can only be edited once a controller has been picked.
            if (SubController.BusinessController is not null)
            {
                builder.OpenElement(32, "table");
                builder.AddAttribute(33, "class", "mx-2 mt-4 table table-sm table-valign-center");
                builder.AddAttribute(34, "style", "table-layout:fixed;");
                builder.OpenElement(35, "tbody");
                builder.AddMarkupContent(36, "<tr style=\"border-style:hidden;\"><th width=\"96%\">Where Constraint</th><th width=\"4%\"></th></tr>");
                builder.OpenElement(37, "tr");
                builder.AddAttribute(38, "style", "border-style:hidden;");
                builder.OpenElement(39, "td");
                builder.AddAttribute(40, "colspan", "2");
                builder.OpenComponent<EditForm>(41);
                // EditContext rather than Model is passed so the form uses the context that
                // carries the validation handler and the message store.
                builder.AddComponentParameter(42, "EditContext", editContext);
                builder.AddComponentParameter(43, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
                builder.AddComponentParameter(44, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    formBuilder.OpenComponent<ConstraintsListComponent>(45);
                    formBuilder.AddComponentParameter(46, "Title", "Where Constraint");
                    formBuilder.AddComponentParameter(47, "DoubleSideCompare", true);
                    formBuilder.AddComponentParameter(48, "Constratins", SubController.WhereConstraints);
                    // SourceBSE and TargetBse are passed as resolved in OnParametersSet or
                    // SelectSubBE; either is null when its name found no match.
                    formBuilder.AddComponentParameter(49, "SourceBSE", BusinessEntityEditModel);
                    formBuilder.AddComponentParameter(50, "TargetBse", SubControllerBusinessEntityEditModel);
                    formBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Runs on every parameter change; a fresh EditContext and message store are built only
        /// for another SubController, so the messages of the last validation stay shown.
        /// </summary>
        protected override void OnParametersSet()
        {
            var beList = beEs.GetList(Solution);
            // FirstOrDefault gives null when no entity has that name, which hides the visibility
            // block.
            BusinessEntityEditModel = beList.FirstOrDefault(x => x.Name == SBC.SilverBusinessEntity.BusinessEntityName);
            // Guarantees an object for ConstraintsListComponent and for HandleValidationRequested,
            // which reads WhereConstraints.Constraint.
            if (SubController.WhereConstraints is null)
                SubController.WhereConstraints = new ConstraintsEditModel();

            if (SubController.BusinessController is not null)
            {
                var beControlList = controllerES.GetControllersList(Solution);
                // If no controller has this name, subController is null and no target entity is
                // found.
                var subController = beControlList.FirstOrDefault(x=> x.Name == SubController.BusinessController);
                SubControllerBusinessEntityEditModel = beList.FirstOrDefault(x => x.Name == subController?.SilverBusinessEntity.BusinessEntityName);
            }

            // On the first call editContext is null, so the comparison is true and a context is
            // created; after that it compares the context's model by reference with the current
            // parameter.
            if (editContext?.Model != SubController)
            {
                editContext = new EditContext(SubController);
                // Subscribing here means every Validate call on this context runs
                // HandleValidationRequested.
                editContext.OnValidationRequested += HandleValidationRequested;
                messageStore = new ValidationMessageStore(editContext);
            }
        }

        private void SelectSubBE(string bControllerName)
        {
            var beControlList = controllerES.GetControllersList(Solution);
            // Same two-step lookup as in OnParametersSet, keyed by the name just chosen in the
            // dropdown: controller name to controller, then its business entity name to the entity
            // model.
            var subController = beControlList.FirstOrDefault(x=> x.Name == bControllerName);
            var beList = beEs.GetList(Solution);
            SubControllerBusinessEntityEditModel = beList.FirstOrDefault(x => x.Name == subController.SilverBusinessEntity.BusinessEntityName);
        }

        /// <summary>
        /// Sets mapping.SubControllerProperty only when the chosen item carries a "BaseEntityName"
        /// entry, that base entity exists in the target entity, and one of its properties is named
        /// by the item's Value; otherwise the mapping is left as it was.
        /// </summary>
        private void SelectRelatedMapping(SubControllerMapping mapping, SilverComboBoxModel comboBoxModel)
        {
            if (comboBoxModel.AdditionalData.ContainsKey("BaseEntityName"))
            {
                var entityName = comboBoxModel.AdditionalData["BaseEntityName"].ToString();
                var entityNameModel = SubControllerBusinessEntityEditModel.BaseEntities.FirstOrDefault(x => x.Name == entityName);
                if (entityNameModel is not null)
                {
                    var prop = entityNameModel.Properties.Property.FirstOrDefault(x => x.BaseEntityPropertyName == comboBoxModel.Value);
                    if (prop is not null)
                    {
                        mapping.SubControllerProperty = prop.BaseEntityPropertyName;
                    }
                }
            }
        }

        /// <summary>
        /// Validates as the form's submit does; the add dialog's Add calls it, since that submit
        /// button sits in the dialog's footer, outside this form.
        /// </summary>
        public bool Validate()
        {
            Submit(editContext);
            // GetValidationMessages reads every message on the context, so this is true only when
            // no store, this one included, holds a message after the run.
            return !editContext.GetValidationMessages().Any();
        }

        public void Submit(EditContext context)
        {
            // Clearing first drops messages from the previous run, so a constraint that has since
            // been filled in stops showing its error. context.Validate then raises
            // OnValidationRequested, which refills the store.
            messageStore?.Clear();
            if (context.Validate())
            {

            }
        }

        private void HandleValidationRequested(
            object? sender, ValidationRequestedEventArgs args)
        {
            // Each constraint is checked on its own, so several blank ones produce one message
            // each.
            foreach (var con in SubController.WhereConstraints.Constraint)
            {

                // Whitespace counts as blank: "  " is flagged just like null or an empty string.
                if (string.IsNullOrWhiteSpace(con.PropertyName))
                {
                    // The lambda ties the message to the PropertyName field of this con object, so
                    // it shows against that constraint only.
                    messageStore?.Add(() => con.PropertyName, "Field cannot be empty!");
                    
                }
            }
        }
    }
}
