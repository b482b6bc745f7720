using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.EventSystems;
using Occult.UI;

/// <summary>
/// Turns clicked link words in a TextMeshPro question red and records them through QuestionsData.
/// Clicking an already-marked word returns it to white and drops it.
/// </summary>
public class TMP_TextSelector_C : Singleton<TMP_TextSelector_C>, IPointerClickHandler, IPointerUpHandler
{

    /// <summary>
    /// m_Camera is never assigned here. FindIntersectingLink treats a null camera as a Screen Space
    /// - Overlay canvas.
    /// </summary>
    private Camera m_Camera;
    
    public TextMeshProUGUI m_TextMeshPro;
    private QuestionsData questionsData;
    public TMP_Text m_TextComponent;
    public TMP_TextInfo textInfo;
    public GameObject itemPopUp;
    public TMP_Text TMP_itemText;

    public string item;
    public MultiSelectDropdown multiDropdown;
    public MainHandler mhandler;

    private QuestionsData qData;

    void Awake()
    {


        m_TextMeshPro = gameObject.GetComponent<TextMeshProUGUI>();

        m_TextComponent = gameObject.GetComponent<TMP_Text>();

        if (qData == null)
        {
            qData = new QuestionsData();
        }
    }
    void Update()
    {
        textInfo = m_TextComponent.textInfo;
        // Every frame, repaints in red each link whose text is a saved item of the current
        // question. Entries in individualItemsQD take the form "questionKey:itemText".
        string recalled = qData.GetQuestion(mhandler.mainCat.ToString(), mhandler.qNum.ToString());

        if (recalled != "Key not found.")
        {
            // recalled must contain ':'. The part before it is matched against the prefix of each
            // saved item.
            string questionKey = recalled.Substring(0, recalled.IndexOf(":"));
            foreach (string item in QuestionsData.individualItemsQD)
            {
                if (questionKey == item.Substring(0, item.IndexOf(":")))
                {
                    string markedItem = item.Substring(item.IndexOf(":") + 1);
                    if (recalled.Contains(markedItem))
                    {
                        for (int i = 0; i < textInfo.linkCount; i++)
                        {
                            TMP_LinkInfo linkInfo = textInfo.linkInfo[i];

                            if (linkInfo.GetLinkText() == markedItem)
                            {
                                for (int j = 0; j < linkInfo.linkTextLength; j++)
                                {
                                    int charIndex = linkInfo.linkTextfirstCharacterIndex + j;

                                    // Get the index of the material / sub text object used by this character.
                                    int meshIndex = m_TextMeshPro.textInfo.characterInfo[charIndex].materialReferenceIndex;

                                    // Get the index of the first vertex of this character.
                                    int vertexIndex = m_TextMeshPro.textInfo.characterInfo[charIndex].vertexIndex;

                                    var character = m_TextMeshPro.textInfo.characterInfo[charIndex].character.ToString();

                                    // Get a reference to the vertex color
                                    Color32[] vertexColors = m_TextMeshPro.textInfo.meshInfo[meshIndex].colors32;

                                    // Make a copy of the vertex color.
                                    Color32 c = vertexColors[vertexIndex + 0].Tint(1f);
                                    c.r = 255;
                                    c.b = 0;
                                    c.g = 0;
                                    // Underscores are made fully transparent, so only the letters
                                    // show the colour.
                                    if (character == "_")
                                    {
                                        c.a = 0;
                                    }

                                    // Set the new color by tinting the underlying vertex color.
                                    vertexColors[vertexIndex + 0] = c;
                                    // Each glyph is a quad, so all four vertices get the colour.
                                    vertexColors[vertexIndex + 1] = c;
                                    vertexColors[vertexIndex + 2] = c;
                                    vertexColors[vertexIndex + 3] = c;


                                    // Tell TextMeshPro that the vertex colors have changed.
                                    m_TextMeshPro.UpdateVertexData(TMP_VertexDataUpdateFlags.All);
                                }
                            }
                        }
                    }


                }
            }
        }



    }

