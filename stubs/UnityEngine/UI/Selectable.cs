// Stand-in for UnityEngine.UI: selectables (Button, Toggle, Slider) and the host's Click/Set.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // What a tap needs: an active object, an enabled component and interactable.
        internal bool Reachable() { return gameObject.activeInHierarchy && enabled && interactable; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // For the host and the tests: a tap on the button. False (and nothing invoked) when it can't be reached.
        public bool Click()
        {
            if (!Reachable()) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;

        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }

        // For the host and the tests: a tap setting the toggle to value, with Click's reachability rule.
        public bool Set(bool value)
        {
            if (!Reachable()) return false;
            isOn = value;
            return true;
        }
    }

    public class Slider : Selectable
    {
        float v;
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public float value { get { return v; } set { v = Mathf.Clamp(value, minValue, maxValue); } }
    }
}
