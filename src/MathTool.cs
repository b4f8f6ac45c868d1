/*
 * Returns the signed angle in degrees between two vectors, with the sign taken from the side of
 * upVector their cross product lies on.
 */
using UnityEngine;

public class MathTool : MonoBehaviour
{
    /// <summary>求两向量夹角
    /// <para>全局向量， oneVector起点为零</para>
    /// <para>全局向量， twoVector起点为零</para>
    /// <para>全局向量， upVector起点为零</para>
    /// </summary>
    public static float CalculateAngle(Vector3 oneVector, Vector3 twoVector,Vector3 upVector)
    {
        float angle = Vector3.Angle(oneVector, twoVector);
        Vector3 cross = Vector3.Cross(oneVector, twoVector);
        // With up = Vector3.up, forward to right gives cross (0,1,0), so the result is +90;
        // Mathf.Sign(0) is 1, so parallel vectors stay positive.
        angle *= Mathf.Sign(Vector3.Dot(cross, upVector));
        return angle;
    }
}
