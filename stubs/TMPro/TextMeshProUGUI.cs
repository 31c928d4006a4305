// Stand-in for TextMesh Pro's UI text: it keeps its text and prints it when set.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        string shown;

        public string text
        {
            get => shown;
            set
            {
                shown = value;
                Engine.Print($"text {gameObject.Label}: {value}");
            }
        }
    }
}
