using UnityEngine;

/// <summary>Marks the camera rig that WheelDrive looks up: the menu's "CameraRotate" object, the level's main camera.</summary>
public class CameraRotate : MonoBehaviour
{
}
