/*
 * Drives the camera rig as a singleton that is built on first access from GameRunObj's camRoot
 * child and its Main Camera child. Its rest position is fitted to the screen aspect ratio. The
 * root object holds the rest pose and takes the tweened moves and the shake. The child camera
 * holds a small offset and rotation driven by the accelerometer coroutine, which GravityAccEnable
 * starts, or stops and resets. This class is not a MonoBehaviour, so its IEnumerator methods only
 * run when some MonoBehaviour passes them to StartCoroutine.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 获取摄像机晃动适配
/// </summary>
public class CameraHelper
{
    #region const_val
    // 特效用
    private const float DefaultVal_ShakeAni = 0.4f;
    /// <summary>
    /// Seconds the shake takes to bounce the root back to its rest position.
    /// </summary>
    private const float DefaultTime_ShakeAni = 0.2f;
    /// <summary>
    /// Seconds each leg of a move tween lasts; the move coroutines also wait exactly this long
    /// after starting each leg.
    /// </summary>
    private const float DefaultTime_MoveAni_Move = 0.4f;
    /// <summary>
    /// Default hold time at the move target; with two 0.4 s legs, a default move lasts 3.8 s in
    /// total.
    /// </summary>
    private const float DefaultTime_MoveAni_Move_Wait = 3f;
    #endregion

    #region public_val
    #endregion

    #region private_val
    private GameObject cam_root_obj;
    private Transform cam_trans;
    /// <summary>
    /// Rest local position of the root, set once in LoadGame from the aspect ratio; Init, Shake and
    /// every move-back tween return to it.
    /// </summary>
    private Vector3 cam_root_begin_localPos;
    /// <summary>
    /// Rest Euler angles, which Init applies as a world rotation rather than a local one.
    /// </summary>
    private readonly Vector3 cam_root_begin_loaclEul = new Vector3(28, 0, 0);
    /// <summary>
    /// Target pose used by MoveAndRotate; CameraMoveAndRotate takes its target as arguments
    /// instead.
    /// </summary>
    private readonly Vector3 cam_root_targ_localPos = new Vector3(0, 8.3f, -11.1f);
    private readonly Vector3 cam_root_targ_localEul = new Vector3(38.5f, 0, 0);

    /// <summary>
    /// Loop condition of the accelerometer coroutine; only GravityAccEnable changes it.
    /// </summary>
    private bool acc_enable = false;
    /// <summary>
    /// Number of samples folded into acc_val_average, so the average covers every frame since
    /// enabling, not a sliding window.
    /// </summary>
    private long acc_count_update = 0;
    //当前重力加速度传感器数值
    private Vector3 acc_val_curr = Vector3.zero;
    //记录开始游戏后所有acc数值的平均值
    private Vector3 acc_val_average = Vector3.zero;
    //记录开始游戏后acc数值的总和
    private Vector3 acc_val_sum = Vector3.zero;
    //当前重力加速度传感器数值与记录平均值之差
    private Vector3 acc_val_delta = Vector3.zero;
    //当前移动方向
    private Vector3 acc_direction_curr = Vector3.zero;
    //移动速度
    private float acc_move_speed = 12.18f;
    //镜头偏移极值x
    private float acc_max_val_x = 0.314f;
    //镜头偏移极值y
    private float acc_max_val_y = 0.314f;
    //镜头旋转极值x
    private float acc_max_rot_x = 0.618f;
    //镜头旋转极值y
    private float acc_max_rot_y = 0.618f;
    #endregion

    #region private_func
    /// <summary>
    /// Private, so the only instance is the one LoadGame creates.
    /// </summary>
    private CameraHelper() { }
    #endregion

    #region self
    private static CameraHelper self = null;

    /// <summary>
    /// Needs at least five entries in this order: move speed, x and y offset limits, x and y
    /// rotation limits; a shorter array throws. A running coroutine picks the new values up on its
    /// next frame.
    /// </summary>
    public void SetVals(float[] arr)
    {
        acc_move_speed = arr[0];
        acc_max_val_x = arr[1];
        acc_max_val_y = arr[2];
        acc_max_rot_x = arr[3];
        acc_max_rot_y = arr[4];
    }

    public static CameraHelper Self
    {

        get
        {
            // Lazy creation means GameRunObj.Self must already be set, with its camRoot children,
            // before the first access.
            if (self == null)
            {
                LoadGame();
            }
            return self;
        }
    }

    private static CameraHelper LoadGame()
    {
        if (self == null)
        {
            self = new CameraHelper();
            // Transform.Find takes a path relative to GameRunObj's transform; a missing child
            // makes these lines throw.
            self.cam_root_obj = GameRunObj.Self.Tranself.Find("camRoot").gameObject;
            self.cam_trans = GameRunObj.Self.Tranself.Find("camRoot/Main Camera");
            float ww = Screen.width;
            float hh = Screen.height;
            float ratio = ww / hh;
            // InverseLerp clamps to 0..1: 16:9 gives 0 and (0,7,-12.7), 4:3 gives 1 and
            // (0,9,-15.7), and 3:2 gives about 0.625 and (0,8.25,-14.575). Wider than 16:9 stays
            // at 0, and narrower than 4:3 stays at 1.
            float range02 = Mathf.InverseLerp(16f / 9f, 4f / 3f, ratio);
            self.cam_root_begin_localPos = Vector3.Lerp(new Vector3(0, 7, -12.7f), new Vector3(0, 9, -15.7f), range02);
            self.Init();  
            self.GravityAccEnable(false);
        }
        return self;
    }

    /// <summary>
    /// Only drops the static reference; the scene objects keep their pose, and the next Self access
    /// builds a fresh instance that re-reads the screen size.
    /// </summary>
    public static void UnloadGame()
    {
        if (self != null)
        {
            self = null;
        }
    }

    /// <summary>
    /// Runs one step per frame until acc_enable turns false. Each step compares the sensor to its
    /// running average, nudges the child camera against that difference, clamps the offset, and
    /// tilts the camera in proportion to the clamped offset.
    /// </summary>
    public IEnumerator updateCamPosByAcc()
    {
        while (acc_enable)
        {
            // Works from the child's current local position, so the movement builds up across
            // frames until it hits the clamp.
            Vector3 tmpPos = cam_trans.localPosition;
            float tmpx = 0;
            float tmpy = 0;
            //获取地球重力变量
            acc_val_curr = Input.acceleration;

            //把当前数值带入delta参数下
            acc_val_delta = acc_val_curr - acc_val_average;

            //当accelerometer.z < 0的情况下方向相反
            //获取数值赋值向量
            if (acc_val_curr.z < 0)
            {
                acc_direction_curr.x = acc_val_delta.x;
                acc_direction_curr.y = acc_val_delta.y;
                acc_direction_curr.z = 0;
            }
            else
            {
                acc_direction_curr.x = -acc_val_delta.x;
                acc_direction_curr.y = -acc_val_delta.y;
                acc_direction_curr.z = 0;
            }

            //向量结果计算
            //把数值相加
            acc_val_sum += acc_val_curr;
            //和的平均值
            acc_count_update++;
            // The average is updated after the delta is taken, so on the first frame the delta is
            // the full reading; after N frames the reference is the mean of all N readings, and a
            // steady tilt fades toward zero delta.
            acc_val_average = acc_val_sum / acc_count_update;

            //移动镜头
            tmpPos -= acc_direction_curr * Time.deltaTime * acc_move_speed;

            // Keeps the offset inside ±acc_max_val_x and ±acc_max_val_y; z is untouched because
            // the direction's z is always 0.
            if (tmpPos.x < -acc_max_val_x)
                tmpPos.x = -acc_max_val_x;
            if (tmpPos.x > acc_max_val_x)
                tmpPos.x = acc_max_val_x;
            if (tmpPos.y < -acc_max_val_y)
                tmpPos.y = -acc_max_val_y;
            if (tmpPos.y > acc_max_val_y)
                tmpPos.y = acc_max_val_y;
            cam_trans.localPosition = tmpPos;

            // The x offset sets yaw and the y offset sets pitch: with the defaults, x = 0.314 maps
            // to 1 and then to a yaw of -0.618, while y = 0 maps to 0.5 and then to a pitch of 0.
            tmpy = Mathf.InverseLerp(-acc_max_val_x, acc_max_val_x, tmpPos.x);
            tmpy = -Mathf.Lerp(-acc_max_rot_y, acc_max_rot_y, tmpy);
            tmpx = Mathf.InverseLerp(-acc_max_val_y, acc_max_val_y, tmpPos.y);
            tmpx = Mathf.Lerp(-acc_max_rot_x, acc_max_rot_x, tmpx);
            cam_trans.localRotation = Quaternion.Euler(tmpx, tmpy, 0);

            // Any plain value yielded from a Unity coroutine resumes it on the next frame.
            yield return 1;
        }
    }

    /// <summary>
    /// Puts the root at its rest pose and zeroes the child, clearing any accelerometer offset.
    /// </summary>
    public void Init()
    {
        cam_root_obj.transform.localPosition = cam_root_begin_localPos;
        cam_root_obj.transform.rotation = Quaternion.Euler(self.cam_root_begin_loaclEul);
        cam_trans.localPosition = Vector3.zero;
        cam_trans.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Acts only on a change of state. Enabling starts the coroutine on another object's
    /// StartCoroutine; disabling lets the loop end at its next check and snaps the child back to
    /// zero at once.
    /// </summary>
    public void GravityAccEnable(bool in_is_enable)
    {
        if (acc_enable != in_is_enable)
        {
            if (in_is_enable)
            {
                acc_enable = in_is_enable;
                VelnetraSDK.Self.StartCoroutine(updateCamPosByAcc());
            }
            else
            {
                acc_enable = in_is_enable;
                cam_trans.localPosition = Vector3.zero;
                cam_trans.localRotation = Quaternion.identity;
            }
        }
    }
    #endregion

    /// <summary>
    /// Eases the root to the fixed target pose, waits for that leg plus in_wait_time, then eases
    /// back to the rest pose; the sound plays at the start of each leg.
    /// </summary>
    public IEnumerator MoveAndRotate(float in_wait_time = DefaultTime_MoveAni_Move_Wait)
    {
        TweenPosition tw_begin_pos = TweenPosition.Begin(cam_root_obj, DefaultTime_MoveAni_Move, cam_root_targ_localPos);
        tw_begin_pos.method = UITweener.Method.EaseInOut;
        // The targets are world angles; subtracting the parent's world Euler angles gives the
        // local angles the tween is handed.
        TweenRotation tw_begin_rot = TweenRotation.Begin(cam_root_obj, DefaultTime_MoveAni_Move, Quaternion.Euler(cam_root_targ_localEul - cam_root_obj.transform.parent.rotation.eulerAngles));
        tw_begin_rot.method = UITweener.Method.EaseInOut;
        SoundHelper.Self.PlaySound("camera", 3);
        yield return new WaitForSeconds(DefaultTime_MoveAni_Move);
        yield return new WaitForSeconds(in_wait_time);
        TweenPosition tw_end_pos = TweenPosition.Begin(cam_root_obj, DefaultTime_MoveAni_Move, cam_root_begin_localPos);
        tw_end_pos.method = UITweener.Method.EaseInOut;
        TweenRotation tw_end_rot = TweenRotation.Begin(cam_root_obj, DefaultTime_MoveAni_Move, Quaternion.Euler(cam_root_begin_loaclEul - cam_root_obj.transform.parent.rotation.eulerAngles));
        tw_end_rot.method = UITweener.Method.EaseInOut;
        SoundHelper.Self.PlaySound("camera", 3);
        yield return new WaitForSeconds(DefaultTime_MoveAni_Move);
    }

    /// <summary>
    /// Same sequence as MoveAndRotate with a caller-given target; the return leg always goes to the
    /// rest pose, not to where the root started.
    /// </summary>
    public IEnumerator CameraMoveAndRotate(Vector3 in_targ_localPos, Vector3 in_targ_localEul, float in_wait_time = DefaultTime_MoveAni_Move_Wait)
    {
        TweenPosition tw_begin_pos = TweenPosition.Begin(cam_root_obj, DefaultTime_MoveAni_Move, in_targ_localPos);
        tw_begin_pos.method = UITweener.Method.EaseInOut;
        TweenRotation tw_begin_rot = TweenRotation.Begin(cam_root_obj, DefaultTime_MoveAni_Move, Quaternion.Euler(in_targ_localEul - cam_root_obj.transform.parent.rotation.eulerAngles));
        tw_begin_rot.method = UITweener.Method.EaseInOut;
        SoundHelper.Self.PlaySound("camera", 3);
        yield return new WaitForSeconds(DefaultTime_MoveAni_Move);
        yield return new WaitForSeconds(in_wait_time);
        TweenPosition tw_end_pos = TweenPosition.Begin(cam_root_obj, DefaultTime_MoveAni_Move, cam_root_begin_localPos);
        tw_end_pos.method = UITweener.Method.EaseInOut;
        TweenRotation tw_end_rot = TweenRotation.Begin(cam_root_obj, DefaultTime_MoveAni_Move, Quaternion.Euler(cam_root_begin_loaclEul - cam_root_obj.transform.parent.rotation.eulerAngles));
        tw_end_rot.method = UITweener.Method.EaseInOut;
        SoundHelper.Self.PlaySound("camera", 3);
        yield return new WaitForSeconds(DefaultTime_MoveAni_Move);
    }

    /// <summary>
    /// 相机晃动特效
    /// </summary>
    /// <param name="in_shake_val">晃动范围</param>
    /// <param name="in_wait_time_before_shake">晃动前等待</param>
    /// <param name="in_shake_time">晃动持续时间</param>
    public IEnumerator Shake(float in_shake_val = DefaultVal_ShakeAni, float in_wait_time_before_shake = 0, float in_shake_time = DefaultTime_ShakeAni)
    {
        // Does nothing, not even the pre-wait, when in_shake_val is zero or negative.
        if (in_shake_val > 0)
        {
            yield return new WaitForSeconds(in_wait_time_before_shake);
            // The offset is normalised first, so in_shake_val is the distance: the default 0.4
            // moves the root about (0, 0.30, -0.26) from rest.
            Vector3 offset = new Vector3(0, 11.2f, -9.9f);
            offset.Normalize();
            offset = cam_root_begin_localPos + offset * in_shake_val;
            cam_root_obj.transform.localPosition = offset;
            // The jump is measured from the rest position rather than the current one, and the
            // bounce returns to rest.
            TweenPosition t = TweenPosition.Begin(cam_root_obj, in_shake_time, cam_root_begin_localPos);
            t.method = UITweener.Method.BounceIn;
            yield return new WaitForSeconds(in_shake_time);
        }
    }
}
