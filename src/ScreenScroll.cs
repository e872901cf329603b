/*
 * Drives a side-scrolling orthographic camera. While no lock id is held in List_ScreenLock, each
 * frame turns mouse drags, screen-edge hover, keys and the wheel into a requested position
 * m_Campos. That position is clamped so the visible half-width CamWidth stays within
 * m_CameraLeft..m_CameraRight, and CameraUpdate applies it to the camera, water, rain and four
 * parallax layers. Scripted glides, zooms and shakes run as MEC coroutines and write the same
 * m_Campos. Awake takes lock 0, so input stays off until other code removes it; Map_CameraSetting
 * must pick the parallax layers before CameraUpdate runs, and LimitUpdate sets the bounds, which
 * start at 0.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ScreenScroll : MonoBehaviour
{

    [SerializeField]
    private Camera m_Camera;
    [SerializeField]
    private Camera m_WaterCamera;
    [SerializeField]
    private Water m_Water;
    [SerializeField]
    private Transform Tf_WaterMask;
    [SerializeField]
    private GameObject[] Obj_NearTreeLandscape;
    [SerializeField]
    private GameObject[] Obj_FarTreeLandscape;
    [SerializeField]
    private GameObject[] Obj_NearLandscape;
    [SerializeField]
    private GameObject[] Obj_FarLandscape;
    [SerializeField]
    private Transform Tf_RainObj;

    /// <summary>
    /// True while a left-button drag is in progress; cleared on button release, whenever a new lock
    /// is taken, and by CardCollideCheck.
    /// </summary>
    [HideInInspector]
    public bool m_ClickCheck = false;
    /// <summary>
    /// World point under the cursor when the drag began; it stays fixed while the camera moves
    /// under it.
    /// </summary>
    private Vector2 m_StartMpos = new Vector2();
    private Vector2 m_EndMpos = new Vector2();
    private Vector2 m_Movepos = new Vector2();
    /// <summary>
    /// Requested camera position written by every input path and coroutine; CameraUpdate reads it,
    /// and GetCameraLeftLimit/GetCameraRightLimit use its x rather than the transform's.
    /// </summary>
    private Vector3 m_Campos = new Vector3();
    /// <summary>
    /// Camera position captured when a shake starts, used to put y and z back afterwards.
    /// </summary>
    private Vector3 m_SavePos = new Vector3();

    /// <summary>
    /// State for one zoom: target size, size change per second, elapsed time and duration.
    /// </summary>
    struct CameraInfo
    {
        public float value;
        public float speed;
        public float save_time;
        public float time;
    }

    /// <summary>
    /// State for one glide: offset from the start, end position, duration, velocity per second and
    /// elapsed time.
    /// </summary>
    struct MoveInfo
    {
        public GameObject obj;
        public Transform tf;
        public Vector2 dis_pos;
        public Vector2 end_pos;
        public float time;
        public Vector2 Speed;
        public float save_time;
    }

    [HideInInspector]
    public Transform Tf_Camera = null;
    /// <summary>
    /// Handle to the running glide, so starting a new glide can kill the previous one.
    /// </summary>
    CoroutineHandle _corCameraMove = new CoroutineHandle();

    Transform Tf_NearTreeLandscape;
    Transform Tf_FarTreeLandscape;
    Transform Tf_NearLandscape;
    Transform Tf_FarLandscape;
    float m_Scroll = 0;
    /// <summary>
    /// Wall limits widened by m_CamSpace; set by LimitUpdate.
    /// </summary>
    [HideInInspector]
    public float m_LeftLimit = 0;
    [HideInInspector]
    public float m_RightLimit = 0;
    /// <summary>
    /// Outermost x the view edges may reach: the limits pushed out a further 25.8 on each side.
    /// </summary>
    float m_CameraLeft = 0;
    float m_CameraRight = 0;
    /// <summary>
    /// Half the visible width in world units, taking a 16:9 view: orthographic size × 16 / 9, so
    /// 9.6 at size 5.4.
    /// </summary>
    [HideInInspector]
    public float CamWidth = 0;

    /// <summary>
    /// Ids of active locks; Update handles input only while this is empty. Id 0 is taken in Awake
    /// and id 1 by alarm glides.
    /// </summary>
    [HideInInspector]
    public List<int> List_ScreenLock = new List<int>();

    float height = 0;
    float Waterheight = 0;
    float WaterMaskheight = 0;
    float m_Accel = 0;
    int m_AcIndx = 0;
    /// <summary>
    /// Margin added outside each wall limit.
    /// </summary>
    float m_CamSpace = 2f;
    /// <summary>
    /// Current orthographic size, kept between 3 and 8.
    /// </summary>
    float m_CurSize = 5.4f;
    /// <summary>
    /// Wheel-to-size factor; negative, so a positive wheel axis shrinks the size and zooms in.
    /// </summary>
    float m_Speed = -80f;
    float[] m_AccCheck = new float[2];

    bool m_EdgeCheck = false;

    void Awake()
    {
        GameMgr.Instance._ScreenScroll = this;

        Tf_Camera = Camera.main.transform;
        CamWidth = 9.6f;

        // Rest heights recorded so CameraUpdate can keep the water level fixed and offset the mask
        // from its start.
        WaterMaskheight = Tf_WaterMask.position.y;
        Waterheight = m_Water.Tf.position.y;

        // Starts locked: no player scrolling until lock 0 is removed elsewhere.
        ScreenScrollLock(0);
    }

    public void Map_CameraSetting()
    {
        // The map theme value indexes all four arrays, so each needs an entry for every theme;
        // CameraUpdate moves whichever objects are picked here.
        Tf_NearTreeLandscape = Obj_NearTreeLandscape[(int)GameMgr.Instance._GroundTileMgr.m_MapThema].transform;
        Tf_FarTreeLandscape = Obj_FarTreeLandscape[(int)GameMgr.Instance._GroundTileMgr.m_MapThema].transform;
        Tf_NearLandscape = Obj_NearLandscape[(int)GameMgr.Instance._GroundTileMgr.m_MapThema].transform;
        Tf_FarLandscape = Obj_FarLandscape[(int)GameMgr.Instance._GroundTileMgr.m_MapThema].transform;
    }

    public void LimitUpdate()
    {
        // Example: walls at -70 and 80 give limits -72 and 82; 82 exceeds 77 so it drops to 70,
        // and the camera bounds become -97.8 and 95.8.
        m_LeftLimit = GameMgr.Instance._WallMgr.m_LeftLimit - m_CamSpace;
        m_RightLimit = GameMgr.Instance._WallMgr.m_RightLimit + m_CamSpace;

        if (m_RightLimit > 77f)
            m_RightLimit -= 12f;
        if (m_LeftLimit < -77f)
            m_LeftLimit += 12f;

        m_CameraRight = m_RightLimit + 25.8f;
        m_CameraLeft = m_LeftLimit - 25.8f;

        GameMgr.Instance._DarkFow.FowUpdate();

        Log_Controller.Log("Camera Limit : RightLimit: " + m_RightLimit + "/ LeftLimit: " + m_LeftLimit);
    }

    void Update()
    {
        // Any held lock disables drag, edge scroll, keys, wheel and the Q/E/W jumps alike.
        if (List_ScreenLock.Count == 0)
        {
            // A drag starts only when no card is selected; the world point under the cursor is
            // recorded.
            if (Input.GetMouseButtonDown(0) && !m_ClickCheck && GameMgr.Instance.SelectOfShowCardID == 0)
            {
                m_Accel = 0;
                m_ClickCheck = true;
                m_StartMpos = GetMousePos();
            }
            else if (m_ClickCheck && GameMgr.Instance.SelectOfShowCardID == 0)
            {
                // The mouse-up frame still applies the last dragged position before the drag flag
                // clears.
                ClickCheckUpdate();
                CameraUpdate();
            }
            else if (!m_ClickCheck)
            {
                // Reached when not dragging: a cursor within 0.5% of either screen side scrolls 30
                // units per second of unscaled time, e.g. 0.5 units in a 1/60 s frame.
                m_ClickCheck = false;
                m_EdgeCheck = false;
                if (Input.mousePosition.x < Screen.width * 0.005f)
                {
                    m_EdgeCheck = true;
                    m_Campos = new Vector3(Tf_Camera.position.x - Time.unscaledDeltaTime * 30, Tf_Camera.position.y, Tf_Camera.position.z);
                }
                else if (Input.mousePosition.x > Screen.width * 0.995f)
                {
                    m_EdgeCheck = true;
                    m_Campos = new Vector3(Tf_Camera.position.x + Time.unscaledDeltaTime * 30, Tf_Camera.position.y, Tf_Camera.position.z);
                }

                // Keeps both view edges inside the camera bounds: with m_CameraRight 95.8 and
                // CamWidth 9.6, x stops at 86.2. Only one side is tested per step.
                if (m_EdgeCheck)
                {
                    if (m_Campos.x + CamWidth > m_CameraRight)
                    {
                        m_Campos.x = m_CameraRight - CamWidth;
                    }
                    else if (m_Campos.x - CamWidth < m_CameraLeft)
                    {
                        m_Campos.x = m_CameraLeft + CamWidth;
                    }
                    CameraUpdate();
                }
                else if (!GameMgr.Instance._TutorialMgr.m_STutoActCheck)
                {
                    // Keyboard scrolling uses the same speed and clamp and is skipped while the
                    // tutorial flag m_STutoActCheck is set.
                    if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                    {
                        m_Campos = new Vector3(Tf_Camera.position.x - Time.unscaledDeltaTime * 30, Tf_Camera.position.y, Tf_Camera.position.z);
                        if (m_Campos.x + CamWidth > m_CameraRight)
                        {
                            m_Campos.x = m_CameraRight - CamWidth;
                        }
                        else if (m_Campos.x - CamWidth < m_CameraLeft)
                        {
                            m_Campos.x = m_CameraLeft + CamWidth;
                        }
                        CameraUpdate();
                    }
                    else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                    {
                        m_Campos = new Vector3(Tf_Camera.position.x + Time.unscaledDeltaTime * 30, Tf_Camera.position.y, Tf_Camera.position.z);
                        if (m_Campos.x + CamWidth > m_CameraRight)
                        {
                            m_Campos.x = m_CameraRight - CamWidth;
                        }
                        else if (m_Campos.x - CamWidth < m_CameraLeft)
                        {
                            m_Campos.x = m_CameraLeft + CamWidth;
                        }
                        CameraUpdate();
                    }
                }
            }

            // Zooming is ignored during a drag.
            if (!m_ClickCheck && Input.GetAxis("Wheel") != 0)
            {
                CameraSizeUpdate();
            }

            // Q, E and W glide over 0.3 s to 2 units inside the left wall, 2 units inside the
            // right wall, or to x 0; the y given here is replaced by the zoom-based y in
            // CameraSizeUpdate.
            if (Input.GetKeyDown(KeyCode.Q))
            {
                m_Movepos = Vector3.zero;
                m_Movepos.x = GameMgr.Instance._WallMgr.m_LeftLimit + 2;
                CameraMoveByAlarm(m_Movepos, 0.3f);
            }
            else if (Input.GetKeyDown(KeyCode.E))
            {
                m_Movepos = Vector3.zero;
                m_Movepos.x = GameMgr.Instance._WallMgr.m_RightLimit - 2;
                CameraMoveByAlarm(m_Movepos, 0.3f);
            }
            else if (Input.GetKeyDown(KeyCode.W))
            {
                m_Movepos = Vector3.zero;
                CameraMoveByAlarm(Vector3.zero, 0.3f);
            }

        }
    }
    /// <summary>
    /// Same targets as Q and E for callers outside Update; it also runs while input is locked, but
    /// CameraMoveByAlarm does nothing once the game is over.
    /// </summary>
    public void AlarmMove(bool right)
    {
        m_Movepos = Vector3.zero;
        if (right == false)
        {
            m_Movepos.x = GameMgr.Instance._WallMgr.m_LeftLimit + 2;
        }
        else
        {
            m_Movepos.x = GameMgr.Instance._WallMgr.m_RightLimit - 2;
        }
        CameraMoveByAlarm(m_Movepos, 0.3f);
    }


    /// <summary>
    /// Because m_StartMpos is a fixed world point and the end point is read through the moved
    /// camera, shifting the camera by start minus end keeps the grabbed point under the cursor, so
    /// the next frame's difference is near 0. Differences up to 0.2 world units, or cursor states
    /// AttackCheck or MingingCheck, leave m_Campos unchanged.
    /// </summary>
    public void ClickCheckUpdate()
    {
        m_EndMpos = GetMousePos();
        float temp = m_StartMpos.x - m_EndMpos.x;
        if ((Func.Instance.Abs(temp) > 0.2f) && !GameMgr.Instance._CursorMgr.AttackCheck() && !GameMgr.Instance._CursorMgr.MingingCheck())
        {
            m_Campos = new Vector3(Tf_Camera.position.x + temp, Tf_Camera.position.y, Tf_Camera.position.z);
            if (m_Campos.x + CamWidth > m_CameraRight)
            {
                m_Campos.x = m_CameraRight - CamWidth;
            }
            else if (m_Campos.x - CamWidth < m_CameraLeft)
            {
                m_Campos.x = m_CameraLeft + CamWidth;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            m_ClickCheck = false;
        }
    }

    /// <summary>
    /// Size changes by axis × -80 × deltaTime, clamped to 3..8: axis 0.1 at 1/60 s takes 5.4 to
    /// about 5.27. Sizes above 5.4 lift the camera by half the excess (size 8 gives y 1.3). Then x
    /// is re-clamped for the new width and applied before both cameras take the size.
    /// </summary>
    void CameraSizeUpdate()
    {
        m_Scroll = Input.GetAxis("Wheel") * m_Speed * Time.deltaTime;
        m_CurSize = m_Camera.orthographicSize + m_Scroll;

        if(m_CurSize < 3f)
        {
            m_CurSize = 3f;
        }
        else if(m_CurSize > 8f)
        {
            m_CurSize = 8f;
        }

        CamWidth = m_CurSize * 16 / 9;

        if (m_CurSize > 5.4f)
        {
            m_Campos.y = (m_CurSize - 5.4f) * 0.5f;
        }
        else
        {
            m_Campos.y = 0f;
        }

        if (m_Campos.x + CamWidth > m_CameraRight)
        {
            m_Campos.x = m_CameraRight - CamWidth;
        }
        else if (m_Campos.x - CamWidth < m_CameraLeft)
        {
            m_Campos.x = m_CameraLeft + CamWidth;
        }
        CameraUpdate();

        m_Camera.orthographicSize = m_CurSize;
        m_WaterCamera.orthographicSize = m_CurSize;
    }

    /// <summary>
    /// Same as the wheel version but with an explicit size; 0 means keep m_CurSize, which glides
    /// use to re-run the y offset, clamp and CameraUpdate each frame.
    /// </summary>
    void CameraSizeUpdate(float size)
    {
        if(size == 0)
        {
            size = m_CurSize;
        }

        m_CurSize = size;

        if (m_CurSize < 3f)
        {
            m_CurSize = 3f;
        }
        else if (m_CurSize > 8f)
        {
            m_CurSize = 8f;
        }

        CamWidth = m_CurSize * 16 / 9;

        if (m_CurSize > 5.4f)
        {
            m_Campos.y = (m_CurSize - 5.4f) * 0.5f;
        }
        else
        {
            m_Campos.y = 0f;
        }

        if (m_Campos.x + CamWidth > m_CameraRight)
        {
            m_Campos.x = m_CameraRight - CamWidth;
        }
        else if (m_Campos.x - CamWidth < m_CameraLeft)
        {
            m_Campos.x = m_CameraLeft + CamWidth;
        }
        CameraUpdate();

        m_Camera.orthographicSize = m_CurSize;
        m_WaterCamera.orthographicSize = m_CurSize;
    }

    /// <summary>
    /// Example: from size 5.4 to 3 over 0.5 s, speed is -4.8 per second. The handle is returned but
    /// not stored, so shakes and glides do not stop it.
    /// </summary>
    public CoroutineHandle CameraZoom(float value, float time)
    {
        CameraInfo info = new CameraInfo();
        info.value = value;
        info.speed = (info.value - m_Camera.orthographicSize) / time;
        info.save_time = 0;
        info.time = time;

        return Timing.RunCoroutine(CameraZoomInC(info));
    }

    IEnumerator<float> CameraZoomInC(CameraInfo info)
    {
        // Seeding m_Campos from the camera keeps the current x. Since /time*time cancels, the size
        // is start + elapsed × speed on scaled time (4.2 at 0.25 s in the example), and the exact
        // target is set after the loop.
        float size = m_Camera.orthographicSize;
        m_Campos = m_Camera.transform.position;
        while (info.save_time < info.time)
        {
            CameraSizeUpdate(size + info.save_time / info.time * info.time * info.speed);
            info.save_time += Time.deltaTime;
            yield return 0f;
        }
        CameraSizeUpdate(info.value);
    }

    /// <summary>
    /// Each id can be held once, and taking one also ends a drag in progress; a duplicate id only
    /// logs an error.
    /// </summary>
    public void ScreenScrollLock(int num)
    {
        if (!List_ScreenLock.Contains(num))
        {
            List_ScreenLock.Add(num);
            m_ClickCheck = false;
        }
        else
        {
            Log_Controller.Log("Error : ScreenScrollLock에 이미 존재하는 num입니다 - num : " + num);
        }
    }

    /// <summary>
    /// Forces z to -10 when m_Campos has another z (glide end positions use 0). Water and rain
    /// follow camera x, and the mask drops by half the camera y. Parallax layers move at fixed
    /// fractions of x: at x 10, near trees 2, far trees 1, near landscape -1, far landscape -0.5.
    /// </summary>
    void CameraUpdate()
    {
        if (m_Campos.z == -10)
        {
            Tf_Camera.position = m_Campos;
        }
        else
        {
            Tf_Camera.position = new Vector3(m_Campos.x, m_Campos.y, -10f);
        }
        m_Water.Tf.position = new Vector3(Tf_Camera.position.x, Waterheight, m_Water.Tf.position.z);
        Tf_WaterMask.position = new Vector3(Tf_WaterMask.position.x, WaterMaskheight - m_Campos.y * 0.5f, Tf_WaterMask.position.z);
        Tf_RainObj.position = new Vector3(Tf_Camera.position.x, Tf_RainObj.position.y, Tf_RainObj.position.z);

        Tf_NearTreeLandscape.position = new Vector3(Tf_Camera.position.x * 0.2f, Tf_NearTreeLandscape.position.y, Tf_NearTreeLandscape.position.z);
        Tf_FarTreeLandscape.position = new Vector3(Tf_Camera.position.x * 0.1f, Tf_FarTreeLandscape.position.y, Tf_FarTreeLandscape.position.z);
        Tf_NearLandscape.position = new Vector3(Tf_Camera.position.x * -0.1f, Tf_NearLandscape.position.y, Tf_NearLandscape.position.z);
        Tf_FarLandscape.position = new Vector3(Tf_Camera.position.x * -0.05f, Tf_FarLandscape.position.y, Tf_FarLandscape.position.z);
    }

    /// <summary>
    /// Replaces any running glide with one that holds lock 1, blocking player input until it ends.
    /// Speed is distance / time per axis.
    /// </summary>
    public void CameraMoveByAlarm(Vector2 MoveValue, float time)
    {
        if (!GameMgr.Instance._EventMgr.m_GameOver)
        {
            Timing.KillCoroutines(_corCameraMove);
            MoveInfo info = new MoveInfo();

            info.dis_pos = MoveValue - (Vector2)Tf_Camera.position;
            info.end_pos = MoveValue;
            info.time = time;
            info.Speed = new Vector2(info.dis_pos.x / info.time, info.dis_pos.y / info.time);

            _corCameraMove = Timing.RunCoroutine(CameraMoveByAlarmC(info));
        }
    }
    /// <summary>
    /// This glide takes no lock and returns its handle for waiting. A killed alarm glide never
    /// reaches its unlock, so lock 1 is freed here first.
    /// </summary>
    public CoroutineHandle CameraMoveBy(Vector2 MoveValue, float time)
    {
        if (Timing.IsRunning(_corCameraMove) && List_ScreenLock.Contains(1))
        {
            ScreenUnlock(1);
        }
        Timing.KillCoroutines(_corCameraMove);
        MoveInfo info = new MoveInfo();

        info.dis_pos = MoveValue - (Vector2)Tf_Camera.position;
        info.end_pos = MoveValue;
        info.time = time;
        info.Speed = new Vector2(info.dis_pos.x / info.time, info.dis_pos.y / info.time);

        return _corCameraMove = Timing.RunCoroutine(CameraMoveByC(info));
    }

    /// <summary>
    /// Runs on unscaled time, so it moves even at time scale 0. Example: x 20 to 0 in 0.3 s gives
    /// about -66.7 per second, x 10 at 0.15 s. CameraSizeUpdate(0) clamps each step and overwrites
    /// y from the zoom, so a target beyond the bounds ends at the clamp.
    /// </summary>
    IEnumerator<float> CameraMoveByC(MoveInfo info)
    {
        Vector3 pos = Tf_Camera.position;
        float rate = 0;
        while (info.save_time < info.time)
        {
            rate = info.save_time / info.time * info.time;
            m_Campos = new Vector3(pos.x + rate * info.Speed.x, pos.y + rate * info.Speed.y, pos.z);
            CameraSizeUpdate(0);
            info.save_time += Time.unscaledDeltaTime;
            yield return 0f;
        }
        // The z of 0 relies on CameraUpdate forcing z to -10.
        m_Campos = new Vector3(info.end_pos.x, info.end_pos.y, 0f);
        CameraSizeUpdate(0);
    }

    IEnumerator<float> CameraMoveByAlarmC(MoveInfo info)
    {
        // Lock 1 is held for the whole glide.
        ScreenScrollLock(1);

        Vector3 pos = Tf_Camera.position;
        float rate = 0;
        while (info.save_time < info.time)
        {
            rate = info.save_time / info.time * info.time;
            m_Campos = new Vector3(pos.x + rate * info.Speed.x, pos.y + rate * info.Speed.y, pos.z);
            CameraSizeUpdate(0);
            info.save_time += Time.unscaledDeltaTime;
            yield return 0f;
        }
        m_Campos = new Vector3(info.end_pos.x, info.end_pos.y, 0f);
        CameraSizeUpdate(0);

        // Keeps lock 1 one frame longer after the final placement.
        yield return 0f;

        // If this coroutine is killed early, a newer glide holds lock 1 and frees it here, and
        // CameraMoveBy frees it before the kill, so lock 1 never stays.
        ScreenUnlock(1);
    }

    /// <summary>
    /// Handle of the running shake.
    /// </summary>
    CoroutineHandle _corhandle;
    public void CameraShake(int num)
    {
        // Restarting first restores y and z, because CameraShakeC saves its start position anew.
        if (Timing.IsRunning(_corhandle))
        {
            Tf_Camera.position = new Vector3(Tf_Camera.position.x, m_SavePos.y, m_SavePos.z);
            CameraChildSet();
            Timing.KillCoroutines(_corhandle);
        }

        _corhandle = Timing.RunCoroutine(CameraShakeC(num));
    }

    /// <summary>
    /// Each cycle is four 0.05 s steps offsetting (+0.05,+0.1), (-0.15,-0.1), (0,-0.15),
    /// (+0.25,+0.1), a net +0.15 in x and -0.05 in y, and num 3 lasts 0.65 s. The end restores only
    /// y and z from m_SavePos. The shake writes the transform directly, not m_Campos.
    /// </summary>
    IEnumerator<float> CameraShakeC(int num)
    {
        m_SavePos = Tf_Camera.position;
        for (int i = 0; i < num; ++i)
        {
            yield return Timing.WaitForSeconds(0.05f);

            Tf_Camera.position = new Vector3(Tf_Camera.position.x + 0.05f, Tf_Camera.position.y + 0.1f, Tf_Camera.position.z);
            CameraChildSet();

            yield return Timing.WaitForSeconds(0.05f);

            Tf_Camera.position = new Vector3(Tf_Camera.position.x - 0.15f, Tf_Camera.position.y - 0.1f, Tf_Camera.position.z);
            CameraChildSet();

            yield return Timing.WaitForSeconds(0.05f);

            Tf_Camera.position = new Vector3(Tf_Camera.position.x, Tf_Camera.position.y - 0.15f, Tf_Camera.position.z);
            CameraChildSet();

            yield return Timing.WaitForSeconds(0.05f);

            Tf_Camera.position = new Vector3(Tf_Camera.position.x + 0.25f, Tf_Camera.position.y + 0.1f, Tf_Camera.position.z);
            CameraChildSet();
        }

        yield return Timing.WaitForSeconds(0.05f);

        Tf_Camera.position = new Vector3(Tf_Camera.position.x, m_SavePos.y, m_SavePos.z);
        CameraChildSet();
    }

    /// <summary>
    /// Refreshes only water and mask, not rain or parallax; the mask uses m_Campos.y, so shake
    /// offsets do not move it.
    /// </summary>
    void CameraChildSet()
    {
        m_Water.Tf.position = new Vector3(Tf_Camera.position.x, Waterheight, m_Water.Tf.position.z);
        Tf_WaterMask.position = new Vector3(Tf_WaterMask.position.x, WaterMaskheight - m_Campos.y * 0.5f, Tf_WaterMask.position.z);
    }

    /// <summary>
    /// World point under the cursor through the main camera; z is dropped by the Vector2
    /// conversion.
    /// </summary>
    public Vector2 GetMousePos()
    {
        Vector2 MousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return MousePos;
    }

    /// <summary>
    /// Removing an id that is not held logs a warning, except id 5, which fails silently; with no
    /// locks held nothing is logged.
    /// </summary>
    public void ScreenUnlock(int num)
    {
        if (List_ScreenLock.Count != 0)
        {
            if (!List_ScreenLock.Remove(num))
            {
                if(num == 5)
                {
                    return;
                }
                Log_Controller.Log("Warning : ScreenUnlock - RemoveFail index : " + num);
            }
        }
    }

    public bool LockCheck()
    {
        return List_ScreenLock.Count > 0 ? true : false;
    }

    /// <summary>
    /// Based on m_Campos, the requested center, so shake offsets are not included.
    /// </summary>
    public float GetCameraLeftLimit()
    {
        return m_Campos.x - CamWidth;
    }

    public float GetCameraRightLimit()
    {
        return m_Campos.x + CamWidth;
    }

    public void PrintAllListLock()
    {
        Log_Controller.Log("----PrintAllListLock----");
        for(int i = 0; i < List_ScreenLock.Count; ++i)
        {
            Log_Controller.Log("LockNum : " + List_ScreenLock[i]);
        }
    }

    /// <summary>
    /// Also drops lock 0 from Awake, so input resumes.
    /// </summary>
    public void DeleteAllList()
    {
        List_ScreenLock.Clear();
    }

    /// <summary>
    /// Returns true and ends the drag if one was in progress, so the caller takes the click instead
    /// of it scrolling.
    /// </summary>
    public bool CardCollideCheck()
    {
        if (m_ClickCheck)
        {
            m_ClickCheck = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns 0 when x lies strictly inside the actual camera's view, 1 when left of it, 2
    /// otherwise. Example with camera x 0 and CamWidth 9.6: -5 gives 0, -12 gives 1, 12 gives 2,
    /// and exactly ±9.6 gives 2.
    /// </summary>
    public int InCameraCheck(float _x)
    {
        if (_x > Tf_Camera.position.x - CamWidth)
        {
            if (_x < Tf_Camera.position.x + CamWidth)
            {
                return 0;
            }
        }
        if (_x < Tf_Camera.position.x - CamWidth)
        {
            return 1;
        }
        return 2;
    }
}
