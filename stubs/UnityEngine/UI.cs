/*
 * Stand-in for Unity's UI components (UnityEngine.UI): the text they hold, nothing drawn.
 */
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class InputField : Component
    {
        public string text = "";
    }
}
