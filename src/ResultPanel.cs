/*
 * Holds the grid, two money texts, fanBei, a result button and three effect transforms.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultPanel : MonoBehaviour {
    public Transform grid;
    public Text rushouMoney;
    public Text lirunMoney;
    public Transform fanBei;
    public Button resultBtn;

    public Transform saleEffect;
    public Transform fanBeiEffect;
    public Transform caiDaiEffect;
}
