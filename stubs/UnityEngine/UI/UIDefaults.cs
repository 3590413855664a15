// Plain stand-in for the Unity engine written for this project: the children a UI control gets when a scene is made with the editor's defaults.
namespace UnityEngine.UI
{
    internal static class UIDefaults
    {
        // Button: an Image and a child "Text"; Toggle: "Background/Checkmark" and "Label";
        // InputField: "Placeholder" and "Text"; Dropdown: "Label"; ScrollRect: "Viewport/Content".
        internal static void Build(Component c)
        {
            var button = c as Button;
            if (button != null)
            {
                button.targetGraphic = Add<Image>(c.gameObject);
                Child<Text>("Text", c.transform);
                return;
            }
            var toggle = c as Toggle;
            if (toggle != null)
            {
                var background = Child<Image>("Background", c.transform);
                toggle.targetGraphic = background;
                toggle.graphic = Child<Image>("Checkmark", background.transform);
                toggle.graphic.enabled = toggle.isOn;
                Child<Text>("Label", c.transform);
                return;
            }
            var input = c as InputField;
            if (input != null)
            {
                input.targetGraphic = Add<Image>(c.gameObject);
                input.placeholder = Child<Text>("Placeholder", c.transform);
                input.textComponent = Child<Text>("Text", c.transform);
                return;
            }
            var dropdown = c as Dropdown;
            if (dropdown != null)
            {
                dropdown.targetGraphic = Add<Image>(c.gameObject);
                dropdown.captionText = Child<Text>("Label", c.transform);
                return;
            }
            var scroll = c as ScrollRect;
            if (scroll != null)
            {
                scroll.viewport = (RectTransform)EngineLoop.Child("Viewport", c.transform);
                scroll.content = (RectTransform)EngineLoop.Child("Content", scroll.viewport);
            }
        }

        static T Add<T>(GameObject go) where T : Component
        {
            return go.GetComponent<T>() ?? (T)Registry.AddComponent(go, typeof(T), false);
        }

        static T Child<T>(string name, Transform parent) where T : Component
        {
            return (T)Registry.AddComponent(EngineLoop.Child(name, parent).gameObject, typeof(T), false);
        }
    }
}
