/*
 * Component holding two scene transforms, shoesParent and doubleParent, assigned in the Inspector.
 */
using UnityEngine;

public class DealShoesMessage : MonoBehaviour
{
    public Transform shoesParent;
    public Transform doubleParent;
}
