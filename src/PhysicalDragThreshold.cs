/*
 * Sets the EventSystem's pixel drag threshold from the screen's DPI on every platform except
 * iPhone, taking the EventSystem from the inspector field, EventSystem.current or this object, in
 * that order.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PhysicalDragThreshold : MonoBehaviour
{
    private const float inchToCm = 2.54f;

    [SerializeField]
    private EventSystem eventSystem;
    [SerializeField]
    private float dragThresholdCM = 0.5f;

    private void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return;

        if (eventSystem == null)
        {
            eventSystem = EventSystem.current;
        }

        if (eventSystem == null)
        {
            eventSystem = GetComponent<EventSystem>();
        }

        SetDragThreshold();
    }

    private void SetDragThreshold()
    {
        if (eventSystem != null)
        {
            // The configured centimetres at the screen's DPI: at 96 dpi, 0.5 * 96 / 2.54 = 18.9,
            // truncated to 18 pixels, with an upper cap of 229.
            eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
            if (eventSystem.pixelDragThreshold > 229)
            { eventSystem.pixelDragThreshold = 229; }
        }
    }
}
