/*
 * Exposes the slider that LoadingUI resets and updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour
{
    public Slider loadProcess;
}
