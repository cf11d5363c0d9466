/*
 * Turns the menu cameras when the player drags over a UI image. Drag events turn pointer movement
 * into scaled x/y input values. Update clamps these to -1..1 and feeds them to the active FreeLook
 * camera's axes and to the X axis of each virtual camera's orbital transposer. The active FreeLook
 * camera is assigned from outside through ActiveFreeLookCam. RotateCamForModificationPreview keeps
 * a slow constant spin by holding isDragging with a fixed x input.
 */
using System;
using Cinemachine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Image))]
public class RotateCinemachineFreeLookCam : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] private CinemachineFreeLook activeFreeLookCam;

    [SerializeField]
    private List<CinemachineVirtualCamera> allVirtualCams
     = new List<CinemachineVirtualCamera>();

    #region Drag Handle

    private RectTransform m_DraggingPlane;
    /// <summary>
    /// Scales pointer pixel deltas into input values, e.g. a 15-pixel horizontal move gives 1.5,
    /// which Update clamps to 1.
    /// </summary>
    readonly float xDelta_Multiplier = 0.1f;
    readonly float yDelta_Multiplier = 0.05f;

    private float xDelta;
    private float yDelta;

    private bool isDragging;
    /// <summary>Set by the preview, whose steady input Update keeps; a drag's delta is used once.</summary>
    private bool isPreviewRotating;

    private Vector3 globalMousePos;

    #endregion

    #region Properties

    public CinemachineFreeLook ActiveFreeLookCam
    {
        set { activeFreeLookCam = value; }
    }

    #endregion

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The plane starts as this image's RectTransform and may be replaced by whatever rect is
        // under the pointer.
        m_DraggingPlane = transform as RectTransform;
        SetDraggedPosition(eventData);
        isDragging = true;
    }

    public void OnDrag(PointerEventData data)
    {
        SetDraggedPosition(data);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Zeroing the axes when the drag ends stops the cameras at once.
        ResetXYDeltaValues();
        isDragging = false;
    }
    private void OnEnable()
    {
        // Clears input values left over from before the object was disabled.
        ResetXYDeltaValues();
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        if (data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
        {
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;
        }

        // The deltas update only when the point lands on the plane.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position,
            data.pressEventCamera, out globalMousePos))
        {
            xDelta = data.delta.x * xDelta_Multiplier;
            // The y delta is negated, so dragging upward gives a negative vertical input.
            yDelta = -data.delta.y * yDelta_Multiplier;
        }
    }

    void Update()
    {
        if (isDragging && activeFreeLookCam != null)
        {
            xDelta = Mathf.Clamp(xDelta, -1f, 1f);
            yDelta = Mathf.Clamp(yDelta, -1f, 1f);

            activeFreeLookCam.m_XAxis.m_InputAxisValue = xDelta;
            activeFreeLookCam.m_YAxis.m_InputAxisValue = yDelta;
            for (int i = 0; i < allVirtualCams.Count; i++)
            {
                // Virtual cameras get horizontal input only, and each one must carry an orbital
                // transposer or this line throws.
                allVirtualCams[i].GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XAxis.m_InputAxisValue = xDelta;
            }
            // A pointer held still sends no OnDrag, so a drag's delta turns the cameras for one frame.
            if (!isPreviewRotating)
            {
                xDelta = 0;
                yDelta = 0;
            }
        }
    }

    void ResetXYDeltaValues()
    {
        xDelta = 0;
        yDelta = 0;
        if (activeFreeLookCam != null)
        {
            activeFreeLookCam.m_XAxis.m_InputAxisValue = xDelta;
            activeFreeLookCam.m_YAxis.m_InputAxisValue = yDelta;
        }
        for (int i = 0; i < allVirtualCams.Count; i++)
        {
            allVirtualCams[i].GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XAxis.m_InputAxisValue = xDelta;
        }
    }

    public void RotateCamForModificationPreview(bool isRotate)
    {
        isDragging = isRotate;
        isPreviewRotating = isRotate;
        // The preview spins with a constant x input of 0.1 and no vertical input. Turning it off
        // zeroes every axis.
        xDelta = 0.1f;
        if (!isRotate)
        {
            ResetXYDeltaValues();
        }
    }
}
