// Stand-in for the Unity engine: TextMesh Pro's UI text (text and colour only; nothing is drawn).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text { get; set; } = "";
        public float alpha { get { return color.a; } set { var c = color; c.a = value; color = c; } }
    }
}
