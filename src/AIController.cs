/*
 * Moves one AI car along the road and steers it toward the player's lane. Start begins a timed
 * speed schedule and reads the CarController of target, which AIManager sets right after
 * instantiating the car and before Start runs. On each Playing frame the car closes in on the
 * player when near, takes over the player's lane after a delay, and advances along its own forward
 * axis.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIController : MonoBehaviour
{
    //目标
    [HideInInspector] public Transform target;
    //本体
    public Transform carBody;
    //速度
    public float speed = 5f;
    //重力
    const float GRAVITY = 9.81f;
    //跳跃速度
    public float jumpSpeed = 4f;
    //当前跳跃速度
    private float curJumpSpeed;
    //是否在地上
    private bool isGround = true;
    //是否已经会检查过
    private bool isChecked = true;
    //获取到玩家的CarController组件
    private CarController carController;
    //追踪ID
    TraceId playerTraceId;
    //更新追踪时间
    float updateTraceTime;

    void Start()
    {
        StartCoroutine(ChangeSpeed());
        carController = target.GetComponent<CarController>();
        //初始化追踪ID
        playerTraceId = TraceId.Center;
        updateTraceTime = 0;
    }

    //AI的速度变化
    IEnumerator ChangeSpeed()
    {
        speed = 7;
        //AI车辆调头行驶
        transform.rotation = Quaternion.Euler(Vector3.up * 180);
        yield return new WaitForSeconds(2);
        speed = 5;
        //AI车辆正向移动
        transform.rotation = Quaternion.identity;
        yield return new WaitForSeconds(6);
        speed = 1;
    }

    void Update()
    {
        //只有游戏处于正常运行的时候,AI车的移动才会被触发
        if (GameGlobal.gameState != GameState.Playing) return;
        //如果玩家车辆处于非冲刺状态
        if (!carController.isSprint)
        {
            //距离
            float curDis = Vector3.Distance(target.position, transform.position);
            // Only when the player is not sprinting and is within 5 units is the car pulled toward
            // the player, at 5×deltaTime per frame, with its body turned to face the player.
            if (curDis <= 5)
            {
                //接近玩家车
                if (isChecked)
                {
                    isChecked = false;
                }
                transform.position = Vector3.Lerp(transform.position, target.position, 5 * Time.deltaTime);
                carBody.rotation = Quaternion.LookRotation((target.position - transform.position).normalized);
            }
        }

        // The player's lane is taken over only after it has differed for 0.5 s. For example, a
        // lane change undone within 0.3 s leaves the AI where it is, because the timer resets as
        // soon as the ids match again.
        if (carController.traceId != playerTraceId)
        {
            updateTraceTime += Time.deltaTime;
            if (updateTraceTime >= 0.5f)
            {
                playerTraceId = carController.traceId;
            }

        }
        else
        {
            updateTraceTime = 0;
        }

        //X轴向的追踪玩家车
        Vector3 tempPos = transform.position;
        tempPos.x = ((int)playerTraceId) * 0.8f;
        transform.position = Vector3.Lerp(transform.position, tempPos, 4 * Time.deltaTime);

        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    private void OnTriggerEnter(Collider c)
    {
        //如果与玩家子弹道具发生碰撞,销毁自己
        if (c.CompareTag("Bullet"))
        {
            Destroy(c.gameObject);
            Destroy(gameObject);
        }
    }
}
