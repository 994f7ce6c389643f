// Unity stand-in (working replacement): UnityEvent (with the calls a prefab sets up, as the
// inspector does) and UnityAction, and the UI controls a scene uses, Button and Toggle, clicked by
// a tap on their 2D collider (the UI's raycast stand-in).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call set up in the scene: the method of that name on the target object's scripts.</summary>
    [Serializable]
    public class PersistentCall
    {
        public GameObject m_Target;
        public string m_MethodName;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls)
                if (call.m_Target) call.m_Target.SendMessage(call.m_MethodName);
            foreach (UnityAction a in _listeners.ToArray()) a();
        }
    }

    public abstract class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in _listeners.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of the UI controls: a tap that starts and ends on the control clicks it.</summary>
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        protected virtual void OnEnable()
        {
            UIInput.Ensure();
        }

        internal virtual void Click()
        {
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override void Click()
        {
            onClick.Invoke();
        }
    }

    /// <summary>The UI's input module: clicks the control under a tap.</summary>
    [DefaultExecutionOrder(-900)]
    public class UIInput : MonoBehaviour
    {
        private static UIInput _instance;
        private bool _wasDown;
        private GameObject _pressed;

        internal static void Ensure()
        {
            if (!_instance) _instance = new GameObject("~EventSystem").AddComponent<UIInput>();
        }

        private void Update()
        {
            bool down = TouchScreen.isDown;
            if (down && !_wasDown) _pressed = Physics2D.PickAt(TouchScreen.position);
            else if (!down && _wasDown && _pressed && Physics2D.PickAt(TouchScreen.position) == _pressed)
            {
                foreach (Selectable s in _pressed.GetComponents<Selectable>().Where(s => s.enabled && s.interactable)) s.Click();
            }
            _wasDown = down;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : Events.UnityEvent<bool>
        {
        }

        private bool _isOn = true;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        internal override void Click()
        {
            isOn = !isOn;
        }
    }
}
