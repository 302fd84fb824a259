/*
 * Shows an Apply button for the edit model being edited and pushes its tracked edits into the
 * solution. OnParametersSet gives the model a change tracker if it has none and subscribes to the
 * tracker's Changed event, so the button and the warning re-render as edits arrive. For a base
 * entity with an OleDB domain, it also reads the database's table list to find out whether the
 * entity's table or some of its columns do not exist yet. If either is missing, a click opens a
 * modal dialog listing them, and confirming runs GenerateAndApply, which creates the table or
 * columns before the same ApplyChanges path runs. Otherwise a click applies at once.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Silver.Blazor.Editor.Components.Solution;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Services;
using Silver.Models;
using Silver.Models.EditModel;
using Silver.Services;
using Silver.Services.EditorServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Silver.Blazor.Editor.Components.General
{
    /// <summary>
    /// Dispose must remove the handler from the last tracker, because the tracker lives on the
    /// model and outlives the component.
    /// </summary>
    public class ApplyChangeComponent : SilverSolutionComponentBase, IDisposable
    {

        /// <summary>
        /// Bound two-way to the dialog's Visible parameter. PrecheckApplyChange sets it, and
        /// Cancel, an overlay click, the close event or a finished GenerateAndApply clear it.
        /// </summary>
        private bool confirmationPopupShow = false;
        /// <summary>
        /// Set by ApplyChanges. The success notice shows only while the tracker reports no changes,
        /// because the unsaved warning takes precedence.
        /// </summary>
        private bool saved;
        /// <summary>
        /// Recomputed on every OnParametersSet and cleared after GenerateAndApply. Together with
        /// hasNewColumns it picks the button caption and whether a click goes through the dialog.
        /// </summary>
        private bool isBaseEntityNew = false;
        private bool hasNewColumns = false;
        /// <summary>
        /// Holds the last EditModel that was a base entity. It is not cleared when another kind of
        /// model arrives, and GetDataBaseConnectionString reads its domain.
        /// </summary>
        private BaseEntityEditModel BaseEntityEditModel;
        /// <summary>
        /// Kept so the handler is removed from the same instance it was added to, on the next
        /// parameter set or on dispose.
        /// </summary>
        private IChangeTracker tracker;


        [Inject] private IToastService toastService { get; set; }
        [Inject] private IOledbService oledbService { get; set; }
        [Inject] private IDomainService domainService { get; set; }
        [Inject] private IUserService userService { get; set; }
        [Inject] private IGeneratorModelFactory gModelFactory { get; set; }
        [Inject] private IEditorAppState appState { get; set; }

        /// <summary>
        /// Finds the business entity list models tied to a business entity, so ApplyChanges can
        /// apply those as well.
        /// </summary>
        [Inject] private IBusinessEntityListEditService belEs { get; set; }

        [Inject] IEditorService es { get; set; }


        /// <summary>
        /// Setting this to null drops the tracker, which disables the button and hides both
        /// notices.
        /// </summary>
        [Parameter]
        public BaseEditModel EditModel
        {
            get;
            set;
        }


        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "p-2");
            __builder.OpenElement(2, "button");
            __builder.AddAttribute(3, "class", "btn btn-primary pr-2");
            // Enabled only while the tracker reports changes; tracker is set in OnParametersSet,
            // so a null EditModel leaves it null and the button disabled.
            __builder.AddAttribute(4, "disabled", tracker?.HasChanges != true);
            // A click goes through PrecheckApplyChange, which decides between the dialog and a
            // direct apply.
            __builder.AddAttribute(5, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, PrecheckApplyChange));
            // For example, a new table or one new column gives "Generate and apply", and neither
            // gives "Apply".
            __builder.AddContent(6, isBaseEntityNew || hasNewColumns ? "Generate and apply" : "Apply");
            __builder.CloseElement();
            // When the tracker has changes, the warning shows even if saved is still true from an
            // earlier apply.
            if (tracker?.HasChanges == true)
            {
                __builder.AddMarkupContent(7, "<small class=\"text-warning\">\n            UnSaved Changes!\n        </small>");
            }
            else if (saved)
            {
                __builder.AddMarkupContent(8, "<small class=\"text-success\">Property Changes applied in Cache!</small>");
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(9, "\n\n");
            __builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(10);
            __builder.AddComponentParameter(11, "Header", "Confirmation");
            __builder.AddComponentParameter(12, "IsModal", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(13, "ShowCloseIcon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(14, "Width", "50%");
            __builder.AddComponentParameter(15, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(confirmationPopupShow));
            // Writes the dialog's own visibility changes back, so closing it from the close icon
            // keeps the field in step.
            __builder.AddComponentParameter(16, "VisibleChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => confirmationPopupShow = __value, confirmationPopupShow))));
            __builder.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogEvents>(18);
                __builder2.AddComponentParameter(19, "OnOverlayModalClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Popups.OverlayModalClickEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Popups.OverlayModalClickEventArgs>(this, () => confirmationPopupShow = false)));
                __builder2.AddComponentParameter(20, "OnClose", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Popups.BeforeCloseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Popups.BeforeCloseEventArgs>(this, () => confirmationPopupShow = false)));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(21, "\n    ");
                __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogButtons>(22);
                __builder2.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(24);
                    // Confirming runs the schema step and then the normal apply, all inside
                    // GenerateAndApply.
                    __builder3.AddComponentParameter(25, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, GenerateAndApply)));
                    __builder3.AddComponentParameter(26, "IsPrimary", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.AddComponentParameter(27, "Content", "Generate and Apply");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(28, "\n        ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(29);
                    __builder3.AddComponentParameter(30, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => confirmationPopupShow = false)));
                    __builder3.AddComponentParameter(31, "Content", "Cancel");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(32, "\n    ");
                __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(33);
                __builder2.AddAttribute(34, "Content", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenElement(35, "div");
                    __builder3.AddAttribute(36, "class", "d-flex mt-4 flex-column");
                    __builder3.OpenElement(37, "table");
                    // isBaseEntityNew is only set after BaseEntityEditModel has been assigned, so
                    // Name can be read here.
                    if (isBaseEntityNew)
                    {
                        __builder3.AddMarkupContent(38, "<thead><h4>New BaseEntity</h4></thead>\n                        ");
                        __builder3.OpenElement(39, "tbody");
                        __builder3.AddAttribute(40, "class", "mb-3");
                        __builder3.OpenElement(41, "tr");
                        __builder3.OpenElement(42, "td");
                        __builder3.AddContent(43, BaseEntityEditModel.Name);
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                    }
                    if (hasNewColumns)
                    {
                        __builder3.AddMarkupContent(44, "<thead><h4>New Properties</h4></thead>\n                        ");
                        __builder3.OpenElement(45, "tbody");
                        __builder3.OpenElement(46, "tr");
                        __builder3.OpenElement(47, "td");
                        __builder3.OpenElement(48, "ul");
                        // Lists only the properties whose column info is flagged as new, the same
                        // set that CreateNewColumns is asked to add.
                        foreach(var p in BaseEntityEditModel.Properties.Property.Where(x=>x.DbColumnInfo.IsNewColumn))
                        {
                            __builder3.OpenElement(49, "li");
                            __builder3.AddContent(50, p.BaseEntityPropertyName);
                            __builder3.CloseElement();
                        }
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                    }
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }

        void IDisposable.Dispose()
        {
            if (tracker != null)
            {
                // Without this, the shared tracker would keep calling StateHasChanged on a
                // disposed component.
                tracker.Changed -= trackerChanged;
            }

        }


        protected override void OnParametersSet()
        {
            // The handler is removed first because the same tracker is usually subscribed again
            // below. Without this, each parameter set would add one more handler and cause one
            // more re-render per change.
            if (tracker != null)
            {
                tracker.Changed -= trackerChanged;
            }

            if (EditModel == null)
            {
                tracker = null;
            }
            else
            {
                if (EditModel.ChangeTracker == null)
                {
                    // Attached recursively, so edits in nested models also raise Changed on this
                    // tracker.
                    EditModel.AttachTracker(new ChangeTracker(), recursive: true);
                }

                // Runs before the tracker swap. It queries the database on every parameter set for
                // a base entity with an OleDB domain.
                CheckForGenerativeProperties();
                // The applied notice belongs to the model that was applied, not to the next one.
                saved &= tracker == EditModel.ChangeTracker;
                tracker = EditModel.ChangeTracker;
                // trackerChanged re-renders this component whenever the model reports an edit.
                tracker.Changed += trackerChanged;
            }
        }

        private void trackerChanged()
        {
            // The cached models are shared by every circuit, so an edit may come from another
            // circuit's thread.
            InvokeAsync(StateHasChanged);
        }


        private void CheckForGenerativeProperties()
        {
            // Cleared first, so another kind of model is not left with the previous entity's
            // schema work.
            isBaseEntityNew = false;
            hasNewColumns = false;
            if (EditModel is BaseEntityEditModel baseEntity)
            {
                BaseEntityEditModel = baseEntity;

                // Without an OleDB domain the flags stay false.
                if (baseEntity.Domain.OleDB is not null)
                {
                    var cTables = domainService.GetOledbDataBaseTableSchema(GetDataBaseConnectionString());
                    // Exact, case-sensitive string comparison. If DataTableName is "Orders" and no
                    // schema row has TABLE_NAME "Orders", the entity counts as new.
                    isBaseEntityNew = !cTables.Any(x => x.TABLE_NAME == baseEntity.Domain.OleDB.DataTableName);
                    // Both flags can be true at once. The dialog then lists both, but
                    // GenerateAndApply only creates the table.
                    hasNewColumns = BaseEntityEditModel.Properties.HasNewColumn;
                }


            }
        }

        public void PrecheckApplyChange()
        {
            // No schema work is pending, so the dialog is skipped and the edits are applied at
            // once.
            if (isBaseEntityNew || hasNewColumns)
            {
                confirmationPopupShow = true;
            }
            else
            {
                ApplyChanges();
            }
        }

        public void ApplyChanges()
        {
            // Generator settings are saved straight to JSON. This is the only branch that calls
            // AcceptChanges on the tracker here.
            if (EditModel is Models.GController)
            {
                gModelFactory.SaveGControllerJson(Solution);
                tracker.AcceptChanges();

                appState.InvokeSuccessNotification("Code Generator Saved!");
            }
            else
            {
                // The edited model is applied first and its related list models afterwards, so the
                // lists are applied against the updated entity.
                es.ApplyChange(Solution, EditModel);
                if (EditModel is Silver.Models.EditModel.BusinessEntity.BusinessEntityEditModel bs)
                {
                    // Every business entity list tied to this entity by name is applied in turn.
                    // An empty result adds nothing.
                    var bel = belEs.GetByBusinessEntityName(Solution, bs.Name);
                    foreach (var belItem in bel)
                    {
                        es.ApplyChange(Solution, belItem);
                    }
                }

                // Marks the solution as pending in the app state after every model has been
                // applied.
                appState.AddPendingSolution(Solution);
                appState.InvokeSuccessNotification("Property Changes applied!");
            }
            // Set in both branches. The success notice appears once the tracker reports no
            // changes.
            saved = true;
        }


        public void GenerateAndApply()
        {
            var sql = "";
            var connectionString = GetDataBaseConnectionString();

            // A new table is created from the whole entity, using the database name taken from the
            // connection string. The column path is skipped, since the table is built from all its
            // properties.
            if (isBaseEntityNew)
            {
                sql = SqlBuilder.CreateTableQuery(BaseEntityEditModel, GetDataBaseName());
                SqlBuilder.RunSql(sql, connectionString);
            }
            else
            {
                // Adds only the columns flagged as new and reports one message per outcome.
                var res = oledbService.CreateNewColumns(Solution, BaseEntityEditModel);
                var data = res.ResultObject as List<string>;
                // On Ok, each string in the result list becomes a success toast. On failure, each
                // error message becomes an error toast.
                if(res.Result == Silver.Core.SilverActionResult.SilverActionsResults.Ok)
                {
                    foreach (var v in data)
                    {
                        toastService.ShowSuccess(v);
                    }
                }
                else
                {
                    foreach(var err in res.Errors)
                    {
                        toastService.ShowError(err.Message);
                    }
                }
            }
            // ApplyChanges runs whatever the schema step returned. The flags are then cleared, so
            // the caption goes back to "Apply" and the next click skips the dialog until
            // OnParametersSet recomputes them.
            ApplyChanges();
            isBaseEntityNew = false;
            hasNewColumns = false;
            confirmationPopupShow = false;
        }

        private string GetDataBaseName()
        {
            // The database name is parsed from the same connection string that GenerateAndApply
            // runs its SQL against.
            var csBuilder = SqlBuilder.TryParsConnectionString(GetDataBaseConnectionString());
            return csBuilder.DatabaseName;
        }


        private string GetDataBaseConnectionString()
        {
            // Picks the solution's OleDB domain whose identifier matches the base entity's. Such a
            // domain must exist in the solution configuration, and BaseEntityEditModel must
            // already have been set.
            var oleDbSolutionDomain = Solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == BaseEntityEditModel.Domain.OleDB.OleDBIdentifier);
            return oleDbSolutionDomain.ConnectionString;
        }


    }
}
