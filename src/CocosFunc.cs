/*
 * Runs cocos2d-style tweens on MEC coroutines, one coroutine per call. Each public action turns
 * its ref target into a Transform with GetTf, then starts a coroutine that steps once per frame on
 * scaled or unscaled delta time. The handle passes through Store, so a handle-slot target receives
 * it. The T_ variants also return the info object the coroutine reads every frame, so a caller can
 * watch save_time or end, or set end to stop early. Fades keep shared static state: Dic_Fade lets
 * a new fade on a target cancel the running one, and Dic_Alpha remembers skeleton alpha for a
 * later FadeOut.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using MEC;
using Spine.Unity;

/// <summary>
/// cocos2d-style actions run as MEC coroutines. Every action returns its CoroutineHandle (the T_*
/// ones return the state object from Func.cs, whose end flag stops them). The trailing ref is the
/// target: a GameObject or Component to move/scale/rotate, or a Text/Image/SpriteRenderer/
/// SkeletonAnimation/SkeletonGraphic to fade. A ref CoroutineHandle is a handle slot of a unit:
/// the action moves the object that owns that slot and writes its handle into it.
/// In this code MoveBy/MoveByLocal go to an absolute position and MoveTo moves by an offset
/// (TitleMgr.GameStartBtn/BackBtn, Merchant, WinRecord, DeathEffect). An action stops by itself
/// when its target is destroyed. _RT and FadeOutR run on unscaled time.
/// </summary>
public class CocosFunc : MonoBehaviour
{
    /// <summary>
    /// Time scale the game goes back to after a pause or the drag slow-motion.
    /// </summary>
    public float SaveTimeScale = 1f;

    // Last alpha set on each skeleton (Spine gives no alpha to read back).
    private static Dictionary<object, float> Dic_Alpha = new Dictionary<object, float>();
    // Running fade per target, so a new fade replaces the old one.
    private static Dictionary<object, CoroutineHandle> Dic_Fade = new Dictionary<object, CoroutineHandle>();
    /// <summary>
    /// Per-type cache of CoroutineHandle fields for OwnerOf, filled on the first lookup of each
    /// type.
    /// </summary>
    private static Dictionary<Type, FieldInfo[]> Dic_HandleField = new Dictionary<Type, FieldInfo[]>();

    /// <summary>
    /// Callers that go through Func.Instance.cocos2d reach this component only after this Awake has
    /// run.
    /// </summary>
    private void Awake()
    {
        // Nothing else registers it; OpeningShow uses Func.cocos2d in the title scene too.
        Func.Instance.cocos2d = this;
    }

    #region Move
    public CoroutineHandle MoveBy<T>(Vector2 pos, float time, ref T target)
    {
        // acc 0 gives linear motion to the absolute world position pos.
        return MoveBy(pos, time, 0, ref target);
    }

    public CoroutineHandle MoveBy<T>(Vector2 pos, float time, int acc, ref T target)
    {
        Transform tf = GetTf(ref target);
        // Goes to pos in world space (MoveC with relative false), with acc passed to Ease; z never
        // changes.
        return Store(ref target, Timing.RunCoroutine(MoveC(tf, pos, false, time, acc, false, false)));
    }

    public CoroutineHandle MoveTo<T>(Vector2 dis, float time, ref T target)
    {
        Transform tf = GetTf(ref target);
        // relative true makes the end point the start plus dis: from (2, 1) with dis (3, 0) the
        // move ends at (5, 1).
        return Store(ref target, Timing.RunCoroutine(MoveC(tf, dis, true, time, 0, false, false)));
    }

    public CoroutineHandle MoveByLocal<T>(Vector2 pos, float time, ref T target)
    {
        Transform tf = GetTf(ref target);
        // Like MoveBy, but on localPosition, so pos is in the parent's space.
        return Store(ref target, Timing.RunCoroutine(MoveC(tf, pos, false, time, 0, true, false)));
    }

    public CoroutineHandle MoveByLocal_RT<T>(Vector2 pos, float time, ref T target)
    {
        Transform tf = GetTf(ref target);
        // The same local move on Time.unscaledDeltaTime, so it keeps going at time scale 0.
        return Store(ref target, Timing.RunCoroutine(MoveC(tf, pos, false, time, 0, true, true)));
    }

    /// <summary>
    /// Endless walk: moves by velocity every time seconds until killed.
    /// </summary>
    public CoroutineHandle MoveToR_Loop<T>(Vector2 velocity, float time, ref T target)
    {
        MoveInfo info = NewMoveInfo(GetTf(ref target), 4, time);
        // Speed is per second: velocity (2, 0) with time 0.5 gives 4 units a second. MoveInfoC
        // moves x and y by it each frame until end is set.
        info.Speed = velocity * (1f / time);
        return Store(ref target, Timing.RunCoroutine(MoveInfoC(info)));
    }

    public CoroutineHandle MoveTo_Loop_PosX<T>(Vector2 velocity, float time, ref T target)
    {
        MoveInfo info = NewMoveInfo(GetTf(ref target), 3, time);
        // posXY 3 moves x only; y stays where it is.
        info.Speed = velocity * (1f / time);
        return Store(ref target, Timing.RunCoroutine(MoveInfoC(info)));
    }

    /// <summary>
    /// Looping walk along x (posXY 3): Speed = velocity / time per second; a caller may change
    /// Speed while it runs and stops it with end.
    /// </summary>
    public MoveInfo T_MoveTo_Loop_PosX<T>(Vector2 velocity, float time, ref T target)
    {
        MoveInfo info = NewMoveInfo(GetTf(ref target), 3, time);
        info.Speed = velocity * (1f / time);
        // The handle still goes to a slot target, but the caller gets the MoveInfo, to change
        // Speed or set end.
        Store(ref target, Timing.RunCoroutine(MoveInfoC(info)));
        return info;
    }

    /// <summary>
    /// Move to pos.x over time (posXY 1); y is left alone. end turns true on arrival.
    /// </summary>
    public MoveInfo T_MoveByPosX<T>(Vector2 pos, float time, ref T target)
    {
        return T_MoveTarget(pos, time, 1, ref target);
    }

    /// <summary>
    /// Move to pos (x and y) over time (posXY 2).
    /// </summary>
    public MoveInfo T_MoveBy<T>(Vector2 pos, float time, ref T target)
    {
        return T_MoveTarget(pos, time, 2, ref target);
    }

    private MoveInfo T_MoveTarget<T>(Vector2 pos, float time, int posXY, ref T target)
    {
        // Distance is measured from the world position, as info.local stays false. From x 1 to
        // pos.x 5 over 2 s gives Speed.x 2; with time 0 Speed is zero and MoveInfoC snaps to pos
        // at once. posXY 1 ignores Speed.y.
        MoveInfo info = NewMoveInfo(GetTf(ref target), posXY, time);
        info.end_pos = pos;
        if (info.tf != null)
        {
            Vector3 p = info.tf.position;
            info.dis_pos = new Vector2(pos.x - p.x, pos.y - p.y);
            info.Speed = time > 0 ? info.dis_pos * (1f / time) : new Vector2(0, 0);
        }
        Store(ref target, Timing.RunCoroutine(MoveInfoC(info)));
        return info;
    }

    private MoveInfo NewMoveInfo(Transform tf, int posXY, float time)
    {
        MoveInfo info = new MoveInfo();
        info.tf = tf;
        info.obj = tf != null ? tf.gameObject : null;
        info.posXY = posXY;
        info.time = time;
        info.save_time = 0;
        // A null transform marks the info ended at once, so the coroutine exits on its first check
        // and callers polling end see true.
        info.end = tf == null;
        return info;
    }

    IEnumerator<float> MoveC(Transform tf, Vector2 v, bool relative, float time, int acc, bool local, bool real)
    {
        if (tf == null) yield break;
        // Position changes begin only after one frame has passed.
        Vector3 start = local ? tf.localPosition : tf.position;
        Vector2 end = relative ? new Vector2(start.x + v.x, start.y + v.y) : v;
        float t = 0;
        while (t < time)
        {
            yield return Timing.WaitForOneFrame;
            if (tf == null) yield break;
            t += Dt(real);
            // The ratio is clamped to 1 so a long frame cannot overshoot. With time 0 or less the
            // loop never runs and only the final snap applies.
            float r = Ease(t >= time ? 1f : t / time, acc);
            SetXY(tf, local, start.x + (end.x - start.x) * r, start.y + (end.y - start.y) * r);
        }
        // The final snap lands exactly on end, whatever rounding the steps left.
        SetXY(tf, local, end.x, end.y);
    }

    /// <summary>
    /// posXY 1: move x to end_pos.x; 2: move to end_pos; 3: endless x walk; 4: endless xy walk.
    /// </summary>
    IEnumerator<float> MoveInfoC(MoveInfo info)
    {
        // A timed move with time 0 or less is placed at once and never waits a frame.
        if (info.posXY <= 2 && info.time <= 0 && info.tf != null)
        {
            SetXY(info.tf, info.local, info.end_pos.x, info.posXY == 2 ? info.end_pos.y : info.tf.position.y);
            info.end = true;
        }
        while (!info.end)
        {
            yield return Timing.WaitForOneFrame;
            // If a caller set end during the frame, the move stops before it steps again.
            if (info.end) yield break;
            if (info.tf == null)
            {
                info.end = true;
                yield break;
            }
            float dt = Dt(info.real);
            Vector3 p = info.local ? info.tf.localPosition : info.tf.position;
            if (info.posXY <= 2)
            {
                info.save_time += dt;
                // On arrival the target is snapped to end_pos rather than stepped, so no overshoot
                // remains. Only posXY 1 and 2 count save_time; walks 3 and 4 never end by
                // themselves.
                if (info.save_time >= info.time)
                {
                    SetXY(info.tf, info.local, info.end_pos.x, info.posXY == 2 ? info.end_pos.y : p.y);
                    info.end = true;
                    yield break;
                }
            }
            // y follows Speed only for posXY 2 and 4; posXY 1 and 3 keep the current y.
            float y = (info.posXY == 2 || info.posXY == 4) ? p.y + info.Speed.y * dt : p.y;
            SetXY(info.tf, info.local, p.x + info.Speed.x * dt, y);
        }
    }
    #endregion

    #region Bezier
    public CoroutineHandle BezierMove<T>(float time, Vector3 p0, Vector3 p1, Vector3 p2, ref T target)
    {
        // Quadratic curve: p2 is passed again as p3, which BezierC ignores when cubic is false.
        return Bezier(time, p0, p1, p2, p2, false, 0, false, false, ref target).Handle;
    }

    public CoroutineHandle BezierMove<T>(float time, Vector3 p0, Vector3 p1, Vector3 p2, int acc, ref T target)
    {
        return Bezier(time, p0, p1, p2, p2, false, acc, false, false, ref target).Handle;
    }

    public CoroutineHandle BezierMove<T>(float time, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, ref T target)
    {
        return Bezier(time, p0, p1, p2, p3, true, 0, false, false, ref target).Handle;
    }

    public CoroutineHandle BezierMove<T>(float time, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, int acc, ref T target)
    {
        return Bezier(time, p0, p1, p2, p3, true, acc, false, false, ref target).Handle;
    }

    /// <summary>
    /// Returns the BezierInfo instead, so a caller can read temp_pos or save_time, or set end.
    /// </summary>
    public BezierInfo T_BezierMove<T>(float time, Vector3 p0, Vector3 p1, Vector3 p2, ref T target)
    {
        return Bezier(time, p0, p1, p2, p2, false, 0, false, false, ref target).Info;
    }

    public CoroutineHandle BezierMoveLocal<T>(float time, Vector3 p0, Vector3 p1, Vector3 p2, ref T target)
    {
        return Bezier(time, p0, p1, p2, p2, false, 0, true, false, ref target).Handle;
    }

    public CoroutineHandle BezierMoveLocal<T>(float time, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, ref T target)
    {
        return Bezier(time, p0, p1, p2, p3, true, 0, true, false, ref target).Handle;
    }

    public CoroutineHandle BezierMoveLocal_RT<T>(float time, Vector3 p0, Vector3 p1, Vector3 p2, ref T target)
    {
        return Bezier(time, p0, p1, p2, p2, false, 0, true, true, ref target).Handle;
    }

    /// <summary>
    /// Carries both results out of Bezier so each overload picks the one it returns.
    /// </summary>
    private struct BezierRun
    {
        public BezierInfo Info;
        public CoroutineHandle Handle;
    }

    private BezierRun Bezier<T>(float time, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, bool cubic, int acc, bool local, bool real, ref T target)
    {
        BezierInfo info = new BezierInfo();
        info.tf = GetTf(ref target);
        info.p0 = p0; info.p1 = p1; info.p2 = p2; info.p3 = p3;
        info.AccLevel = acc;
        info.time = time;
        info.local = local;
        info.real = real;
        // A null target starts the info ended, so BezierC exits without waiting.
        info.end = info.tf == null;
        BezierRun run;
        run.Info = info;
        run.Handle = Store(ref target, Timing.RunCoroutine(BezierC(info, cubic)));
        return run;
    }

    IEnumerator<float> BezierC(BezierInfo info, bool cubic)
    {
        while (!info.end)
        {
            // The object is not first put at p0. After one frame it is set to the curve point for
            // that frame's r, which is near p0 when time is long.
            yield return Timing.WaitForOneFrame;
            if (info.end) yield break;
            if (info.tf == null)
            {
                info.end = true;
                yield break;
            }
            info.save_time += Dt(info.real);
            // r is the elapsed fraction, forced to 1 when time is 0 or less or has run out, then
            // eased by AccLevel.
            float r = info.time <= 0 || info.save_time >= info.time ? 1f : info.save_time / info.time;
            r = Ease(r, info.AccLevel);
            float u = 1f - r;
            // Bernstein weights: at r 0.5 the quadratic point is 0.25 p0 + 0.5 p1 + 0.25 p2, and
            // the cubic point is 0.125 p0 + 0.375 p1 + 0.375 p2 + 0.125 p3.
            if (cubic)
                info.temp_pos = info.p0 * (u * u * u) + info.p1 * (3f * u * u * r) + info.p2 * (3f * u * r * r) + info.p3 * (r * r * r);
            else
                info.temp_pos = info.p0 * (u * u) + info.p1 * (2f * u * r) + info.p2 * (r * r);
            if (info.local) info.tf.localPosition = info.temp_pos;
            else info.tf.position = info.temp_pos;
            // end turns true on the frame that reaches r 1, so a watcher sees end with the object
            // at p2 or p3.
            if (info.save_time >= info.time) info.end = true;
        }
    }
    #endregion

    #region Scale / Rotation
    public CoroutineHandle ScaleTo<T>(float time, Vector2 scale, ref T target)
    {
        // Scales x and y from the current localScale over time; z keeps its value.
        return Store(ref target, Timing.RunCoroutine(ScaleC(GetTf(ref target), scale, time, false)));
    }

    public CoroutineHandle ScaleTo_RT<T>(float time, Vector2 scale, ref T target)
    {
        return Store(ref target, Timing.RunCoroutine(ScaleC(GetTf(ref target), scale, time, true)));
    }

    IEnumerator<float> ScaleC(Transform tf, Vector2 scale, float time, bool real)
    {
        if (tf == null) yield break;
        Vector3 s = tf.localScale;
        float t = 0;
        while (t < time)
        {
            yield return Timing.WaitForOneFrame;
            if (tf == null) yield break;
            t += Dt(real);
            // Linear, with no easing; the last assignment sets the exact target scale.
            float r = t >= time ? 1f : t / time;
            tf.localScale = new Vector3(s.x + (scale.x - s.x) * r, s.y + (scale.y - s.y) * r, s.z);
        }
        tf.localScale = new Vector3(scale.x, scale.y, s.z);
    }

    public CoroutineHandle RotationTo<T>(float time, Vector3 angle, ref T target)
    {
        RotInfo info = NewRotInfo(GetTf(ref target), time, angle, false, false);
        return Store(ref target, Timing.RunCoroutine(RotC(info)));
    }

    public RotInfo T_RotationTo<T>(float time, Vector3 angle, ref T target)
    {
        // Returns the RotInfo so a caller can stop the turn with end.
        RotInfo info = NewRotInfo(GetTf(ref target), time, angle, false, false);
        Store(ref target, Timing.RunCoroutine(RotC(info)));
        return info;
    }

    public CoroutineHandle RotationBy<T>(float time, Vector3 angle, ref T target)
    {
        RotInfo info = NewRotInfo(GetTf(ref target), time, angle, true, false);
        return Store(ref target, Timing.RunCoroutine(RotC(info)));
    }

    public CoroutineHandle RotationBy_RT<T>(float time, Vector3 angle, ref T target)
    {
        RotInfo info = NewRotInfo(GetTf(ref target), time, angle, true, true);
        return Store(ref target, Timing.RunCoroutine(RotC(info)));
    }

    /// <summary>
    /// RotationTo turns the short way to the euler angle; RotationBy turns by it.
    /// </summary>
    private RotInfo NewRotInfo(Transform tf, float time, Vector3 angle, bool relative, bool real)
    {
        RotInfo info = new RotInfo();
        info.tf = tf;
        info.time = time;
        info.real = real;
        info.end = tf == null;
        if (tf == null) return info;
        info.Start_A = tf.localEulerAngles;
        // RotationTo wraps each axis difference into -180..180. From z 350 to 10, the difference
        // -340 wraps to 20, so Angle is 370, which End_Q makes equal to 10.
        Vector3 d = relative ? angle : new Vector3(Wrap(angle.x - info.Start_A.x), Wrap(angle.y - info.Start_A.y), Wrap(angle.z - info.Start_A.z));
        info.Angle = info.Start_A + d;
        // Speed_A is in degrees per second; with time 0 it is the whole turn and RotC finishes at
        // once.
        info.Speed_A = time > 0 ? d / time : d;
        info.End_Q = Quaternion.Euler(info.Angle);
        return info;
    }

    IEnumerator<float> RotC(RotInfo info)
    {
        while (!info.end)
        {
            // With time 0 or less no frame is waited, so the turn completes within the call.
            if (info.time > 0) yield return Timing.WaitForOneFrame;
            if (info.end) yield break;
            if (info.tf == null)
            {
                info.end = true;
                yield break;
            }
            info.save_time += Dt(info.real);
            if (info.save_time >= info.time)
            {
                // The last step uses End_Q so the turn ends on the exact angle.
                info.tf.localRotation = info.End_Q;
                info.end = true;
                yield break;
            }
            // Euler angles grow linearly from Start_A rather than by quaternion interpolation.
            info.tf.localRotation = Quaternion.Euler(info.Start_A + info.Speed_A * info.save_time);
        }
    }
    #endregion

    #region Fade
    /// <summary>
    /// Alpha from 0 up to rate over time.
    /// </summary>
    public CoroutineHandle FadeIn<T>(float time, float rate, ref T target)
    {
        // Sets alpha to 0 first, then raises it linearly to rate.
        return Fade(target, 0f, rate, time, false, null, null);
    }

    public CoroutineHandle FadeIn_RT<T>(float time, float rate, ref T target)
    {
        return Fade(target, 0f, rate, time, true, null, null);
    }

    /// <summary>
    /// Alpha down to 0 over time, from rate when rate is above 0 (pooled effects pass 1 to start
    /// opaque again), otherwise from the current alpha.
    /// </summary>
    public CoroutineHandle FadeOut<T>(float time, float rate, ref T target)
    {
        // FadeOut(0.5, 1, ...) starts fully opaque, while FadeOut(0.5, 0, ...) starts from
        // whatever GetAlpha reads.
        return Fade(target, rate > 0 ? rate : GetAlpha(target), 0f, time, false, null, null);
    }

    public CoroutineHandle FadeOutR<T>(float time, float rate, ref T target)
    {
        return Fade(target, rate > 0 ? rate : GetAlpha(target), 0f, time, true, null, null);
    }

    public SpineInfo T_FadeIn<T>(float time, float rate, ref T target)
    {
        // NewSpineInfo casts the target to both skeleton types, leaving whichever does not match
        // null. Any other target still fades, with the info only reporting progress.
        SpineInfo info = NewSpineInfo(target, 0f, rate, time, true);
        Fade(target, 0f, rate, time, false, null, info);
        return info;
    }

    public SpineInfo T_FadeOut(float time, float rate, ref SkeletonAnimation target)
    {
        float from = rate > 0 ? rate : GetAlpha(target);
        SpineInfo info = NewSpineInfo(target, from, 0f, time, false);
        Fade(target, from, 0f, time, false, null, info);
        return info;
    }

    public SpInfo T_FadeOut(float time, float rate, ref SpriteRenderer target)
    {
        SpInfo info = new SpInfo();
        info.sp = target;
        // save_rate holds the start alpha and rate the end alpha 0, the same layout as SpineInfo.
        info.save_rate = rate > 0 ? rate : GetAlpha(target);
        info.rate = 0f;
        info.time = time;
        Fade(target, info.save_rate, 0f, time, false, info, null);
        return info;
    }

    private SpineInfo NewSpineInfo(object target, float from, float to, float time, bool fadeIn)
    {
        SpineInfo info = new SpineInfo();
        info.skel = target as SkeletonAnimation;
        info.gra = target as SkeletonGraphic;
        info.save_rate = from;
        info.rate = to;
        info.time = time;
        info.Fade = fadeIn;
        return info;
    }

    private CoroutineHandle Fade(object target, float from, float to, float time, bool real, SpInfo sp, SpineInfo spine)
    {
        // A destroyed or null target gets a default handle and no coroutine.
        if (!Alive(target)) return new CoroutineHandle();
        CoroutineHandle old;
        // Dic_Fade is static and keyed by target, so a new fade on the same object cancels the
        // running one started from any CocosFunc.
        if (Dic_Fade.TryGetValue(target, out old)) Timing.KillCoroutines(old);
        CoroutineHandle h = Timing.RunCoroutine(FadeC(target, from, to, time, real, sp, spine));
        Dic_Fade[target] = h;
        return h;
    }

    IEnumerator<float> FadeC(object target, float from, float to, float time, bool real, SpInfo sp, SpineInfo spine)
    {
        // The start alpha is applied before the first frame wait, while moves change nothing until
        // a frame has passed.
        SetAlpha(target, from);
        float t = 0;
        while (t < time)
        {
            yield return Timing.WaitForOneFrame;
            // Setting end on the SpInfo or SpineInfo stops the fade at its current alpha.
            if ((sp != null && sp.end) || (spine != null && spine.end)) yield break;
            if (!Alive(target)) yield break;
            t += Dt(real);
            if (sp != null) sp.save_time = t;
            if (spine != null) spine.save_time = t;
            SetAlpha(target, from + (to - from) * (t >= time ? 1f : t / time));
        }
        SetAlpha(target, to);
        // A fade killed by a newer one on the same target never reaches here, so its info's end
        // stays false.
        if (sp != null) sp.end = true;
        if (spine != null) spine.end = true;
    }

    private static bool Alive(object o)
    {
        // The cast plus Unity's overloaded == makes a destroyed Unity object count as dead; any
        // non-null plain object counts as alive.
        UnityEngine.Object uo = o as UnityEngine.Object;
        return uo != null || (o != null && !(o is UnityEngine.Object));
    }

    private static float GetAlpha(object o)
    {
        if (!Alive(o)) return 1f;
        if (o is SpriteRenderer) return ((SpriteRenderer)o).color.a;
        if (o is Graphic) return ((Graphic)o).color.a;
        float a;
        // Skeletons report the last alpha SetAlpha stored, or 1 if none was stored. Other types
        // fall back to a public color property, then to 1.
        if (o is SkeletonRenderer) return Dic_Alpha.TryGetValue(o, out a) ? a : 1f;
        PropertyInfo p = o.GetType().GetProperty("color");
        if (p != null && p.PropertyType == typeof(Color)) return ((Color)p.GetValue(o)).a;
        return 1f;
    }

    private static void SetAlpha(object o, float a)
    {
        if (!Alive(o)) return;
        if (o is SpriteRenderer)
        {
            SpriteRenderer s = (SpriteRenderer)o;
            Color c = s.color;
            s.color = new Color(c.r, c.g, c.b, a);
        }
        else if (o is Graphic)
        {
            // Graphic covers UI Text and Image.
            Graphic g = (Graphic)o;
            Color c = g.color;
            g.color = new Color(c.r, c.g, c.b, a);
        }
        else if (o is SkeletonRenderer)
        {
            ((SkeletonRenderer)o).skeleton.SetColor(new Color(1f, 1f, 1f, a));
            // The skeleton color is set to white with the new alpha, so any earlier tint is
            // replaced; the alpha is recorded for GetAlpha.
            Dic_Alpha[o] = a;
        }
        else
        {
            PropertyInfo p = o.GetType().GetProperty("color");
            if (p != null && p.PropertyType == typeof(Color) && p.CanWrite)
            {
                Color c = (Color)p.GetValue(o);
                p.SetValue(o, new Color(c.r, c.g, c.b, a));
            }
        }
    }
    #endregion

    #region Camera / Text
    /// <summary>
    /// After delay, takes the camera's orthographicSize to size over time (scaled time).
    /// </summary>
    public CoroutineHandle CameraZoomIn(float size, float delay, float time)
    {
        // Camera.main is looked up at the call, not when the delay ends.
        return Timing.RunCoroutine(ZoomC(Camera.main, size, delay, time));
    }

    public CoroutineHandle CameraZoomIn(float size, float delay, float time, ref Camera cam)
    {
        return Timing.RunCoroutine(ZoomC(cam, size, delay, time));
    }

    IEnumerator<float> ZoomC(Camera cam, float size, float delay, float time)
    {
        if (delay > 0) yield return Timing.WaitForSeconds(delay);
        if (cam == null) yield break;
        // The starting size is read after the delay, so a zoom that ran during the wait is taken
        // into account.
        float s = cam.orthographicSize;
        float t = 0;
        while (t < time)
        {
            yield return Timing.WaitForOneFrame;
            if (cam == null) yield break;
            t += Timing.DeltaTime;
            cam.orthographicSize = s + (size - s) * (t >= time ? 1f : t / time);
        }
        cam.orthographicSize = size;
    }

    /// <summary>
    /// Types str into txt one character every speed seconds of unscaled time; a rich-text tag
    /// comes out whole.
    /// </summary>
    public CoroutineHandle TypingEffect_RT2(string str, float speed, ref Text txt)
    {
        return Timing.RunCoroutine(TypingC(str, speed, txt));
    }

    IEnumerator<float> TypingC(string str, float speed, Text txt)
    {
        // str and txt are checked once; the text is cleared before the first character appears.
        if (txt == null || str == null) yield break;
        txt.text = string.Empty;
        int i = 0;
        float t = 0;
        while (i < str.Length)
        {
            yield return Timing.WaitForOneFrame;
            if (txt == null) yield break;
            t += Time.unscaledDeltaTime;
            // Several characters can come out in one long frame: at speed 0.05, a 0.12 s frame
            // shows two and carries 0.02 s over.
            while (t >= speed && i < str.Length)
            {
                t -= speed;
                if (str[i] == '<')
                {
                    int close = str.IndexOf('>', i);
                    // A tag counts as one step: typing "a<b>c" shows "a", then "a<b>", then
                    // "a<b>c". A '<' with no closing '>' counts as one character.
                    i = close < 0 ? i + 1 : close + 1;
                }
                else
                {
                    i++;
                }
                // With speed 0 or less the whole string appears in the first frame.
                if (speed <= 0) i = str.Length;
            }
            txt.text = str.Substring(0, i);
        }
    }
    #endregion

    #region Target
    private static float Dt(bool real)
    {
        // real true ignores Time.timeScale, so pauses and slow motion do not slow the action.
        return real ? Time.unscaledDeltaTime : Timing.DeltaTime;
    }

    /// <summary>
    /// acc 0 linear, above 0 slows into the end, below 0 speeds up from the start.
    /// </summary>
    private static float Ease(float r, int acc)
    {
        // For acc 1 at r 0.5 this gives 1 - 0.5^2 = 0.75; for acc -1 it gives 0.5^2 = 0.25. Both
        // keep 0 at 0 and 1 at 1.
        if (acc > 0) return 1f - (float)Math.Pow(1f - r, acc + 1);
        if (acc < 0) return (float)Math.Pow(r, 1 - acc);
        return r;
    }

    private static float Wrap(float a)
    {
        // The remainder keeps its sign, so the two folds bring it into -180..180: 190 becomes -170
        // and -200 becomes 160.
        a %= 360f;
        if (a > 180f) a -= 360f;
        if (a < -180f) a += 360f;
        return a;
    }

    private static void SetXY(Transform tf, bool local, float x, float y)
    {
        if (local)
        {
            Vector3 p = tf.localPosition;
            tf.localPosition = new Vector3(x, y, p.z);
        }
        else
        {
            Vector3 p = tf.position;
            tf.position = new Vector3(x, y, p.z);
        }
    }

    private static Transform GetTf<T>(ref T target)
    {
        object o = target;
        if (o is GameObject)
        {
            GameObject go = (GameObject)o;
            // Compared with Unity's ==, so a destroyed GameObject or Component yields null and the
            // action ends at once.
            return go != null ? go.transform : null;
        }
        if (o is Component)
        {
            Component c = (Component)o;
            return c != null ? c.transform : null;
        }
        if (o is CoroutineHandle)
        {
            // Unsafe.As reinterprets the ref as a CoroutineHandle ref without copying, so OwnerOf
            // marks the caller's own field.
            return OwnerOf(ref Unsafe.As<T, CoroutineHandle>(ref target));
        }
        // Any other target type gives no transform, and the action ends without moving anything.
        return null;
    }

    /// <summary>
    /// A ref CoroutineHandle target is the slot that receives the action's handle.
    /// </summary>
    private static CoroutineHandle Store<T>(ref T target, CoroutineHandle handle)
    {
        // The slot is written only when T is exactly CoroutineHandle; other targets are left
        // untouched.
        if (typeof(T) == typeof(CoroutineHandle))
        {
            Unsafe.As<T, CoroutineHandle>(ref target) = handle;
        }
        return handle;
    }

    /// <summary>
    /// Finds the component whose field is this handle slot (a unit's _corMove/_corBlink) by
    /// marking the slot with a fresh handle, and returns that component's transform.
    /// </summary>
    private static Transform OwnerOf(ref CoroutineHandle slot)
    {
        // The slot's value is saved and restored around the search, so the caller's field holds
        // the mark only while this method runs.
        CoroutineHandle save = slot;
        // A newly started coroutine supplies a new handle value to mark the slot with.
        CoroutineHandle mark = Timing.RunCoroutine(MarkC());
        slot = mark;
        Transform found = null;
        // FindObjectsOfType walks every active behaviour in the scene, so a handle-slot target
        // costs a full scan per action. A slot in an inactive object, or in no component, gives
        // null.
        foreach (MonoBehaviour mb in FindObjectsOfType<MonoBehaviour>())
        {
            FieldInfo[] fields = HandleFields(mb.GetType());
            for (int i = 0; i < fields.Length; i++)
            {
                // Equals compares the boxed field value with the mark.
                if (mark.Equals(fields[i].GetValue(mb)))
                {
                    found = mb.transform;
                    break;
                }
            }
            if (found != null) break;
        }
        slot = save;
        // The mark coroutine is killed right away; it only waits a frame and does nothing.
        Timing.KillCoroutines(mark);
        return found;
    }

    static IEnumerator<float> MarkC()
    {
        yield return Timing.WaitForOneFrame;
    }

    private static FieldInfo[] HandleFields(Type type)
    {
        FieldInfo[] fields;
        if (Dic_HandleField.TryGetValue(type, out fields)) return fields;
        List<FieldInfo> list = new List<FieldInfo>();
        // Walks base types up to, but not including, MonoBehaviour. DeclaredOnly lists each
        // inherited field once, private ones included.
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.FieldType == typeof(CoroutineHandle)) list.Add(f);
            }
        }
        fields = list.ToArray();
        // Cached per concrete type, so reflection runs once per type.
        Dic_HandleField[type] = fields;
        return fields;
    }
    #endregion
}
