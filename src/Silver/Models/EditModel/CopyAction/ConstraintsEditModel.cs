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
        private string _operator = "EQ";
        private string value;
        private string targetPropertyName;

        public string PropertyName { get => propertyName; set => SetValue(ref propertyName, value); }
        /// <summary>
        /// EQ, NE, GT, GE, LT or LE.
        /// </summary>
        public string Operator { get => _operator; set => SetValue(ref _operator, value); }
        /// <summary>
        /// The value PropertyName is compared with.
        /// </summary>
        public string Value { get => value; set => SetValue(ref this.value, value); }
        /// <summary>
        /// With a double-sided compare: the property of the other entity compared with PropertyName.
        /// </summary>
        public string TargetPropertyName { get => targetPropertyName; set => SetValue(ref targetPropertyName, value); }
    }
}
