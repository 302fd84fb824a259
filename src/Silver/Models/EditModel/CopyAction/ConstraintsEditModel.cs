using System.Collections.ObjectModel;

namespace Silver.Models.EditModel.CopyAction
{
    /// <summary>
    /// Conditions that must all hold.
    /// </summary>
    public class ConstraintsEditModel : BaseEditModel
    {
        private ObservableCollection<Constraint> constraint;

        public ConstraintsEditModel()
        {
            Constraint = new ObservableCollection<Constraint>();
        }

        public ObservableCollection<Constraint> Constraint { get => constraint; set => SetObservableCollection(ref constraint, value, TrackedItemsChanged); }
    }

    public class Constraint : BaseEditModel
    {
        private string propertyName;

        public string PropertyName { get => propertyName; set => SetValue(ref propertyName, value); }
    }
}
