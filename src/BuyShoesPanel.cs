/*
 * Holds Inspector references for a buy panel: buy, left and right buttons, grid, numGrid and
 * huaKuai.
 */
using UnityEngine;
using UnityEngine.UI;
public class BuyShoesPanel : MonoBehaviour
{
    public Button buyBtn;
    public Transform grid;
    public Button leftBtn;
    public Button rightBtn;
    public HorizontalLayoutGroup numGrid;
    public Transform huaKuai;
}
