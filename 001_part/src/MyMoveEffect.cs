/*
 * Gives an object an idle motion chosen by moveMode, recomputed every frame from the local
 * position and rotation captured in Start. Time is real time since Start plus a random 0–10 s
 * phase, so copies placed together don't move in step. stop sets the mode to NONE, leaving the
 * object where it was on that frame.
 */
using UnityEngine;

/// <summary>
/// 一些移动效果的控制
/// </summary>
[System.Serializable]
public class MyMoveEffect : MonoBehaviour
{
    //升级牌升起的高度
    public float R = 3;
    //升起的速度,最好整数
    public float speed = 5;
    //恒速上下移动,Z轴摆动，冲击
    [System.Serializable]
    public enum MOVE_MODE
    {
        NONE = 0,
        UP_DOWN_SIN = 1,
        ROTATE_F_B = 2,
        PUNCH = 3,
        UP_DOWN_Intermittent = 4,
        SELF_ROTATE = 5,
    }
    public int moveMode = (int)MOVE_MODE.UP_DOWN_SIN;
    private Vector3 startLocalPos;
    private Quaternion startLocalRotation;
    private float startTime;
    private float phase;

    // Use this for initialization
    public virtual void Start()
    {
        startLocalPos = transform.localPosition;
        startLocalRotation = transform.localRotation;
        startTime = Time.realtimeSinceStartup;
        phase = Random.Range(0f, 10f);
    }
    // Update is called once per frame
    public virtual void Update()
    {
        float angle; //swing angle
        float sinePhase;
        switch (moveMode)
        {
            case (int)MOVE_MODE.UP_DOWN_SIN:

                float y = startLocalPos.y + R * Mathf.Sin(speed * (Time.realtimeSinceStartup - startTime + phase));

                Vector3 curLocalEuler = gameObject.transform.localPosition;
                curLocalEuler.y = y;
                gameObject.transform.localPosition = curLocalEuler;
                break;
            case (int)MOVE_MODE.ROTATE_F_B:

                // Adds to the raw z component of the quaternion, not to an Euler angle, so R here
                // is in quaternion units.
                float f = startLocalRotation.z + R * Mathf.Sin(speed * (Time.realtimeSinceStartup - startTime + phase));

                Quaternion curLocalRotation = gameObject.transform.localRotation;
                curLocalRotation.z = f;
                gameObject.transform.localRotation = curLocalRotation;

                break;
            case (int)MOVE_MODE.PUNCH:
                sinePhase = Mathf.Sin(speed * (Time.realtimeSinceStartup - startTime + phase));
                // The negative half of each wave is cut to 0, so the object rests for half of each
                // period.
                if (sinePhase < 0)
                    sinePhase = 0;
                // The 0.3 power makes the swing rise sharply: a sine of 0.5 gives about 0.81, so
                // the angle becomes -0.81R.
                angle = -R * Mathf.Pow(sinePhase, 0.3f);
                float up = startLocalRotation.z + angle;

                Quaternion curLocalRotationUD = gameObject.transform.localRotation;
                curLocalRotationUD.z = up;
                gameObject.transform.localRotation = curLocalRotationUD;
                break;
            case (int)MOVE_MODE.UP_DOWN_Intermittent:
                float angle_dt = Mathf.Sin(speed * 0.5f * (Time.realtimeSinceStartup - startTime + phase));
                float tdt = Mathf.Sin(speed * (Time.realtimeSinceStartup - startTime + phase));

                // Moves only while the full-speed sine is above 0.5 and the half-speed sine is
                // positive. So it hops on alternate cycles and jumps straight from rest to at
                // least 0.5R.
                float yyy = startLocalPos.y + R * (!(tdt > 0.5f && angle_dt > 0) ? 0 : tdt);

                Vector3 curLocalEulerYYY = gameObject.transform.localPosition;
                curLocalEulerYYY.y = yyy;
                gameObject.transform.localPosition = curLocalEulerYYY;

                break;
            case (int)MOVE_MODE.SELF_ROTATE:
                // Turns speed degrees per frame, so the spin rate follows the frame rate.
                gameObject.transform.Rotate(0, 0, speed);
                break;
        }

    }

    public virtual void stop()
    {
        moveMode = (int)MOVE_MODE.NONE;
    }

}
