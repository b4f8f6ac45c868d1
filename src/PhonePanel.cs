/*
 * Holds a single grid Transform reference, set in the inspector.
 */
using UnityEngine;

public class PhonePanel : MonoBehaviour {
    public Transform grid;
}
