/*
 * Holds six button references, set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPanel : MonoBehaviour {
    public Button sdkBtn;
    public Button systemBtn;
    public Button shoujiBtn;
    public Button yinsiBtn;
    public Button fuwuBtn;
    public Button xieyiBtn;
}
