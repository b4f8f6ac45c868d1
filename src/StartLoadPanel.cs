/*
 * Holds fill image and text, back button, fill parent, start text and xie references.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartLoadPanel : MonoBehaviour
{
    public Image fillImage;
    public Text fillTxt;
    public Button backBtn;
    public GameObject fillParent;

    public GameObject startGameTxt;
    public RectTransform xie;
}
