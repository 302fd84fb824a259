/*
 * Renders a two-tab editor for a cascaded controller: the first tab edits the controller's model,
 * and the second shows that model's properties in a list next to an editor for the chosen one. The
 * tab to show and the property to edit are taken from the browser path each time parameters are
 * set. Tab changes are published to the shared app state, and this component subscribes to that
 * same event on initialization to track whether the property tab is active. Edits made in the
 * property editor re-render this component and then notify the parent through UpdateUi.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Blazor.Editor.Models;
using Silver.Models.EditModel;
using Silver.Models.ViewModels;
using Silver.Blazor.ExtendedServices;
using Silver.Blazor.Editor.Data;
using Syncfusion.Blazor.Navigations;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents;

public class ModelGeneratorComponent : SilverSolutionComponentBase, IDisposable
{
    #region Injected Services
    [Inject] private ISilverJsHandler jsHandler { get; set; }
    [Inject] private IEditorAppState appState { get; set; }
    #endregion
    #region Params
    [CascadingParameter(Name = "GController")]
    public GController GController { get; set; }
    /// <summary>
    /// Not a Blazor parameter: OnParametersSetAsync overwrites it from GController.Model on every
    /// parameter set.
    /// </summary>
    public GModel GModel { get; set; }
    /// <summary>
    /// Property shown in the editor tab; null until one is picked in the list or matched from the
    /// path.
    /// </summary>
    public GProperty gProperty { get; set; }
    [Parameter] public EventCallback UpdateUi { set; get; }
    #endregion
    #region Members
    /// <summary>
    /// Index of the visible tab, 0 for Controller and 1 for Property, bound two-way to SfTab below.
    /// </summary>
    private int selectedTab = 0;
    /// <summary>
    /// Set only by OnPropertyTabSelect from the app-state event, and read when a path match picks
    /// the tab.
    /// </summary>
    private bool isPropertyTabSelected = false;
    private IChangeTracker tracker;
    private bool switchEnable = true;
    #endregion
    #region Render
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so Blazor's diff can match each frame across
        // renders; a new frame needs a number unused in this method.
        builder.OpenComponent<SfTab>(0);
        builder.AddAttribute(1, "SelectedItem", selectedTab);
        // Writes the user's choice back so the next render passes the same index instead of
        // resetting the tab.
        builder.AddAttribute(2, "SelectedItemChanged", EventCallback.Factory.Create<int>(this, value => selectedTab = value));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(tab =>
        {
            tab.OpenComponent<TabAnimationSettings>(4);
            tab.AddAttribute(5, "ChildContent", (RenderFragment)(animation =>
            {
                animation.OpenComponent<TabAnimationPrevious>(6);
                animation.AddAttribute(7, "Effect", Syncfusion.Blazor.AnimationEffect.None);
                animation.CloseComponent();
                animation.OpenComponent<TabAnimationNext>(8);
                animation.AddAttribute(9, "Effect", Syncfusion.Blazor.AnimationEffect.None);
                animation.CloseComponent();
            }));
            tab.CloseComponent();

            tab.OpenComponent<TabEvents>(10);
            tab.AddAttribute(11, "Selected", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.SelectEventArgs>(this, TabSelected));
            tab.AddAttribute(12, "Selecting", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.SelectingEventArgs>(this, DisableSwiping));
            tab.CloseComponent();

            tab.OpenComponent<TabItems>(13);
            tab.AddAttribute(14, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<TabItem>(15);
                items.AddAttribute(16, "TabIndex", 0);
                items.AddAttribute(17, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<TabHeader>(18);
                    header.AddAttribute(19, "Text", "Controller");
                    header.CloseComponent();
                }));
                items.AddAttribute(20, "ContentTemplate", (RenderFragment)(content =>
                {
                    content.OpenComponent<GControllerEditComponent>(21);
                    // Can be null on the first render, because GModel is assigned only after the
                    // awaited location call in OnParametersSetAsync.
                    content.AddAttribute(22, "GModel", GModel);
                    content.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<TabItem>(23);
                items.AddAttribute(24, "TabIndex", 1);
                items.AddAttribute(25, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<TabHeader>(26);
                    header.AddAttribute(27, "Text", "Property");
                    header.CloseComponent();
                }));
                items.AddAttribute(28, "ContentTemplate", (RenderFragment)(content =>
                {
                    content.OpenElement(29, "div");
                    content.AddAttribute(30, "class", "row container-fluid");
                    content.OpenElement(31, "div");
                    content.AddAttribute(32, "class", "col-3");
                    content.OpenComponent<GPropertyListComponent>(33);
                    content.AddAttribute(34, "GModel", GController.Model);
                    // A pick in the list replaces gProperty through SelectProperty, and the editor
                    // beside it then shows that property.
                    content.AddAttribute(35, "PropertySelected", EventCallback.Factory.Create<GProperty>(this, SelectProperty));
                    content.CloseComponent();
                    content.CloseElement();
                    content.OpenElement(36, "div");
                    content.AddAttribute(37, "class", "col-9");
                    content.OpenComponent<GPropertyEditComponent>(38);
                    content.AddAttribute(39, "GProperty", gProperty);
                    // Fired by the property editor after a change; see GPropertyChanged.
                    content.AddAttribute(40, "UpdateState", EventCallback.Factory.Create(this, GPropertyChanged));
                    content.CloseComponent();
                    content.CloseElement();
                    content.CloseElement();
                }));
                items.CloseComponent();
            }));
            tab.CloseComponent();
        }));
        builder.CloseComponent();
    }
    #endregion
    #region Event Handler
    protected override void OnInitialized()
    {
        // Subscribed here and removed in Dispose, so the handler is attached once for the
        // component's lifetime.
        appState.GPropertyTabSelected += OnPropertyTabSelect;
    }
    /// <summary>
    /// Runs on every parameter set. It re-reads the cascaded controller's model and looks for a
    /// property whose name is the property segment of the current address.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        BrowserLocation location = await jsHandler.GetLocation();
        // Segment 6 of the path is the property's name, as GPropertyListComponent reads it.
        string[] segments = location.Pathname.Split("/");
        GModel = GController.Model;
        foreach (GBaseEntity entity in GModel.GBaseEntities.BaseEntities)
        {
            if (entity.Properties is null) continue;
            foreach (GProperty prop in entity.Properties.Properties)
            {
                // Case-insensitive match on the property segment. A matching property replaces
                // gProperty unless gProperty already has that name (base entities can share a
                // name, such as the key), so the property picked in the list stays.
                if (segments.Length > 6 && segments[6].ToLower() == prop.Name.ToLower())
                {
                    if (gProperty?.Name != prop.Name) this.gProperty = prop;
                    // Raised for each match, so the app state is told the property tab is active
                    // whenever the path names a property.
                    appState.InvokeGPropertyTabSelected(true);
                    // Uses the flag as OnPropertyTabSelect last set it; when false, the Controller
                    // tab is shown even though a property matched.
                    if (isPropertyTabSelected)
                    {
                        selectedTab = 1;
                    }
                    else
                    {
                        selectedTab = 0;
                    }
                    await InvokeAsync(StateHasChanged);
                }
            }
        }
    }
    private async Task SelectProperty(GProperty gProp)
    {
        this.gProperty = gProp;
        await InvokeAsync(StateHasChanged);
    }
    /// <summary>
    /// Only path into isPropertyTabSelected; InvokeAsync moves the re-render onto the component's
    /// dispatcher, since the event can be raised from another component's code.
    /// </summary>
    private void OnPropertyTabSelect(bool selected)
    {
        isPropertyTabSelected = selected;
        InvokeAsync(StateHasChanged);
    }
    private async Task SwitchEnable(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> check)
    {
        switchEnable = check.Checked;
        foreach (GBaseEntity entity in GModel.GBaseEntities.BaseEntities)
        {
            if (entity.Properties is not null)
            {
                foreach (GProperty prop in entity.Properties.Properties)
                {
                    prop.Enable = check.Checked;
                }
            }
        }
        await InvokeAsync(StateHasChanged);
    }
    /// <summary>
    /// Re-renders this component first, then lets the parent refresh whatever depends on the edited
    /// property.
    /// </summary>
    private async Task GPropertyChanged()
    {
        await InvokeAsync(StateHasChanged);
        await UpdateUi.InvokeAsync();
    }
    /// <summary>
    /// Publishes whether the Property tab (index 1) is active; every other index reports false.
    /// </summary>
    private void TabSelected(Syncfusion.Blazor.Navigations.SelectEventArgs args)
    {
        if (args.SelectedIndex == 1)
        {
            appState.InvokeGPropertyTabSelected(true);
        }
        else
        {
            appState.InvokeGPropertyTabSelected(false);
        }
    }
    /// <summary>
    /// Runs before a tab change; cancelling swipe-driven changes leaves only clicks or code to
    /// switch tabs.
    /// </summary>
    public void DisableSwiping(Syncfusion.Blazor.Navigations.SelectingEventArgs args)
    {
        if (args.IsSwiped == true)
        {
            args.Cancel = true;
        }
    }
    /// <summary>
    /// Detaches the handler so appState no longer holds this instance or calls StateHasChanged on
    /// it after disposal.
    /// </summary>
    void IDisposable.Dispose()
    {
        appState.GPropertyTabSelected -= OnPropertyTabSelect;
    }
    #endregion
}
