/*
 * Renders the editor page for one business controller: a message panel when no controller model is
 * given, otherwise a tab strip whose tabs host the attribute, entity, sub-controller, linked-list,
 * event-trigger, code-generation, extraction, kanban, dependency, role and dashboard editors for
 * that model. The requested tab arrives as a string ID in SelectedTab, and OnParametersSet turns
 * it into the numeric index that the tab strip is bound to. A tab the user clicks goes back out
 * through TabSelected as a controller URI update event. The component also listens to that same
 * event source to rewrite its own Uri, subscribing in OnInitialized and unsubscribing in Dispose.
 * Editor suggestions built from security entries and the controller's business entity are cascaded
 * to all child content on every render.
 */
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Silver.Blazor.Editor.Components.Solution.Controllers.LinkedListsComponent;
using Silver.Blazor.Editor.Data;
using Silver.Models;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using Silver.Services;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Navigations;

namespace Silver.Blazor.Editor.Components.Solution.Controllers;

public partial class ControllersComponent : SilverSolutionComponentBase, IDisposable
{
    /// <summary>
    /// Used only in GetSbeSuggestions, to fetch the controller again by name after the solution's
    /// entities have been reloaded.
    /// </summary>
    [Inject] private ISilverControllerEditService controllerES { get; set; }
    /// <summary>
    /// Its ReloadEntities call refreshes the solution's entities when the current controller model
    /// has no business entity attached.
    /// </summary>
    [Inject] private IEditorService ES { get; set; }
    /// <summary>
    /// Supplies the authentication controller's name, which OnParametersSet compares with SBC.Name
    /// to decide whether the Role and Dashboard tabs are visible.
    /// </summary>
    [Inject] private IUserService userService { get; set; }
    /// <summary>
    /// Looks up the full business entity edit model by name so that its members can be turned into
    /// editor suggestions.
    /// </summary>
    [Inject] private IBusinessEntityEditService beEs { get; set; }
    /// <summary>
    /// Provides the security suggestions that open every list built by GetSbeSuggestions.
    /// </summary>
    [Inject] private IActionEditService actionEditService { get; set; }
    /// <summary>
    /// Feeds the Dependencies tab with the dependency tree for this controller and the SQL script
    /// shown beside it.
    /// </summary>
    [Inject] private IEntityDependencyService EDS { get; set; }
    /// <summary>
    /// The event source is used in both directions: TabSelected raises a controller URI update on
    /// it, and OnControllerUriUpdate handles that same event.
    /// </summary>
    [Inject] private IAppUriUpdate uriUpdate { get; set; }  
    [Inject] private IEditorAppState appState { get; set; }
    /// <summary>
    /// The controller being edited. When it is null, the render tree shows the message panel.
    /// GetSbeSuggestions may replace it with a freshly loaded copy during a render.
    /// </summary>
    [Parameter] public BusinessControllerEditModel SBC { get; set; }
    /// <summary>
    /// The current route path. It is passed down to several child tabs and rewritten by
    /// OnControllerUriUpdate, and its segment count picks the message text when SBC is null.
    /// </summary>
    [Parameter] public string Uri { get; set; }
    /// <summary>
    /// Cascaded under the name SBCStringList to the code generator tab only.
    /// </summary>
    [Parameter] public List<string> SBCStringList { get; set; }
    /// <summary>
    /// The tab ID requested by the parent, expected to be one of the ID values given to the tab
    /// items in the render tree. Null or empty leaves the current tab as it is.
    /// </summary>
    [Parameter] public string SelectedTab { get; set; }

    /// <summary>
    /// Set by the reference capture after the tab strip first renders, so it is still null during
    /// the first OnParametersSet.
    /// </summary>
    private SfTab controllerTab;
    /// <summary>
    /// Bound two-way to the tab strip's SelectedItem. Its values are the TabIndex numbers assigned
    /// to the tab items.
    /// </summary>
    private int selectedTab;
    /// <summary>
    /// Captured instance of the breadcrumb child for the current controller.
    /// </summary>
    private ControllerBreadCrumbComponent breadCrumb;
    /// <summary>
    /// Captured only when the Linked Lists tab body renders. It stays null until then, which is why
    /// OnParametersSet checks it before calling DeSelect.
    /// </summary>
    private LinkedListComponent linkedListComp;

