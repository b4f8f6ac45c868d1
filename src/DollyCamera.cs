/*
 * Moves a virtual camera along a path by means of the dolly cart on its GameObject. SetPath puts
 * the cart back at distance 0 and stores a callback. Update, called every frame by
 * CameraController, runs that callback once the cart's position reaches the path length.
 */
using System;
using Cinemachine;
using UnityEngine;

/// <summary>
/// 轨道相机：虚拟相机随轨道车沿路径移动，到达终点时回调一次
/// </summary>
public class DollyCamera : BaseCamera
{
    private CinemachineDollyCart cart;
    private Action endAction;

    public DollyCamera(CameraTag cameraTag, CameraType cameraType, CinemachineVirtualCamera virtualCamera, CinemachineDollyCart cart) : base(cameraTag, cameraType, virtualCamera)
    {
        this.cart = cart;
    }

    public void SetLookAt(Transform lookAt)
    {
        virtualCamera.LookAt = lookAt;
    }

    public void SetSpeed(float speed)
    {
        cart.m_Speed = speed;
    }

    public void SetPath(CinemachinePathBase path, Action endAction)
    {
        cart.m_Path = path;
        cart.m_Position = 0;
        this.endAction = endAction;
    }

    /// <summary>
    /// 轨道车到达路径终点时执行结束回调（只执行一次）
    /// </summary>
    public void Update()
    {
        if (endAction == null || cart.m_Path == null || cart.m_Position < cart.m_Path.PathLength)
            return;
        // The callback is cleared before it runs, so it fires only once and may itself call
        // SetPath to store a new one.
        Action action = endAction;
        endAction = null;
        action();
    }
}
