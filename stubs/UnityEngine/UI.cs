// Stand-in for Unity's UI: a text and a slider hold their values. Not Unity's code.
namespace UnityEngine.UI {
    public class Text : Component {
        public string text;
    }

    public class Slider : Component {
        public float value;
    }
}
