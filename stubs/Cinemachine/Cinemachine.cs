// Stand-in for the Cinemachine camera package: only the members the game sets (it is not on these machines).
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public struct AxisState
    {
        public float m_InputAxisValue;

        public struct Recentering
        {
            public bool m_enabled;
        }
    }

    public class CinemachineFreeLook : MonoBehaviour
    {
        public AxisState m_XAxis, m_YAxis;
        public AxisState.Recentering m_RecenterToTargetHeading;
    }

    public class CinemachineComponentBase
    {
    }

    public class CinemachineOrbitalTransposer : CinemachineComponentBase
    {
        public AxisState m_XAxis;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        readonly List<CinemachineComponentBase> pipeline = new List<CinemachineComponentBase>();

        /// <summary>
        /// Cinemachine puts pipeline components on a hidden child object, but this stub only keeps
        /// a new T() in a list.
        /// </summary>
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase, new()
        {
            var component = new T();
            pipeline.Add(component);
            return component;
        }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return pipeline.Find(c => c is T) as T;
        }
    }
}
