/*
 * Holds the inspector references that ColorShoesUI drives: the mode buttons and panels, swatch
 * grids, reset and next buttons, progress images, mode sprites and finish markers.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorShoesPanel : MonoBehaviour
{
    public Button nextBtn;
    public Image processFill;

    public Button scrawlBtn;
    public Button colorBtn;

    public Transform colorPanel;
    public Transform graffityPanel;

    public Button colorResetBtn;
    public Transform colorGrid;
    
    public Button graffityResetBtn;
    public Transform graffityGrid;

    public Sprite normalSprite;
    public Sprite selectSprite;

    public GameObject yanseFinish;
    public GameObject zhuangShiFinish;

    public Image typeProcess;
}
