// Stand-in for Unity's UnityEngine.Events (headless): runtime listeners only, called in order.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Listeners live in a delegate field, which Instantiate does not copy (as Unity keeps runtime listeners off clones).
    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void RemoveAllListeners() => calls = null;
        public void Invoke() => calls?.Invoke();
    }
}
