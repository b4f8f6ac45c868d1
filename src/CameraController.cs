/*
 * Creates Cinemachine virtual cameras as children of this singleton and keeps one wrapper per
 * CameraTag. AddFollowCamera gives the new camera a third-person-follow body, and AddDollyCamera
 * puts a dolly cart on the same object; both start at priority 10. SetCameraActive raises one tag
 * above the rest, and Update drives each dolly camera's end-of-path check every frame.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

/// <summary>
/// 管理虚拟相机：人称跟随相机与轨道相机，按标签查找与激活
/// </summary>
public class CameraController : MonoSingleton<CameraController>
{
    private Dictionary<CameraTag, BaseCamera> cameraDic = new Dictionary<CameraTag, BaseCamera>();

    public PersonFollowCamera AddFollowCamera(CameraTag cameraTag, Transform target, float topClamp, float bottomClamp)
    {
        CinemachineVirtualCamera virtualCamera = CreateVirtualCamera(cameraTag);
        virtualCamera.AddCinemachineComponent<Cinemachine3rdPersonFollow>();
        PersonFollowCamera camera = new PersonFollowCamera(cameraTag, CameraType.follow, virtualCamera, target, topClamp, bottomClamp);
        // Adding a tag again replaces the stored wrapper; the earlier GameObject is not destroyed
        // here.
        cameraDic[cameraTag] = camera;
        return camera;
    }

    public DollyCamera AddDollyCamera(CameraTag cameraTag)
    {
        CinemachineVirtualCamera virtualCamera = CreateVirtualCamera(cameraTag);
        CinemachineDollyCart cart = virtualCamera.gameObject.AddComponent<CinemachineDollyCart>();
        DollyCamera camera = new DollyCamera(cameraTag, CameraType.dolly, virtualCamera, cart);
        cameraDic[cameraTag] = camera;
        return camera;
    }

    private CinemachineVirtualCamera CreateVirtualCamera(CameraTag cameraTag)
    {
        GameObject obj = new GameObject(cameraTag.ToString());
        obj.transform.SetParent(transform, false);
        CinemachineVirtualCamera virtualCamera = obj.AddComponent<CinemachineVirtualCamera>();
        // All cameras start at 10, one below the value SetCameraActive gives the chosen tag.
        virtualCamera.Priority = 10;
        return virtualCamera;
    }

    /// <summary>
    /// camera is null and the result is false both for a missing tag and for a tag that holds a
    /// dolly camera.
    /// </summary>
    public bool GetFollowCameraMessage(CameraTag cameraTag, out PersonFollowCamera camera)
    {
        BaseCamera baseCamera = null;
        cameraDic.TryGetValue(cameraTag, out baseCamera);
        camera = baseCamera as PersonFollowCamera;
        return camera != null;
    }

    public bool GetDollyCameraMessage(CameraTag cameraTag, out DollyCamera camera)
    {
        BaseCamera baseCamera = null;
        cameraDic.TryGetValue(cameraTag, out baseCamera);
        camera = baseCamera as DollyCamera;
        return camera != null;
    }

    /// <summary>
    /// 该标签的相机优先级高于其它相机
    /// </summary>
    public void SetCameraActive(CameraTag cameraTag)
    {
        // Every camera is reset on each call, so the previously active one falls back to 10; an
        // unknown tag leaves them all at 10.
        foreach (BaseCamera camera in cameraDic.Values)
        {
            camera.virtualCamera.Priority = camera.cameraTag == cameraTag ? 11 : 10;
        }
    }

    private void Update()
    {
        foreach (BaseCamera camera in cameraDic.Values)
        {
            DollyCamera dolly = camera as DollyCamera;
            if (dolly != null)
            {
                dolly.Update();
            }
        }
    }
}
