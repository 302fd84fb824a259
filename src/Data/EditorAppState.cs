/*
 * Defines the event hub the editor's components share. A component calls an Invoke or
 * pending-solution method, and every subscriber of the matching event runs synchronously on the
 * caller's thread. EditorAppState also owns the list of solutions waiting to be saved and
 * announces every change to it.
 */
using Silver.Application;

namespace Silver.Blazor.Editor.Data
{
    /// <summary>
    /// What the components of one user tell each other: notifications, list and accordion
    /// changes, and the solutions waiting to be saved.
    /// </summary>
    public interface IEditorAppState
    {
        event Action<string> SuccessNotification;
        event Action<string> ErrorNotification;
        event Action SBCListUpdated;
        event Action SBCMethodUpdated;
        event Action<bool> GModelAccordionSelected;
        event Action<bool> GPropertyTabSelected;
        event Action PendingSolutionsChanged;
        IReadOnlyList<SilverSolution> PendingSolutions { get; }
        void InvokeSuccessNotification(string message);
        void InvokeErrorNotification(string message);
        void InvokeSBCListUpdated();
        void InvokeGModelAccordionSelected(bool selected);
        void InvokeGPropertyTabSelected(bool selected);
        void AddPendingSolution(SilverSolution solution);
        void RemovePendingSolution(SilverSolution solution);
    }

    public class EditorAppState : IEditorAppState
    {
        /// <summary>
        /// Only this class changes the list. PendingSolutions hands out the same list as a
        /// read-only view, so callers see later additions without asking again.
        /// </summary>
        private readonly List<SilverSolution> pendingSolutions = new List<SilverSolution>();

        public event Action<string> SuccessNotification;
        public event Action<string> ErrorNotification;
        public event Action SBCListUpdated;
        public event Action SBCMethodUpdated;
        public event Action<bool> GModelAccordionSelected;
        public event Action<bool> GPropertyTabSelected;
        public event Action PendingSolutionsChanged;

        public IReadOnlyList<SilverSolution> PendingSolutions => pendingSolutions;

        /// <summary>
        /// The ?. makes each Invoke a no-op when nothing is subscribed. An exception from a
        /// subscriber propagates to the caller and skips the later subscribers.
        /// </summary>
        public void InvokeSuccessNotification(string message) => SuccessNotification?.Invoke(message);
        public void InvokeErrorNotification(string message) => ErrorNotification?.Invoke(message);
        public void InvokeSBCListUpdated() => SBCListUpdated?.Invoke();
        public void InvokeGModelAccordionSelected(bool selected) => GModelAccordionSelected?.Invoke(selected);
        public void InvokeGPropertyTabSelected(bool selected) => GPropertyTabSelected?.Invoke(selected);

        public void AddPendingSolution(SilverSolution solution)
        {
            // Contains uses SilverSolution's equality, which as declared is reference equality, so
            // one instance is never listed twice. PendingSolutionsChanged still fires when the
            // solution was already listed.
            if (!pendingSolutions.Contains(solution))
                pendingSolutions.Add(solution);
            PendingSolutionsChanged?.Invoke();
        }

        public void RemovePendingSolution(SilverSolution solution)
        {
            // Removing a solution that is not listed changes nothing but still raises
            // PendingSolutionsChanged.
            pendingSolutions.Remove(solution);
            PendingSolutionsChanged?.Invoke();
        }
    }
}
