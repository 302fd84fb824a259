/*
 * View model for one selectable item. It carries display Text, a string Value, an optional group,
 * and any extra data.
 */
namespace Silver.Models.ViewModels
{
    /// <summary>
    /// An item of a combo box, drop-down or multi-select.
    /// </summary>
    public class SilverComboBoxModel
    {
        public SilverComboBoxModel()
        {
        }

        /// <summary>
        /// Value is the decimal text of intValue; for example, 42 gives "42". StringValue stays
        /// null.
        /// </summary>
        public SilverComboBoxModel(string text, int intValue, string groupBy = null)
        {
            Text = text;
            IntValue = intValue;
            Value = intValue.ToString();
            GroupBy = groupBy;
        }

        /// <summary>
        /// IntValue stays 0 here. ControllerService uses this overload and sets StringValue itself.
        /// </summary>
        public SilverComboBoxModel(string text, string value, string groupBy, Dictionary<string, object> additionalData = null)
        {
            Text = text;
            Value = value;
            GroupBy = groupBy;
            AdditionalData = additionalData;
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public string GroupBy { get; set; }
        public string StringValue { get; set; }
        public int IntValue { get; set; }
        public Dictionary<string, object> AdditionalData { get; set; }
    }
}
