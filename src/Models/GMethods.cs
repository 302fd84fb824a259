/*
 * Keeps the observable list of GRepositoryMethod items for a repository. New methods are attached
 * to this model's ChangeTracker, and any collection change marks the model changed.
 */
using Silver.Models.EditModel;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;

namespace Silver.Blazor.Editor.Models;

public class GMethods : BaseEditModel
{

    private  System.Collections.ObjectModel.ObservableCollection<GRepositoryMethod> methods=new ObservableCollection<GRepositoryMethod>();
    public GMethods()
    {
        // Going through the setter registers Methods_CollectionChanged; the initializer's
        // collection is discarded.
        this.Methods = new ObservableCollection<GRepositoryMethod>();
    }

    public System.Collections.ObjectModel.ObservableCollection<GRepositoryMethod> Methods
    {
        get { return methods; }
        set
        {
            SetObservableCollection(ref methods, value, Methods_CollectionChanged);

        }
    }
    /// <summary>
    /// Attaches the tracker to each added item, then calls MarkChanged whatever the change was,
    /// including a removal.
    /// </summary>
    private void Methods_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems != null)
        {
            foreach (BaseEditModel item in e.NewItems)
                item.AttachTracker(ChangeTracker, false);
        }
        MarkChanged();
    }
}
