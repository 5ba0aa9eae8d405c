/*
 * Stand-in for TextMesh Pro: TextMeshProUGUI as plain state (setting a text prints it) and VertexGradient.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct VertexGradient
    {
        public Color topLeft, topRight, bottomLeft, bottomRight;
        public VertexGradient(Color color) { topLeft = topRight = bottomLeft = bottomRight = color; }
        public VertexGradient(Color color0, Color color1, Color color2, Color color3)
        {
            topLeft = color0; topRight = color1; bottomLeft = color2; bottomRight = color3;
        }
    }

    public class TMP_Text : MaskableGraphic
    {
        string value = "";
        public VertexGradient colorGradient;
        public string text
        {
            get { return value; }
            set
            {
                if ((value ?? "") == this.value) return;
                this.value = value ?? "";
                // Each change of text is also printed with the object's path, which TextMesh Pro
                // never does.
                Engine.Print("[text] " + TextPath() + ": " + this.value);
            }
        }
        string TextPath()
        {
            string p = name;
            for (Transform t = transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
            return p;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
