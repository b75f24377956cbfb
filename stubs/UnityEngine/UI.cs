// Part of the engine stand-in: UnityEngine.UI (Graphic, Text, Image, Button, CanvasGroup). Nothing is
// drawn; the components keep what the scripts set so the example and tests can read it.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        // The alpha of the last CrossFadeAlpha call (the fade itself is not played).
        public float crossFadeTarget = 1;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { crossFadeTarget = alpha; }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            List<Action> listeners = new List<Action>();
            public void AddListener(Action call) { listeners.Add(call); }
            public void RemoveListener(Action call) { listeners.Remove(call); }
            public void RemoveAllListeners() { listeners.Clear(); }
            public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
            internal ButtonClickedEvent Copy() => new ButtonClickedEvent { listeners = new List<Action>(listeners) };
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        protected internal override void OnCloned() { onClick = onClick.Copy(); }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
