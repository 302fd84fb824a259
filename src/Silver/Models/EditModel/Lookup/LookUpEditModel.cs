/*
 * Edit models that describe a lookup as a nested chain: Domain, then OleDB, then QueryExtensions,
 * then Where, then the Append conditions. Field initializers create every link down to Where, so a
 * new lookup can be navigated without null checks. The Append collection is the exception and
 * stays null until it is set. ControllerService reads Domain.OleDB's identifier, table, text field
 * and value field to fill a combo box from the table's rows.
 */
using System.Collections.ObjectModel;

namespace Silver.Models.EditModel.Lookup
{
    /// <summary>
    /// A lookup: the rows of a table offered as values, filtered by the where appends.
    /// </summary>
    public class LookUpEditModel : BaseEditModel
    {
        private string name;
        /// <summary>
        /// Created eagerly, so Domain.OleDB on a new lookup is never null unless it is replaced.
        /// </summary>
        private LookupDomain domain = new LookupDomain();

        public string Name { get => name; set => SetValue(ref name, value); }
        public LookupDomain Domain { get => domain; set => SetValue(ref domain, value); }
    }

    public class LookupDomain : BaseEditModel
    {
        private LookupOleDB oleDB = new LookupOleDB();

        public LookupOleDB OleDB { get => oleDB; set => SetValue(ref oleDB, value); }
    }

    public class LookupOleDB : BaseEditModel
    {
        /// <summary>
        /// Matched against the Identifier of an OleDB domain in the solution configuration.
        /// ControllerService throws if no domain matches.
        /// </summary>
        private string oleDBIdentifier;
        private string dataTableName;
        private string textField;
        private string valueField;
        private LookupQueryExtensions queryExtensions = new LookupQueryExtensions();

        public string OleDBIdentifier { get => oleDBIdentifier; set => SetValue(ref oleDBIdentifier, value); }
        public string DataTableName { get => dataTableName; set => SetValue(ref dataTableName, value); }
        public string TextField { get => textField; set => SetValue(ref textField, value); }
        /// <summary>
        /// ControllerService selects this column first and uses it as the item's Value and
        /// StringValue. TextField is selected second and also sorts the rows.
        /// </summary>
        public string ValueField { get => valueField; set => SetValue(ref valueField, value); }
        public LookupQueryExtensions QueryExtensions { get => queryExtensions; set => SetValue(ref queryExtensions, value); }
    }

    public class LookupQueryExtensions : BaseEditModel
    {
        private LookupWhere where = new LookupWhere();

        public LookupWhere Where { get => where; set => SetValue(ref where, value); }
    }

    public class LookupWhere : BaseEditModel
    {
        /// <summary>
        /// Null on a new LookupWhere, unlike the nested objects above it.
        /// </summary>
        private ObservableCollection<LookupAppend> append;

        public ObservableCollection<LookupAppend> Append { get => append; set => SetObservableCollection(ref append, value, TrackedItemsChanged); }
    }

    /// <summary>
    /// One condition of the lookup's where: FieldName compared with FieldValue.
    /// </summary>
    public class LookupAppend : BaseEditModel
    {
        private string fieldName;
        private string fieldValue;
        /// <summary>
        /// The underscore is needed because operator is a C# keyword.
        /// </summary>
        private string _operator;
        private string dataType;

        public string FieldName { get => fieldName; set => SetValue(ref fieldName, value); }
        public string FieldValue { get => fieldValue; set => SetValue(ref fieldValue, value); }
        public string Operator { get => _operator; set => SetValue(ref _operator, value); }
        public string DataType { get => dataType; set => SetValue(ref dataType, value); }
    }
}
