/*
 * Component holding a Color array assigned in the Inspector.
 */
using UnityEngine;

public class ShoesColorMessage : MonoBehaviour
{
    public Color[] colors;
}
