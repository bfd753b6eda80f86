// Stand-in for DoozyUI: the UIElement component (a named, categorised panel) and the static
// UIManager.ShowUiElement/HideUiElement that Fenlevel's scripts call. Showing or hiding activates or
// deactivates the matching elements' objects and prints "shown NAME" / "hidden NAME".
// Written from the callers for Fenlevel, not the maker's code.
using System;
using UnityEngine;

namespace DoozyUI
{
    /// <summary>A panel that UIManager shows or hides by name and category (set by the scene).</summary>
    public class UIElement : MonoBehaviour
    {
        public string elementName;
        public string elementCategory;

        /// <summary>Shows this element, as a DoozyUI button of the scene does.</summary>
        public void Show() { UIManager.ShowUiElement(elementName, elementCategory); }
        /// <summary>Hides this element, as a DoozyUI button of the scene does.</summary>
        public void Hide() { UIManager.HideUiElement(elementName, elementCategory); }
    }

    /// <summary>A MonoBehaviour in the real package; Fenlevel only calls its statics.</summary>
    public static class UIManager
    {
        public static void ShowUiElement(string elementName, string elementCategory, bool instantAction = false)
        {
            Set(elementName, elementCategory, true);
        }

        public static void HideUiElement(string elementName, string elementCategory, bool instantAction = false)
        {
            Set(elementName, elementCategory, false);
        }

        /// <summary>Every loaded element of that name and category, active or not.</summary>
        static void Set(string elementName, string elementCategory, bool show)
        {
            foreach (var element in Resources.FindObjectsOfTypeAll<UIElement>())
                if (element && element.elementName == elementName && element.elementCategory == elementCategory)
                    element.gameObject.SetActive(show);
            Console.WriteLine((show ? "shown " : "hidden ") + elementName);
        }
    }
}
