// Stand-in for TextMeshPro (Unity package, namespace TMPro): TMP_Text and TextMeshProUGUI with
// text, colour, alpha, maxVisibleCharacters and textInfo.characterCount (the text's characters,
// rich-text tags left out). Nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>What the last mesh update found in the text.</summary>
    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_Text textComponent;
    }

    /// <summary>Base of the TextMeshPro texts.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        private static readonly Regex Tag = new Regex("<[^<>]+>");

        [SerializeField] private string m_text = "";
        [SerializeField] private bool m_isRichText = true;
        [SerializeField] private int m_maxVisibleCharacters = 99999;
        private TMP_TextInfo _textInfo;

        /// <summary>The text; setting it updates textInfo as the next mesh update would.</summary>
        public virtual string text
        {
            get => m_text;
            set
            {
                m_text = value ?? "";
                ForceMeshUpdate();
            }
        }

        /// <summary>How many characters are shown (from the start).</summary>
        public int maxVisibleCharacters
        {
            get => m_maxVisibleCharacters;
            set => m_maxVisibleCharacters = value;
        }

        public TMP_TextInfo textInfo
        {
            get
            {
                if (_textInfo == null)
                {
                    ForceMeshUpdate();
                }
                return _textInfo;
            }
        }

        /// <summary>Counts the text's characters into textInfo.</summary>
        public void ForceMeshUpdate()
        {
            _textInfo ??= new TMP_TextInfo { textComponent = this };
            _textInfo.characterCount = GetParsedText().Length;
        }

        /// <summary>The text without its rich-text tags.</summary>
        public string GetParsedText() => m_isRichText ? Tag.Replace(m_text ?? "", "") : m_text ?? "";
    }

    /// <summary>A TextMeshPro text on a canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