    /// <summary>
    /// True when SBC is the authentication controller. It is recomputed on each parameter set and
    /// used as the Visible flag of the Role and Dashboard tabs.
    /// </summary>
    private bool isAuthenticationController = false;

    /// <summary>
    /// Handles the tab strip's Selected event by publishing the newly selected tab's ID through
    /// uriUpdate as a controller URI update for SBC's name.
    /// </summary>
    private void TabSelected(SelectEventArgs args)
    {
        // The item ID is the same kind of string that SelectedTab accepts and that the switch in
        // OnParametersSet maps to an index.
        string uri = controllerTab.GetTabItemByIndex(args.SelectedIndex)?.ID;
        // A missing item, or an item without an ID, falls back to the ExtractController tab ID.
        if(string.IsNullOrEmpty(uri))
            uri =  "ExtractController";

        // The tab ID travels as the single element of the path list, together with the
        // controller's name and the Controller entity type.
        uriUpdate.InvokeControllerUriUpdate(new UriInfo(false, true, UriInfo.UriEntityType.Controller, SBC.Name, [uri ?? ""]));
    }

    /// <summary>
    /// Builds the list cascaded as SuggestionVariables. Security suggestions come first; then, when
    /// the controller has a business entity, that entity's suggestions are appended with the
    /// argument Local.
    /// </summary>
    private List<Silver.Models.Actions.MonacoSuggestionModel> GetSbeSuggestions()
    {
        var suggestions = new List<Silver.Models.Actions.MonacoSuggestionModel>();

        suggestions.AddRange(actionEditService.GetSecuritySuggestions());

        // When the entity link is missing, the solution's entities are reloaded and the controller
        // is fetched again by its name. This reassigns the SBC parameter from inside a render, so
        // the children rendered afterwards receive the reloaded model.
        if (SBC.SilverBusinessEntity is null)
        {
            ES.ReloadEntities(Solution);
            SBC = controllerES.GetController(Solution, SBC.Name);
        }

        // Checked again because the reloaded controller can still lack an entity. In that case
        // only the security suggestions are returned.
        if (SBC.SilverBusinessEntity is not null)
        {
            // The entity is looked up by name through the edit service, rather than taken from SBC
            // directly, to get the BusinessEntityEditModel that AddBusinessEntitySuggestions
            // takes.
            BusinessEntityEditModel sbe = beEs.Get(Solution, SBC.SilverBusinessEntity.BusinessEntity.Name);
            ActionEditService.AddBusinessEntitySuggestions(suggestions, sbe, "Local");
        }
        return suggestions;
    }

    protected override void OnInitialized()
    {
        // Subscribes once per component instance. Dispose removes this same handler, so the two
        // must stay paired if either changes.
        uriUpdate.ControllerUriUpdate += OnControllerUriUpdate;
    }

    //on controller uri change, update the Uri
    private void OnControllerUriUpdate(UriInfo uri)
    {
        // Only the path of the incoming update is used; its other fields are ignored here.
        string? path = uri.UriPath;

        //update uri
        string[] oldUri = Uri.Split("BusinessControllers", StringSplitOptions.None);
        // Keeps everything before the first occurrence of BusinessControllers and appends the new
        // path. For example, Uri a/b/BusinessControllers/C1/Kanban with path P gives a/b/P. If Uri
        // lacks that marker, the split returns the whole string and the path is appended to all of
        // it. No re-render is requested here, so children see the new Uri on the next render.
        Uri = oldUri[0] + path;
    }

