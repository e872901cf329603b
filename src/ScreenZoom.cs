/*
 * Holds serialized references to a main and a water camera plus a public ZoomActive flag, with no
 * behavior.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScreenZoom : MonoBehaviour {

    [SerializeField]
    private Camera m_Camera;
    [SerializeField]
    private Camera m_WaterCamera;
    
    [HideInInspector]
    public bool ZoomActive = false;
}
