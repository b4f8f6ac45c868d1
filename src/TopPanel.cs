/*
 * Holds level texts and image, money text, set button and two mask images.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopPanel : MonoBehaviour
{
    public Text lvNum;
    public Text lvProduceText;
    public Image lvProduceImage;
    public Text moneyText;
    public Button setBtn;

    public Image mask;
    public Image blackMask;
}
