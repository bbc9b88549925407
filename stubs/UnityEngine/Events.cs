// Stand-in for Unity's events (UnityEngine.Events: UnityAction, UnityEvent) and event system
// (UnityEngine.EventSystems: UIBehaviour, the base of the UI components). Unity itself is not on these machines.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A list of runtime listeners; Invoke calls them in the order they were added, one added twice runs twice.</summary>
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
