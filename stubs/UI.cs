// Stand-in for the Unity engine's UI (namespace UnityEngine.UI): Button, Image and Text, plain. The host
// clicks a button by invoking its onClick.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            List<Action> listeners = new List<Action>();

            public void AddListener(Action call) { listeners.Add(call); }

            public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class RectTransform
    {
        public Vector2 sizeDelta;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public RectTransform rectTransform = new RectTransform();
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
