// Stand-in for TextMesh Pro's text components (library not available outside Unity; text is kept, nothing is drawn).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected bool m_isRichText = true;

        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
        public bool richText { get { return m_isRichText; } set { m_isRichText = value; } }

        public float alpha
        {
            get { return color.a; }
            set { var c = color; c.a = value; color = c; }
        }

        public void SetText(string sourceText) => text = sourceText;
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
