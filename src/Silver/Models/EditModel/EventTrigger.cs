/*
 * Edit model for an event trigger. It names a subscriber and the event that subscriber raises, and
 * an action to perform on a target. The value for that action is a dynamic string or a method
 * call, and ValueType picks which one applies. It also holds a collection of conditions. Every
 * scalar property writes through BaseEditModel's SetValue. Condition goes through
 * SetObservableCollection with TrackedItemsChanged instead.
 */
using System.Collections.ObjectModel;
using Silver.Models.Actions;
using Silver.Models.EditModel.CopyAction;

namespace Silver.Models.EditModel
{
    /// <summary>
    /// If the subscriber raises the event (and one of the conditions holds), then the action is
    /// run on the target property.
    /// </summary>
    public class EventTrigger : BaseEditModel
    {
        /// <summary>
        /// Each enum has a single member with value 0. A new trigger therefore starts as
        /// SubscribersType.Property, TriggerEventTypes.Changed and EventTriggerActionType.SetValue.
        /// </summary>
        public enum SubscribersType { Property }
        public enum TriggerEventTypes { Changed }
        public enum EventTriggerActionType { SetValue }

        private SubscribersType subscriberType;
        private string subscriberName;
        private TriggerEventTypes triggerEventType;
        private EventTriggerActionType actionType;
        private string targetName;
        private string dynamicValue;
        /// <summary>
        /// Only meaningful when ValueType is "method". DynamicValue is the "dynamic" alternative.
        /// </summary>
        private MethodCallerAction methodValue;
        private string valueType;
        private ObservableCollection<ConstraintsEditModel> condition;

        public SubscribersType SubscriberType { get => subscriberType; set => SetValue(ref subscriberType, value); }
        public string SubscriberName { get => subscriberName; set => SetValue(ref subscriberName, value); }
        public TriggerEventTypes TriggerEventType { get => triggerEventType; set => SetValue(ref triggerEventType, value); }
        public EventTriggerActionType ActionType { get => actionType; set => SetValue(ref actionType, value); }
        public string TargetName { get => targetName; set => SetValue(ref targetName, value); }
        public string DynamicValue { get => dynamicValue; set => SetValue(ref dynamicValue, value); }
        public MethodCallerAction MethodValue { get => methodValue; set => SetValue(ref methodValue, value); }
        /// <summary>
        /// "dynamic" or "method": which of DynamicValue and MethodValue applies.
        /// </summary>
        public string ValueType { get => valueType; set => SetValue(ref valueType, value); }
        /// <summary>
        /// Condition is null until it is assigned, because no initializer creates it.
        /// </summary>
        public ObservableCollection<ConstraintsEditModel> Condition { get => condition; set => SetObservableCollection(ref condition, value, TrackedItemsChanged); }
    }
}
