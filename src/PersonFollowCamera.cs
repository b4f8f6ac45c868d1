/*
 * Third-person camera wrapper around a Cinemachine virtual camera. The virtual camera follows a
 * target transform, and this class drives the target's rotation from its own yaw and pitch fields.
 * SetFollow seeds those fields from the target. SetFollowCameraRotate adds scaled input to them,
 * clamps them and writes them back. SetAnimCameraRotate tweens the target with DOTween while
 * stepping the fields and the distance alongside, so manual rotation afterwards continues from the
 * animated pose. Side, distance and collision filter pass straight to the
 * Cinemachine3rdPersonFollow component.
 */
using Cinemachine;
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 人称相机
/// </summary>
public class PersonFollowCamera :BaseCamera
{
    private Cinemachine3rdPersonFollow personFollow;
    /// <summary>
    /// Both properties forward to the component fetched in the constructor, so they throw if the
    /// virtual camera has no Cinemachine3rdPersonFollow.
    /// </summary>
    public float CameraSide { get => personFollow.CameraSide; set => personFollow.CameraSide = value; }

    public float CameraDistance { get => personFollow.CameraDistance; set => personFollow.CameraDistance = value; }

    // cinemachine
    public Transform cinemachineCameraTarget;
    private float topClamp;
    private float bottomClamp;
    /// <summary>
    /// Yaw and pitch are the source of truth for the target rotation; every rotate call writes them
    /// back as eulerAngles.
    /// </summary>
    private float _cinemachineTargetYaw;
    private float _cinemachineTargetPitch;
    /// <summary>
    /// Compared against sqrMagnitude, so input shorter than 0.1 is ignored.
    /// </summary>
    private float _threshold = 0.01f;
    private Tween animTween;

    public PersonFollowCamera(CameraTag cameraTag, CameraType cameraType, CinemachineVirtualCamera virtualCamera, Transform cinemachineCameraTarget,float topClamp,float bottomClamp) :base(cameraTag, cameraType, virtualCamera)
    {
        personFollow = virtualCamera.GetCinemachineComponent<Cinemachine3rdPersonFollow>();
        this.topClamp = topClamp;
        this.bottomClamp = bottomClamp;
        // With a null target the field stays null, and the rotate and animation methods return
        // early until SetFollow receives one.
        SetFollow(cinemachineCameraTarget);
    }

    /// <summary>
    /// 设置目标
    /// </summary>
    /// <param name="followTarget"></param>
    public void SetFollow(Transform followTarget)
    {
        if (followTarget == null)
            return;
        cinemachineCameraTarget = followTarget;
        // eulerAngles are read in the 0 to 360 range, so the stored yaw and pitch start there.
        _cinemachineTargetYaw = cinemachineCameraTarget.transform.eulerAngles.y;
        _cinemachineTargetPitch = cinemachineCameraTarget.transform.eulerAngles.x;
        virtualCamera.Follow = followTarget.transform;
    }

    public void SetFollowCameraRotate(Vector2 direction, float realSmootParam)
    {
        if (cinemachineCameraTarget == null)
            return;
        // if there is an input
        if (direction.sqrMagnitude >= _threshold)  //当方向量大于临界值
        {
            // Worked example: direction.x 2, deltaTime 0.02 and realSmootParam 100 add 4 degrees
            // of yaw this frame.
            _cinemachineTargetYaw += direction.x * Time.deltaTime * realSmootParam;
            _cinemachineTargetPitch += direction.y * Time.deltaTime* realSmootParam;
        }

        // clamp our rotations so our values are limited 360 degrees
        _cinemachineTargetYaw = ClampAngle(_cinemachineTargetYaw, float.MinValue, float.MaxValue);
        // Pitch wraps once by 360 and is then held between bottomClamp and topClamp; yaw only
        // wraps, because its bounds are the float limits.
        _cinemachineTargetPitch = ClampAngle(_cinemachineTargetPitch, bottomClamp, topClamp);

        // Cinemachine will follow this target
        cinemachineCameraTarget.transform.eulerAngles = new Vector3(_cinemachineTargetPitch, _cinemachineTargetYaw, 0);
    }

