// Stand-in for Unity's UI (UnityEngine.UI: Slider, Text, Image, Button), written for the scripts in src/.
// Not Unity's code: the components keep their values and a slider calls its listeners; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        private float current;

        public SliderEvent onValueChanged = new SliderEvent();

        // A new value calls the On Value Changed listeners, as moving the slider does.
        public float value
        {
            get => current;
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public class SliderEvent : UnityEvent<float>
        {
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
