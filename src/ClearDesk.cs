/*
 * Sweeps a table with four pusher bodies: push0 moves along +z, push2 along -z, and push1 and
 * push3 move in x toward the middle. While clearing, each physics step sets their velocities and
 * stretches the side pushers to fill the shrinking gap. Once the front and back pushers close to
 * within the limit, all four snap back to their start positions and the sweep ends. Clear only
 * raises the flag, and Init cancels a sweep at once.
 */
using UnityEngine;

public class ClearDesk : MonoBehaviour
{
    //每个挡板的刚体
    private Rigidbody[] rigiPush;
    /// <summary>
    /// Index i holds child "push" + i; each needs a Rigidbody, or Awake throws.
    /// </summary>
    private Transform[] tranPush;
    //速度
    private Vector3[] speed;
    /// <summary>
    /// Start local positions, restored when a sweep finishes or on Init.
    /// </summary>
    private Vector3[] iniPos;
    //是否正在收
    private bool isInClear;

    void Awake()
    {
        Transform tran = this.transform;
        iniPos = new Vector3[4];
        tranPush = new Transform[4];
        rigiPush = new Rigidbody[4];
        speed = new Vector3[4];
        //在按顺序加载 push0-push3
        for (int i = 0; i < 4; i++)
        {
            tranPush[i] = tran.FindChild("push" + i);
            rigiPush[i] = tranPush[i].GetComponent<Rigidbody>();
            iniPos[i] = tranPush[i].localPosition;           
        }
        //设置收牌方向 上下右左
        speed[0] = new Vector3(0, 0, 1f);
        speed[1] = new Vector3(-1f, 0, 0);
        speed[2] = new Vector3(0, 0, -1f);
        speed[3] = new Vector3(1f, 0, 0);
    }

    void FixedUpdate()
    {
        //执行清牌
        if (isInClear)
        {
            //上下的距离 如果大于2就都执行
            float dir = tranPush[2].localPosition.z - tranPush[0].localPosition.z - 1.01f;
            //当大于2.0f时继续
            if (dir > 2.0f)
            {
                //改变两个方向的东西
                tranPush[1].localScale = new Vector3(1, 1.2f, dir);
                tranPush[3].localScale = new Vector3(1, 1.2f, dir);
                // The velocity is reapplied every physics step, so collisions cannot slow the
                // pushers for long.
                rigiPush[0].velocity = speed[0];
                rigiPush[1].velocity = speed[1];
                rigiPush[2].velocity = speed[2];
                rigiPush[3].velocity = speed[3];
            }
            else
            {
                // Snaps rather than moves back, and zeroes the velocity so the bodies stay put.
                for (int i = 0; i < 4; i++)
                {
                    tranPush[i].localPosition = iniPos[i];
                    rigiPush[i].velocity = Vector3.zero;
                }
                isInClear = false;
            }
        }
    }

    public void Clear()
    {
        isInClear = true;
    }

    public void Init()
    {
        for (int i = 0; i < 4; i++)
        {
            tranPush[i].localPosition = iniPos[i];
            rigiPush[i].velocity = Vector3.zero;
        }
        isInClear = false;
    }
}
