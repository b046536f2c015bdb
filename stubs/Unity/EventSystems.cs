// Stand-in for Unity's event system: the event data the handlers receive, the drag and drop handler
// interfaces, and an EventTrigger on which the scene builder hangs the handler a tap runs.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerPress;
        public PointerEventData(GameObject target) { pointerPress = target; }

        public override string ToString()
        {
            return "Name: " + (pointerPress == null ? "" : pointerPress.name) + "\npointerPress: " + pointerPress + "\n";
        }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    /// <summary>
    /// A tap calls each entry's method on its target (a behaviour or a GameObject), passing the event
    /// data, or true, where the method takes an argument (as Unity's persistent calls do).
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public List<Object> targets = new List<Object>();
        public List<string> methods = new List<string>();

        public void Add(Object target, string method)
        {
            targets.Add(target);
            methods.Add(method);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i] == null) continue;
                MethodInfo m = targets[i].GetType().GetMethod(methods[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                ParameterInfo[] p = m.GetParameters();
                object[] args = p.Length == 0 ? null : new object[] { p[0].ParameterType == typeof(bool) ? (object)true : eventData };
                try { m.Invoke(targets[i], args); }
                catch (TargetInvocationException e) { Player.Fail(e.InnerException); }
            }
        }
    }
}
