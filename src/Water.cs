using UnityEngine;

/// <summary>
/// Water surface that ScreenScroll keeps under the camera. Tf is read from ScreenScroll.Awake,
/// which may run before this Awake, so it is taken on first use.
/// </summary>
public class Water : MonoBehaviour
{
    private Transform m_Tf;

    public Transform Tf
    {
        get
        {
            if (m_Tf == null)
            {
                m_Tf = transform;
            }
            return m_Tf;
        }
    }
}
