using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fill image and next button for the washing step.
/// </summary>
public class WashPanel : MonoBehaviour
{
    public Image fillProcessImage;
    public Button nextBtn;
}
