// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the
// controls hold their state with Unity's rules (a ToggleGroup keeps at most one toggle on, a
// Dropdown fires onValueChanged when its value changes); nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in listeners.ToList()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor;
    }

    public class Button : Behaviour
    {
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white };
    }

    public class Text : Behaviour { public string text = string.Empty; }

    public class InputField : Behaviour { public string text = string.Empty; }

    public class ToggleGroup : Behaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn).ToList(); }
    }

    public class Toggle : Behaviour
    {
        bool on;
        ToggleGroup toggleGroup;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            // Unity accepts a null group and drops the toggle from its old group; this stub throws
            // on null and keeps the toggle in the old group's list.
            set { toggleGroup = value; value.toggles.Add(this); }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                on = value;
                if (on && toggleGroup != null)
                    foreach (Toggle t in toggleGroup.toggles)
                        if (t != this) t.on = false;
            }
        }
    }

    public class Dropdown : Behaviour
    {
        public class OptionData { public string text; }
        public class DropdownEvent : UnityEvent<int> { }

        int current;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get { return current; }
            set
            {
                // Unity ignores this set while options is empty and clamps the value to the option
                // range; this stub stores any number.
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions() { options.Clear(); current = 0; }
        public void AddOptions(List<string> texts) { options.AddRange(texts.Select(t => new OptionData { text = t })); }
    }
}
