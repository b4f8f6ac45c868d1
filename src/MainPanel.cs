/*
 * Holds the phone and buy-shoes button references, set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : MonoBehaviour {

    public Button myPhoneBtn;
    public Button buyShoesBtn;
}
