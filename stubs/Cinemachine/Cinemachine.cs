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

        // A body given in a prefab sits on the same object.
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return m_Body != null && m_Body is T b ? b : GetComponent<T>();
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
        public enum PositionUnits { PathUnits, Distance, Normalized }
        public abstract float PathLength { get; }
        public abstract Vector3 EvaluatePositionAtUnit(float pos, PositionUnits units);
        internal abstract float MaxPos { get; } // in path units
    }

    // Straight segments between the waypoints.
    public class CinemachineSmoothPath : CinemachinePathBase
    {
        [Serializable]
        public struct Waypoint
        {
            public Vector3 position;
            public float roll;
        }

        public bool m_Looped;
        public Waypoint[] m_Waypoints = new Waypoint[0];

        Vector3 Point(int i) => transform.TransformPoint(m_Waypoints[i % m_Waypoints.Length].position);
        float Segment(int i) => (Point(i + 1) - Point(i)).magnitude;
        internal override float MaxPos => m_Waypoints.Length < 2 ? 0 : m_Looped ? m_Waypoints.Length : m_Waypoints.Length - 1;

        public override float PathLength
        {
            get
            {
                float l = 0;
                for (int i = 0; i < MaxPos; i++) l += Segment(i);
                return l;
            }
        }

        public override Vector3 EvaluatePositionAtUnit(float pos, PositionUnits units)
        {
            if (m_Waypoints.Length == 0) return transform.position;
            int n = (int)MaxPos;
            if (units != PositionUnits.PathUnits)
            {
                float d = units == PositionUnits.Normalized ? pos * PathLength : pos;
                pos = 0;
                for (int i = 0; i < n; i++)
                {
                    float s = Segment(i);
                    if (d <= s) { pos = i + (s > 0 ? d / s : 0); break; }
                    d -= s;
                    pos = i + 1;
                }
            }
            pos = Mathf.Clamp(pos, 0, n);
            if (n == 0) return Point(0);
            int k = Mathf.Min((int)pos, n - 1);
            return Vector3.Lerp(Point(k), Point(k + 1), pos - k);
        }
    }

    public class CinemachineDollyCart : MonoBehaviour
    {
        public CinemachinePathBase m_Path;
        public CinemachinePathBase.PositionUnits m_PositionUnits = CinemachinePathBase.PositionUnits.Distance;
        public float m_Speed;
        public float m_Position;

        void Update()
        {
            if (m_Path == null) return;
            float max = m_PositionUnits == CinemachinePathBase.PositionUnits.Distance ? m_Path.PathLength
                : m_PositionUnits == CinemachinePathBase.PositionUnits.Normalized ? 1 : m_Path.MaxPos;
            m_Position = Mathf.Clamp(m_Position + m_Speed * Time.deltaTime, 0, max);
            transform.position = m_Path.EvaluatePositionAtUnit(m_Position, m_PositionUnits);
        }
    }

    // Places its camera from the live virtual camera of highest priority (the latest enabled wins a tie).
    public class CinemachineBrain : MonoBehaviour
    {
        void LateUpdate()
        {
            CinemachineVirtualCameraBase best = null;
            foreach (CinemachineVirtualCameraBase c in CinemachineVirtualCameraBase.live)
                if (c != null && c.enabled && c.gameObject.activeInHierarchy && (best == null || c.Priority >= best.Priority))
                    best = c;
            if (best == null) return;
            Vector3 pos = best.transform.position;
            Quaternion rot = best.transform.rotation;
            CinemachineVirtualCamera vcam = best as CinemachineVirtualCamera;
            Cinemachine3rdPersonFollow body = vcam != null ? vcam.GetCinemachineComponent<Cinemachine3rdPersonFollow>() : null;
            if (body != null && best.Follow != null)
            {
                pos = best.Follow.position - best.Follow.forward * body.CameraDistance;
                rot = best.Follow.rotation;
            }
            if (best.LookAt != null) rot = Quaternion.LookRotation(best.LookAt.position - pos);
            transform.position = pos;
            transform.rotation = rot;
        }
    }
}
