using Cinemachine;
using UnityEngine;

/// <summary>Switches the follow camera's recentering behind the car.</summary>
public class CameraManager : MonoBehaviour
{
    public CinemachineFreeLook followCamera;

    public void DisableReCentering()
    {
        followCamera.m_RecenterToTargetHeading.m_enabled = false;
    }

    public void EnableReCentering()
    {
        followCamera.m_RecenterToTargetHeading.m_enabled = true;
    }
}
