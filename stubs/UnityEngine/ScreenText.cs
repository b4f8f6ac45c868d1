// Stand-in for the renderer: the screen as text.
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        // Every active object under a canvas, indented by hierarchy, with what it shows, and the main camera.
        public static string DescribeScreen()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in objects.Where(g => g.activeInHierarchy && g.GetComponent<Canvas>() != null && g.transform.parent?.GetComponentInParent<Canvas>() == null))
                Describe(go.transform, 0, sb);
            Camera cam = Camera.main;
            if (cam != null) sb.AppendLine("Camera " + F(cam.transform.position) + " rot " + F(cam.transform.eulerAngles));
            return sb.ToString();
        }

        static void Describe(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf) return;
            sb.Append(' ', depth * 2).Append(t.name);
            if (t is RectTransform r && r.anchoredPosition != Vector2.zero) sb.Append(" @" + F(r.anchoredPosition));
            if (t.localScale != Vector3.one) sb.Append(" scale " + t.localScale.x.ToString("0.##", CultureInfo.InvariantCulture));
            foreach (Component c in t.gameObject.components)
            {
                switch (c)
                {
                    case Text text: sb.Append(" \"" + text.text + "\""); break;
                    case Image image:
                        if (image.fillAmount < 1) sb.Append(" fill " + N(image.fillAmount));
                        if (image.color.a < 1) sb.Append(" alpha " + N(image.color.a));
                        if (image.sprite != null) sb.Append(" [" + image.sprite.name + "]");
                        break;
                    case Slider slider: sb.Append(" slider " + N(slider.value)); break;
                    case Button _: sb.Append(" (button)"); break;
                }
            }
            sb.AppendLine();
            foreach (Transform child in t.children) Describe(child, depth + 1, sb);
        }

        static string N(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);
        static string F(Vector3 v) => "(" + N(v.x) + ", " + N(v.y) + ", " + N(v.z) + ")";
        static string F(Vector2 v) => "(" + N(v.x) + ", " + N(v.y) + ")";
    }
}
