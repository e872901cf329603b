/*
 * Plain mutable state records for rotation, Bezier path, sprite, Spine and move tweens; none of
 * them contains any logic. Each pairs a target with a duration in time and elapsed time in
 * save_time, and each carries an end flag. Because they are classes, every holder of the same
 * instance sees the same updated values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MEC;
using UnityEngine.Video;
using Spine;
using Spine.Unity;
using DG.Tweening;

public class RotInfo
{
    public float time;
    public float save_time;
    public Vector3 Angle;
    public Transform tf;
    public Vector3 Speed_A;
    public Quaternion End_Q;
    public Vector3 Start_A;
    public bool real;
    public bool end;
}


public class BezierInfo
{
    /// <summary>
    /// Holds the target transform and four control points p0 to p3, with temp_pos as working
    /// storage.
    /// </summary>
    public Transform tf;
    public Vector3 p0;
    public Vector3 p1;
    public Vector3 p2;
    public Vector3 p3;
    public Vector3 temp_pos;
    public int AccLevel;
    public float time;
    public float save_time;
    public bool local;
    public bool real;
    public bool end;
}

public class SpInfo
{
    public SpriteRenderer sp;
    public float rate;
    public float time;
    public float save_time;
    public float save_rate;
    public bool end;
}

public class SpineInfo
{
    /// <summary>
    /// Holds either a SkeletonAnimation or a SkeletonGraphic target, plus rate values and a Fade
    /// flag.
    /// </summary>
    public SkeletonAnimation skel;
    public SkeletonGraphic gra;
    public float rate;

    public float save_rate;
    public float time;
    public float save_time;
    public bool end;
    public bool Fade;
}

public class MoveInfo
{
    public GameObject obj;
    public Transform tf;
    public Vector2 dis_pos;
    public Vector2 end_pos;

    public float time;
    public Vector2 Speed;
    public Vector3 Vec3_temp;
    public float save_time;
    public int AccLevel;
    public bool local;
    public bool real;
    public int posXY;
    public bool end;
}
