// Stand-in for Cinemachine: virtual cameras with a third-person follow body, a piecewise-linear path, a dolly cart and the brain that places the main camera.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCameraBase : MonoBehaviour
    {
        internal static readonly List<CinemachineVirtualCameraBase> live = new List<CinemachineVirtualCameraBase>();
        [SerializeField] protected int m_Priority = 10;
        public int Priority { get => m_Priority; set => m_Priority = value; }
        public Transform Follow;
        public Transform LookAt;

        protected virtual void OnEnable() { live.Add(this); }
        protected virtual void OnDisable() { live.Remove(this); }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        [SerializeField] private CinemachineComponentBase m_Body;

        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            T c = gameObject.AddComponent<T>();
            m_Body = c;
            return c;
        }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return m_Body as T;
        }
    }

    public class CinemachineComponentBase : MonoBehaviour { }

    public class Cinemachine3rdPersonFollow : CinemachineComponentBase
    {
        public float CameraDistance = 2f;
        public float CameraSide = 0.5f;
        public LayerMask CameraCollisionFilter;
    }

    public abstract class CinemachinePathBase : MonoBehaviour
    {
        public abstract float PathLength { get; }
        internal abstract Vector3 PointAt(float distance);
    }

    // Straight segments between the waypoints.
    public class CinemachineSmoothPath : CinemachinePathBase
    {
        [Serializable]
        public struct Waypoint
        {
            public Vector3 position;
        }

        public Waypoint[] m_Waypoints = new Waypoint[0];

        Vector3 Point(int i) => transform.TransformPoint(m_Waypoints[i].position);

        public override float PathLength
        {
            get
            {
                float l = 0;
                for (int i = 1; i < m_Waypoints.Length; i++) l += (Point(i) - Point(i - 1)).magnitude;
                return l;
            }
        }

        internal override Vector3 PointAt(float d)
        {
            if (m_Waypoints.Length == 0) return transform.position;
            for (int i = 1; i < m_Waypoints.Length; i++)
            {
                float s = (Point(i) - Point(i - 1)).magnitude;
                if (d <= s) return Vector3.Lerp(Point(i - 1), Point(i), s > 0 ? d / s : 1);
                d -= s;
            }
            return Point(m_Waypoints.Length - 1);
        }
    }

    public class CinemachineDollyCart : MonoBehaviour
    {
        public CinemachinePathBase m_Path;
        public float m_Speed;
        public float m_Position; // distance along the path

        void Update()
        {
            if (m_Path == null) return;
            m_Position = Mathf.Clamp(m_Position + m_Speed * Time.deltaTime, 0, m_Path.PathLength);
            transform.position = m_Path.PointAt(m_Position);
        }
    }

    // Places its camera from the live virtual camera of highest priority (the latest enabled wins a tie).
    public class CinemachineBrain : MonoBehaviour
    {
        void LateUpdate()
        {
            // Switching cameras cuts at once here, while Cinemachine's brain blends between
            // cameras by default.
            CinemachineVirtualCameraBase best = null;
            foreach (CinemachineVirtualCameraBase c in CinemachineVirtualCameraBase.live)
                if (best == null || c.Priority >= best.Priority)
                    best = c;
            if (best == null) return;
            Vector3 pos = best.transform.position;
            Quaternion rot = best.transform.rotation;
            CinemachineVirtualCamera vcam = best as CinemachineVirtualCamera;
            Cinemachine3rdPersonFollow body = vcam != null ? vcam.GetCinemachineComponent<Cinemachine3rdPersonFollow>() : null;
            if (body != null && best.Follow != null)
            {
                // Only CameraDistance is used here, placing the camera straight behind Follow;
                // Cinemachine's third-person follow also applies a shoulder offset, CameraSide and
                // collision against CameraCollisionFilter.
                pos = best.Follow.position - best.Follow.forward * body.CameraDistance;
                rot = best.Follow.rotation;
            }
            if (best.LookAt != null) rot = Quaternion.LookRotation(best.LookAt.position - pos);
            transform.position = pos;
            transform.rotation = rot;
        }
    }
}
