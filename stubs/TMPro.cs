// Stand-in for TextMeshPro (TMPro), the text renderer: text given to a TMP_Text is parsed for its
// <link=...>...</link> tags into textInfo (characters, 4 vertices each, vertex colours white until
// recoloured, links). Layout is one line, character i spanning x from i to i+1. Nothing is drawn.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TMPro
{
    public enum TMP_VertexDataUpdateFlags { All = 255 }

    public struct TMP_CharacterInfo
    {
        public char character;
        public int vertexIndex;
        public int materialReferenceIndex;
    }

    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
    }

    public struct TMP_LinkInfo
    {
        internal string linkText;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        public string GetLinkText() { return linkText; }
    }

    public class TMP_TextInfo
    {
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { colors32 = new Color32[0] } };
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public int linkCount;
    }

    public class TMP_Text : Behaviour
    {
        string source = string.Empty;
        public TMP_TextInfo textInfo = new TMP_TextInfo();

        public string text
        {
            get { return source; }
            set { source = value ?? string.Empty; Parse(); }
        }

        void Parse()
        {
            StringBuilder shown = new StringBuilder();
            List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
            int open = -1;
            for (int i = 0; i < source.Length; i++)
            {
                // Only link tags are removed here; other rich-text tags such as <color> stay as
                // shown characters, unlike TextMeshPro, which strips the tags it knows.
                if (source[i] == '<' && string.CompareOrdinal(source, i, "<link=", 0, 6) == 0 && source.IndexOf('>', i) > 0)
                {
                    open = shown.Length;
                    i = source.IndexOf('>', i);
                }
                else if (open >= 0 && string.CompareOrdinal(source, i, "</link>", 0, 7) == 0)
                {
                    links.Add(new TMP_LinkInfo { linkText = shown.ToString(open, shown.Length - open), linkTextfirstCharacterIndex = open, linkTextLength = shown.Length - open });
                    open = -1;
                    i += 6;
                }
                else shown.Append(source[i]);
            }
            TMP_TextInfo info = new TMP_TextInfo();
            info.characterInfo = new TMP_CharacterInfo[shown.Length];
            for (int i = 0; i < shown.Length; i++)
                info.characterInfo[i] = new TMP_CharacterInfo { character = shown[i], vertexIndex = 4 * i };
            info.meshInfo[0].colors32 = new Color32[4 * shown.Length];
            for (int i = 0; i < info.meshInfo[0].colors32.Length; i++)
                info.meshInfo[0].colors32[i] = new Color32(255, 255, 255, 255);
            info.linkInfo = links.ToArray();
            info.linkCount = links.Count;
            textInfo = info;
        }

        /// <summary>
        /// Does nothing in this stub: colours written to colors32 are only read back, never drawn.
        /// </summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public static class TMP_TextUtilities
    {
        /// <summary>The link whose characters span position.x, or -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            // Compares position.x with character indices from the one-line layout and ignores
            // camera. TextMeshPro instead tests the position against the characters' screen
            // rectangles.
            for (int i = 0; i < text.textInfo.linkCount; i++)
            {
                TMP_LinkInfo link = text.textInfo.linkInfo[i];
                if (position.x >= link.linkTextfirstCharacterIndex && position.x < link.linkTextfirstCharacterIndex + link.linkTextLength)
                    return i;
            }
            return -1;
        }
    }

    public static class TMPro_ExtensionMethods
    {
        public static Color32 Tint(this Color32 c, float tint)
        {
            return new Color32((byte)(c.r * tint), (byte)(c.g * tint), (byte)(c.b * tint), c.a);
        }
    }
}
