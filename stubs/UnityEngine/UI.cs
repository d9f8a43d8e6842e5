// Stand-in for Unity's UI: the text and button state the scripts set; the host draws and clicks them.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