    /// <summary>
    /// 设置镜头动画旋转
    /// </summary>
    /// <param name="targetEuler">目标角度</param>
    /// <param name="distacne">摄像机距离</param>
    /// <param name="timer">计时器</param>
    public Tween SetAnimCameraRotate(Vector2 targetEuler, float distacne,float timer,bool isNi,Action endAction)
    {
        // Without a target nothing starts, and the current tween, possibly null, is returned.
        if (cinemachineCameraTarget == null)
            return animTween;
        // The running tween is killed so two animations never drive the target at once; a killed
        // tween does not fire its OnComplete.
        if(animTween!=null)
        animTween.Kill();
        //  角度转化   0 ~ 360角度
        float targetPitch = targetEuler.x < 0 ? 360f + targetEuler.x : targetEuler.x;
        float targetYaw = targetEuler.y < 0 ? 360f + targetEuler.y : targetEuler.y;
        // These are per-second rates. Pitch 10 toward 40 over 2 seconds steps 15 per second, so
        // the fields reach about the target once timer seconds of deltaTime have passed.
        float pitchCha = (targetPitch - _cinemachineTargetPitch) / timer;
        float yawCha = (targetYaw - _cinemachineTargetYaw) / timer;
        float distanceCha = (distacne - CameraDistance) / timer;
        // DORotate turns the target itself to the unmapped angles, while OnUpdate moves the fields
        // in parallel so they match the pose when the tween ends.
        animTween = cinemachineCameraTarget.transform.DORotate(new Vector3(targetEuler.x, targetEuler.y, 0), timer).OnUpdate(() =>
        {
            // isNi negates only the yaw step; pitch and distance always move toward their targets.
            _cinemachineTargetYaw += yawCha * Time.deltaTime * (isNi?-1:1);
            _cinemachineTargetPitch += pitchCha * Time.deltaTime ;
            CameraDistance += distanceCha * Time.deltaTime;
        })
        .OnComplete(()=> { endAction(); animTween = null; });
        return animTween;
    }

    /// <summary>
    /// 直接重置相机角度
    /// </summary>
    /// <param name="newCinemachineTargetYaw"></param>
    /// <param name="newCinemachineTargetPatch"></param>
    public void ResetCinemachineTarget(float newCinemachineTargetYaw, float newCinemachineTargetPatch)
    {
        _cinemachineTargetYaw = newCinemachineTargetYaw;
        _cinemachineTargetPitch = newCinemachineTargetPatch;
        // No null check here: a target must already be set through SetFollow or the constructor.
        cinemachineCameraTarget.transform.eulerAngles = new Vector3(_cinemachineTargetPitch, _cinemachineTargetYaw, 0);
    }
    /// <summary> 角度限制 </summary>
    /// <param name="lfAngle"></param>
    /// <param name="lfMin"></param>
    /// <param name="lfMax"></param>
    /// <returns></returns>
    private static float ClampAngle(float lfAngle, float lfMin, float lfMax)
    {
        // Only one wrap is applied: -370 becomes -10, but 725 becomes 365.
        if (lfAngle < -360f) lfAngle += 360f;
        if (lfAngle > 360f) lfAngle -= 360f;
        return Mathf.Clamp(lfAngle, lfMin, lfMax);
    }

    /// <summary>
    ///  遮挡碰撞
    /// </summary>
    /// <param name="layerMask"></param>
    /// <param name="isUse"></param>
    public void SetIgnoreLayer(int layerMask, bool isUse)
    {
        int a = isUse ? 1 : 0;
        // layerMask is used as a shift count, that is a layer index: isUse true with 8 gives mask
        // 256 (layer 8 only), and false gives 0 (no layers).
        personFollow.CameraCollisionFilter = a << layerMask;
    }
}
