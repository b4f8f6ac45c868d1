/*
 * Holds what every camera shares: its tag, its kind and its virtual camera; CameraController keeps
 * one of these per tag in a dictionary.
 */
using Cinemachine;

/// <summary>
/// 相机基类：标签、类型与虚拟相机
/// </summary>
public class BaseCamera
{
    public CameraTag cameraTag;
    public CameraType cameraType;
    public CinemachineVirtualCamera virtualCamera;

    public BaseCamera(CameraTag cameraTag, CameraType cameraType, CinemachineVirtualCamera virtualCamera)
    {
        this.cameraTag = cameraTag;
        this.cameraType = cameraType;
        this.virtualCamera = virtualCamera;
    }
}
