// Stand-in for Unity's UnityEngine.UI.Toggle: an on/off UI control; setting isOn to a new value raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        // the check mark shown when on
        public Graphic graphic;

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