    /// <summary>
    /// Runs after each parameter update and before rendering. It refreshes the authentication flag
    /// and turns SelectedTab into the numeric selectedTab. Nothing happens while SBC is null.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (SBC is not null)
        {
            
            // Compared on every parameter set, so switching to a different controller updates the
            // Role and Dashboard visibility.
            string AuthName = userService.GetAuthenticationControllerName();
            isAuthenticationController = AuthName == SBC.Name;
            
            // An empty SelectedTab keeps whatever index is already set, including one the user
            // picked through the two-way binding.
            if (!string.IsNullOrEmpty(SelectedTab))
            {
                // Before moving to the Linked Lists tab, the existing linked-list child is told to
                // clear its selection. On the first visit the reference is still null, so this
                // step is skipped.
                if (SelectedTab == "LinkedLists" && linkedListComp is not null)
                    linkedListComp.DeSelect();

                // Once the tab strip exists, its own items decide the index. The requested ID is
                // looked up, and an ID with no matching item falls back to Attributes, which also
                // overwrites the SelectedTab parameter.
                if (controllerTab is not null)
                {
                    var tabItem = controllerTab.GetTabItemById(SelectedTab);
                    if (tabItem is null)
                    {
                        SelectedTab = "Attributes";
                        tabItem = controllerTab.GetTabItemById(SelectedTab);
                    }
                    // Takes the item's TabIndex, which is the number set on each TabItem in the
                    // render tree.
                    selectedTab = tabItem.TabIndex;
                }
                else
                {
                    // Before the first render the tab strip reference is not yet captured, so the
                    // same ID-to-index pairs are written out here. They must match the TabIndex
                    // values in the render tree. An ID not listed leaves selectedTab unchanged,
                    // with no Attributes fallback.
                    switch (SelectedTab)
                    {
                        case "Attributes":
                            selectedTab = 0; break;
                        case "SilverBusinessEntity":
                            selectedTab = 1; break;
                        case "SubController":
                            selectedTab = 2; break;
                        case "Role":
                            // Role and Dashboard map to 9 and 10, matching their TabIndex values
                            // even though they appear earlier in this switch.
                            selectedTab = 9; break;
                        case "Dashboard":
                            selectedTab = 10; break;
                        case "LinkedLists":
                            selectedTab = 3; break;
                        case "EventTrigger":
                            selectedTab = 4; break;
                        case "GenerateCode":
                            selectedTab = 5; break;
                        case "ExtractController":
                            selectedTab = 6; break;
                        case "Kanban":
                            selectedTab = 7; break;
                        case "Dependencies":
                            selectedTab = 8; break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cancels a tab change that comes from a swipe gesture. Changes made by clicking or by setting
    /// the bound index still go through.
    /// </summary>
    public void DisableSwiping(SelectingEventArgs args)
    {
        if (args.IsSwiped)
        {
            args.Cancel = true;
        }
    }

    public void Dispose()
    {
        // Detaches the handler added in OnInitialized, so the event source stops calling into this
        // instance after it is removed.
        uriUpdate.ControllerUriUpdate -= OnControllerUriUpdate;
    }

    /// <summary>
    /// The first integer of each builder call is a sequence number that Blazor's diff uses to match
    /// frames between renders. Each one must stay unique and unchanged for its call site.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if(SBC is null)
        {
            // Counts slash-separated pieces of Uri. For example,
            // /solution/s1/BusinessControllers/C1 splits into 5 pieces because the leading slash
            // yields an empty first piece. More than 4 pieces selects the missing-controller text;
            // 4 or fewer, including an empty Uri counted as 0, selects the prompt to pick a
            // controller.
            int segments = !string.IsNullOrEmpty(Uri) ? Uri.Split("/").Count() : 0;
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", " h-100 d-flex align-items-center justify-content-center radial-background");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class");
            __builder.OpenElement(4, "h1");
            __builder.AddAttribute(5, "class", "display-4");
            __builder.AddContent(6, segments > 4? "Controller not does not exist!" :"Controller not selected!");
            __builder.CloseElement();
            __builder.AddMarkupContent(7, "\n            ");
            __builder.OpenElement(8, "p");
            __builder.AddAttribute(9, "class", "lead");
            __builder.AddContent(10, segments > 4 ? "Controller might have been deleted or not created at all" :  "Please select a Controller from the list");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
        else
        {
            // Wraps all controller content in a cascading value named SuggestionVariables.
            // GetSbeSuggestions is evaluated here, before the child content runs, so any SBC it
            // reloads is the one passed to every child below. It runs again on every render.
            __builder.OpenComponent<Microsoft.AspNetCore.Components.CascadingValue<List<Silver.Models.Actions.MonacoSuggestionModel>>>(11);
            __builder.AddAttribute(12, "Name", "SuggestionVariables");
            __builder.AddAttribute(13, "Value", GetSbeSuggestions());
            __builder.AddAttribute(14, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The breadcrumb receives the current controller, and its instance is kept in
                // breadCrumb.
                __builder2.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.ControllerBreadCrumbComponent>(15);
                __builder2.AddComponentParameter(16, "SBC", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.Controller.BusinessControllerEditModel>(SBC));
                __builder2.AddComponentReferenceCapture(17, (__value) => {
                 breadCrumb = (ControllerBreadCrumbComponent)__value;
                }
                );
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(18, "\n        ");
                // Receives SBC through its base edit model type.
                __builder2.OpenComponent<Silver.Blazor.Editor.Components.General.ApplyChangeComponent>(19);
                __builder2.AddComponentParameter(20, "EditModel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.BaseEditModel>(SBC));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(21, "\n        ");
                // SelectedItem and SelectedItemChanged form a two-way binding: the strip shows
                // selectedTab, and a user's choice writes back into it until OnParametersSet sets
                // it again from SelectedTab.
                __builder2.OpenComponent<Syncfusion.Blazor.Navigations.SfTab>(22);
                __builder2.AddComponentParameter(23, "SelectedItem", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(selectedTab));
                __builder2.AddComponentParameter(24, "SelectedItemChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => selectedTab = __value, selectedTab))));
                __builder2.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Both the previous and next transitions use a flip effect with a Duration of
                    // 50.
                    __builder3.OpenComponent<Syncfusion.Blazor.Navigations.TabAnimationSettings>(26);
                    __builder3.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabAnimationPrevious>(28);
                        __builder4.AddComponentParameter(29, "Effect", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.AnimationEffect>(Syncfusion.Blazor.AnimationEffect.Flip));
                        __builder4.AddComponentParameter(30, "Duration", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(50));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(31, "\n                ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabAnimationNext>(32);
                        __builder4.AddComponentParameter(33, "Effect", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.AnimationEffect>(Syncfusion.Blazor.AnimationEffect.Flip));
                        __builder4.AddComponentParameter(34, "Duration", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(50));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(35, "\n            ");
                    // Selected publishes the new tab through TabSelected once a change has
                    // happened. Selecting fires before the change, which lets DisableSwiping
                    // cancel swipes.
                    __builder3.OpenComponent<Syncfusion.Blazor.Navigations.TabEvents>(36);
                    __builder3.AddComponentParameter(37, "Selected", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Navigations.SelectEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.SelectEventArgs>(this, TabSelected)));
                    __builder3.AddComponentParameter(38, "Selecting", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Navigations.SelectingEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.SelectingEventArgs>(this, DisableSwiping)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(39, "\n            ");
                    // Every TabItem ID below must match a case in the switch in OnParametersSet,
                    // and each TabIndex must equal the number paired with that ID there.
                    __builder3.OpenComponent<Syncfusion.Blazor.Navigations.TabItems>(40);
                    __builder3.AddAttribute(41, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(42);
                        __builder4.AddComponentParameter(43, "ID", "Attributes");
                        __builder4.AddComponentParameter(44, "TabIndex", 0);
                        __builder4.AddAttribute(45, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(46);
                            __builder5.AddComponentParameter(47, "Text", "Attributes");
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        // Tab bodies are given through ContentTemplate, separate from the header
                        // passed as ChildContent.
                        __builder4.AddAttribute(48, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.ControllerAttributesComponent>(49);
                            __builder5.AddComponentParameter(50, "SBC", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.Controller.BusinessControllerEditModel>(SBC));
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(51, "\n\n                ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(52);
                        __builder4.AddComponentParameter(53, "ID", "SilverBusinessEntity");
                        __builder4.AddComponentParameter(54, "TabIndex", 1);
                        __builder4.AddAttribute(55, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(56);
                            __builder5.AddComponentParameter(57, "Text", "Silver Business Entity");
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.AddAttribute(58, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.SilverBusinessEntityComponent>(59);
                            __builder5.AddComponentParameter(60, "SBC", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.Controller.BusinessControllerEditModel>(SBC));
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(61, "\n\n                ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(62);
                        __builder4.AddComponentParameter(63, "ID", "SubController");
                        __builder4.AddComponentParameter(64, "TabIndex", 2);
                        __builder4.AddAttribute(65, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(66);
                            __builder5.AddComponentParameter(67, "Text", "Sub Controller");
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.AddAttribute(68, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // Sub Controller, Linked Lists, Event Trigger and Role bodies also
                            // receive Uri, so they pick up any rewrite made by
                            // OnControllerUriUpdate on the next render.
                            __builder5.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.SubControllerComponents.SubControllerComponent>(69);
                            __builder5.AddComponentParameter(70, "SBC", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.Controller.BusinessControllerEditModel>(SBC));
                            __builder5.AddComponentParameter(71, "Uri", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Uri));
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(72, "\n\n                ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(73);
                        __builder4.AddComponentParameter(74, "ID", "LinkedLists");
                        __builder4.AddComponentParameter(75, "TabIndex", 3);
                        __builder4.AddAttribute(76, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(77);
                            __builder5.AddComponentParameter(78, "Text", "Linked Lists");
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.AddAttribute(79, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.LinkedListsComponent.LinkedListComponent>(80);
                            __builder5.AddComponentParameter(81, "SBC", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.Controller.BusinessControllerEditModel>(SBC));
                            __builder5.AddComponentParameter(82, "Uri", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Uri));
                            // Captures the linked-list instance that OnParametersSet calls
                            // DeSelect on.
                            __builder5.AddComponentReferenceCapture(83, (__value) => {
                                          linkedListComp = (Silver.Blazor.Editor.Components.Solution.Controllers.LinkedListsComponent.LinkedListComponent)__value;
                            }
                            );
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(84, "\n                ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(85);
                        __builder4.AddComponentParameter(86, "ID", "EventTrigger");
                        __builder4.AddComponentParameter(87, "TabIndex", 4);
                        __builder4.AddAttribute(88, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(89);
                            __builder5.AddComponentParameter(90, "Text", "Event Trigger");
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.AddAttribute(91, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.EventTriggerComponents.EventTriggerComponent>(92);
                            __builder5.AddComponentParameter(93, "SBC", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.Controller.BusinessControllerEditModel>(SBC));
                            __builder5.AddComponentParameter(94, "Uri", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Uri));
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(95, "\n                ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(96);
                        __builder4.AddComponentParameter(97, "ID", "GenerateCode");
                        __builder4.AddComponentParameter(98, "TabIndex", 5);
                        __builder4.AddAttribute(99, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(100);
                            __builder5.AddComponentParameter(101, "Text", "Generate Code");
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.AddAttribute(102, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // Only the code generator tab receives SBCStringList, cascaded by
                            // name, with the controller passed in as Controller.
                            __builder5.OpenComponent<Microsoft.AspNetCore.Components.CascadingValue<List<string>?>>(103);
                            __builder5.AddAttribute(104, "Name", "SBCStringList");
                            __builder5.AddAttribute(105, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.List<global::System.String>>(SBCStringList));
                            __builder5.AddAttribute(106, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponent>(107);
                                __builder6.AddComponentParameter(108, "Controller", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.Controller.BusinessControllerEditModel>(SBC));
                                __builder6.CloseComponent();
                            }
                            )
                            );
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(109, "\n\n                ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(110);
                        __builder4.AddComponentParameter(111, "ID", "ExtractController");
                        __builder4.AddComponentParameter(112, "TabIndex", 6);
                        // This tab uses a header template instead of a TabHeader so that its label
                        // carries a hover title describing the extraction.
                        __builder4.AddAttribute(113, "HeaderTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(114, "<div title=\"Use this tool to create a basic version of a BusinessController. This will copy the BusinessController but only the list properties will be included in the BusinessEntity and BaseEntity.\">\n                            Extract Basic Controller\n                        </div>");
                        }
                        )
                        );
                        __builder4.AddAttribute(115, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.ExtractBasicControllerComponent>(116);
                            __builder5.AddComponentParameter(117, "Controller", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.Controller.BusinessControllerEditModel>(SBC));
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(118, "\n                ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(119);
                        __builder4.AddComponentParameter(120, "ID", "Kanban");
                        __builder4.AddComponentParameter(121, "TabIndex", 7);
                        __builder4.AddAttribute(122, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(123);
                            __builder5.AddComponentParameter(124, "Text", "Kanban");
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.AddAttribute(125, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.KanbanComponents.KanbanEditComponent>(126);
                            __builder5.AddComponentParameter(127, "SBC", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.Controller.BusinessControllerEditModel>(SBC));
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(128, "\n                ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(129);
                        __builder4.AddComponentParameter(130, "ID", "Dependencies");
                        __builder4.AddComponentParameter(131, "TabIndex", 8);
                        __builder4.AddAttribute(132, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(133);
                            __builder5.AddComponentParameter(134, "Text", "Dependencies");
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        // Lays out two columns: the controller's dependency tree on the left and a
                        // SQL script on the right.
                        __builder4.AddAttribute(135, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenElement(136, "div");
                            __builder5.AddAttribute(137, "class", "d-flex");
                            __builder5.OpenElement(138, "div");
                            __builder5.AddAttribute(139, "class", "components");
                            __builder5.OpenComponent<Silver.Blazor.Editor.Components.Solution.DependencyComponents.DependencyComponentRow>(140);
                            __builder5.AddComponentParameter(141, "DisableSystamLevelSelection", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder5.AddComponentParameter(142, "IsCheckboxDisplayed", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            // Dependencies are computed for this controller with false as the
                            // third argument. The row is shown with checkboxes and with
                            // system-level selection disabled.
                            __builder5.AddComponentParameter(143, "Dependency", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.SilverDependencyEditModel>(EDS.GetDependencies(Solution, SBC, false)));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(144, "\n                            ");
                            __builder5.OpenElement(145, "div");
                            __builder5.AddAttribute(146, "class", "scripts");
                            // The fixed height of the viewport minus 179 pixels, together with
                            // overflow auto, makes the script panel scroll by itself instead of
                            // the whole page.
                            __builder5.AddAttribute(147, "style", "width: 100%; height: calc(100vh - 179px); overflow: auto;");
                            __builder5.OpenComponent<Brism.CodeBlock>(148);
                            __builder5.AddComponentParameter(149, "Language", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Brism.CodeLanguage>(Brism.CodeLanguage.Sql));
                            // Within this fragment GetSqlScript is called after GetDependencies,
                            // and both calls repeat each time the tab body renders. The script is
                            // shown as SQL with line numbers.
                            __builder5.AddComponentParameter(150, "Code", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(EDS.GetSqlScript()));
                            __builder5.AddComponentParameter(151, "EnableLineNumbers", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                            __builder5.CloseElement();
                        }
                        )
                        );
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(152, "\n                ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(153);
                        __builder4.AddComponentParameter(154, "ID", "Role");
                        __builder4.AddComponentParameter(155, "TabIndex", 9);
                        // Shown only for the authentication controller, as decided in
                        // OnParametersSet.
                        __builder4.AddComponentParameter(156, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(isAuthenticationController));
                        __builder4.AddAttribute(157, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(158);
                            __builder5.AddComponentParameter(159, "Text", "Role");
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.AddAttribute(160, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.RoleComponents.RoleComponent>(161);
                            __builder5.AddComponentParameter(162, "SBC", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.Controller.BusinessControllerEditModel>(SBC));
                            __builder5.AddComponentParameter(163, "Uri", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Uri));
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(164, "\n                ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(165);
                        __builder4.AddComponentParameter(166, "ID", "Dashboard");
                        __builder4.AddComponentParameter(167, "TabIndex", 10);
                        // Same visibility rule as Role. This body receives only Uri, not SBC.
                        __builder4.AddComponentParameter(168, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(isAuthenticationController));
                        __builder4.AddAttribute(169, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(170);
                            __builder5.AddComponentParameter(171, "Text", "Dashboard");
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.AddAttribute(172, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.DashboardComponent.UserDashboardTabComponent>(173);
                            __builder5.AddComponentParameter(174, "Uri", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Uri));
                            __builder5.CloseComponent();
                        }
                        )
                        );
                        __builder4.CloseComponent();
                    }
                    )
                    );
                    __builder3.CloseComponent();
                }
                )
                );
                // Captures the tab strip after it renders. From then on, OnParametersSet resolves
                // tab IDs through it instead of through its switch.
                __builder2.AddComponentReferenceCapture(175, (__value) => {
              controllerTab = (Syncfusion.Blazor.Navigations.SfTab)__value;
                }
                );
                __builder2.CloseComponent();
            }
            )
            );
            __builder.CloseComponent();
        }
    }
}
