/*
 * Keeps an observable list of GLookup items and registers a change handler through
 * SetObservableCollection. Each added lookup is attached to this model's ChangeTracker, and the
 * model is marked changed on any change.
 */
using Newtonsoft.Json;
using Silver.Models.EditModel;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;

namespace Silver.Blazor.Editor.Models;

public class GLookups : BaseEditModel
{

    private ObservableCollection<GLookup> lookups = new ObservableCollection<GLookup>();
    public GLookups()
    {
        // The setter is used so that the handler is registered, replacing the field-initialized
        // collection.
        this.Lookups = new ObservableCollection<GLookup>();
    }

    public ObservableCollection<GLookup> Lookups
    {
        get { return lookups; }
        set
        {
            SetObservableCollection(ref lookups, value, Lookups_CollectionChanged);

        }
    }
    private void Lookups_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems != null)
        {
            // Each new item is cast to BaseEditModel so that AttachTracker can be called.
            foreach (BaseEditModel item in e.NewItems)
                item.AttachTracker(ChangeTracker, false);
        }
        MarkChanged();
    }
}