    public List<int> individualItems = new List<int>();
    /// <summary>
    /// Toggles a link. A link already in individualItems is whitened and removed. Any other link is
    /// flipped between red and white according to its current colour.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_TextMeshPro, Input.mousePosition, m_Camera);
        foreach (int item in individualItems)
        {
            if (linkIndex == item)
            {
                TMP_LinkInfo linkInfo = m_TextMeshPro.textInfo.linkInfo[item];

                for (int j = 0; j < linkInfo.linkTextLength; j++)
                {
                    int charIndex = linkInfo.linkTextfirstCharacterIndex + j;

                    // Get the index of the material / sub text object used by this character.
                    int meshIndex = m_TextMeshPro.textInfo.characterInfo[charIndex].materialReferenceIndex;

                    // Get the index of the first vertex of this character.
                    int vertexIndex = m_TextMeshPro.textInfo.characterInfo[charIndex].vertexIndex;

                    var character = m_TextMeshPro.textInfo.characterInfo[charIndex].character.ToString();

                    // Get a reference to the vertex color
                    Color32[] vertexColors = m_TextMeshPro.textInfo.meshInfo[meshIndex].colors32;

                    // Make a copy of the vertex color.
                    Color32 c = vertexColors[vertexIndex + 0].Tint(1f);
                    c.r = 255;
                    c.b = 255;
                    c.g = 255;
                    if (character == "_")
                    {
                        c.a = 0;
                    }

                    // Set the new color by tinting the underlying vertex color.
                    vertexColors[vertexIndex + 0] = c;
                    vertexColors[vertexIndex + 1] = c;
                    vertexColors[vertexIndex + 2] = c;
                    vertexColors[vertexIndex + 3] = c;


                }
                // Tell TextMeshPro that the vertex colors have changed.
                m_TextMeshPro.UpdateVertexData(TMP_VertexDataUpdateFlags.All);
                // The list changes inside foreach, so the break below is required. Without it, the
                // next iteration would throw InvalidOperationException.
                individualItems.Remove(item);
                qData.removeIndividualItem(mhandler.mainCat.ToString(), mhandler.qNum.ToString(), linkInfo.GetLinkText());
                Debug.Log(linkInfo.GetLinkText());
                // -1 makes the new-link branch below skip this click.
                linkIndex = -1;
                break;

            }
        }


        // Otherwise, If we found a new link
        if (linkIndex != -1)
        {
            bool redFlag = false;
            // The link is added before the colour test, so a later click on it always takes the
            // removal path above.
            individualItems.Add(linkIndex);

            TMP_LinkInfo linkInfo = m_TextMeshPro.textInfo.linkInfo[linkIndex];

            for (int j = 0; j < linkInfo.linkTextLength; j++)
            {
                int charIndex = linkInfo.linkTextfirstCharacterIndex + j;

                // Get the index of the material / sub text object used by this character.
                int meshIndex = m_TextMeshPro.textInfo.characterInfo[charIndex].materialReferenceIndex;

                // Get the index of the first vertex of this character.
                int vertexIndex = m_TextMeshPro.textInfo.characterInfo[charIndex].vertexIndex;

                var character = m_TextMeshPro.textInfo.characterInfo[charIndex].character.ToString();

                if (vertexIndex >= 0)
                {
                    // Get a reference to the vertex color
                    Color32[] vertexColors = m_TextMeshPro.textInfo.meshInfo[meshIndex].colors32;

                    // Make a copy of the vertex color.
                    Color32 c = vertexColors[vertexIndex + 0].Tint(1f);

                    // Only exact pure red (255,0,0) counts as already marked. redFlag ends up
                    // reflecting the last recoloured character.
                    if (c.r == 255 && c.b == 0 && c.g == 0)
                    {
                        c.r = 255;
                        c.b = 255;
                        c.g = 255;
                        redFlag = false;
                    }
                    else
                    {
                        c.r = 255;
                        c.b = 0;
                        c.g = 0;
                        redFlag = true;
                    }

                    if (character == "_")
                    {
                        c.a = 0;
                    }




                    // Set the new color by tinting the underlying vertex color.
                    vertexColors[vertexIndex + 0] = c;
                    vertexColors[vertexIndex + 1] = c;
                    vertexColors[vertexIndex + 2] = c;
                    vertexColors[vertexIndex + 3] = c;
                }
            }
            // Tell TextMeshPro that the vertex colors have changed.
            m_TextMeshPro.UpdateVertexData(TMP_VertexDataUpdateFlags.All);
            if (redFlag)
            {
                qData.saveIndividualItem(mhandler.mainCat.ToString(), mhandler.qNum.ToString(), linkInfo.GetLinkText());
                itemPopUp.SetActive(true);
                // The trailing colon prefixes the answers chosen in the popup, so "Mirror" becomes
                // "Mirror:".
                item = linkInfo.GetLinkText() + ":";
                // The multi-select is cleared so that no earlier choice carries over into this
                // popup.
                multiDropdown.value = new List<int>();
                TMP_itemText.text = "What's wrong with the " + linkInfo.GetLinkText() + "? \n \nSelect 1 or more items from the list below";
            }
            else
            {
                qData.removeIndividualItem(mhandler.mainCat.ToString(), mhandler.qNum.ToString(), linkInfo.GetLinkText());
            }



        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }
}
