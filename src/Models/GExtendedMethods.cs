/*
 * Keeps an observable list of GExtendedMethod items. The list is installed through
 * SetObservableCollection together with a change handler, so items added later are attached to
 * this model's ChangeTracker.
 */
using Newtonsoft.Json;
using Silver.Models.EditModel;
using System.Collections.ObjectModel;

namespace Silver.Blazor.Editor.Models;

    public class GExtendedMethods : BaseEditModel
    {

    private ObservableCollection<GExtendedMethod> extendedMethods = new ObservableCollection<GExtendedMethod>();
    public GExtendedMethods()
    {
        // Assigned through the setter rather than the field so that the handler is registered; the
        // collection from the field initializer is replaced here.
        this.ExtendedMethods = new ObservableCollection<GExtendedMethod>();
    }

    public ObservableCollection<GExtendedMethod> ExtendedMethods
    {
        get { return extendedMethods; }
        set
        {
            SetObservableCollection(ref extendedMethods, value, ExtendedMethods_CollectionChanged);

        }
    }

    private void ExtendedMethods_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems != null)
        {
            foreach (BaseEditModel item in e.NewItems)
                item.AttachTracker(ChangeTracker, false);
        }
        // Runs for every collection change, including removals and resets, not just additions.
        MarkChanged();
    }
}
