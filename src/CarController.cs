/*
 * Drives the player's car: swipes change lane or jump, and the car moves forward on each Playing
 * frame. Timed sprint, shield and magnet states count up and feed the three skill button fills on
 * GameUI. The skills fire through listeners registered with GameUI in Start and spend PlayerData
 * counts, while Light spends energy that notes refill. Collisions lower hp or end the run through
 * CarManager.WaitRevival, and Revival reruns InitialData to reset state and the HUD.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CarController : MonoBehaviour
{
    //用于做旋转动画的游戏对象
    public Transform carBody;
    //跳跃粒子特效
    public GameObject particle;
    public Transform particlePosition;

    //默认属性
    [Header("Normal")]
    //车辆ID
    public int carId;
    //车的生命
    public float hp = 100;
    //车的血条上限
    public float hpMax = 100;
    //速度
    public float speed = 1;
    //行进距离
    public float distance;
    //精力值
    public float energy;
    //ID
    public TraceId traceId;
    //重力
    const float GRAVITY = 9.81f;
    //跳跃速度
    public float jumpSpeed = 10;
    //当前跳跃速度
    private float curJumpSpeed;
    //瞄准点
    public Transform firePos;
    //子弹预置体
    public GameObject bulletPrefab;
    //底下水果的特效
    public GameObject[] bottomEffectPrefabs;
    public GameObject notesParticle;
    //收集音符特效
    public Transform noteParticleTr;

    /// <summary>
    /// Sprint, shield and magnet each count their timer up to its maximum while showing timer/max
    /// on all three button fills. At the end each clears its flag and restores the fills.
    /// </summary>
    [Header("Sprint")]
    //是否处于冲刺状态
    public bool isSprint;
    //冲刺持续时间
    public float maxSprintTime = 10;
    //冲刺时间
    private float sprintTime;
    //冲刺效果
    public GameObject sprintEffect;

    [Header("Shield")]
    //是否召唤无敌护盾
    public bool isShield;
    //召唤护盾持续时间上限
    public float maxShieldTime = 10;
    //召唤护盾持续时间
    private float shieldTime;
    //召唤护盾效果
    public GameObject goShield;

    [Header("Magnet")]
    //是否处于磁铁状态
    public bool isMagnet;
    //磁铁持续时间上限
    public float maxMagnetTime = 10;
    //磁铁持续时间
    private float magnetTime;
    //磁铁效果
    public GameObject goMagnet;

    //鼠标按下的点
    private Vector3 pressPoint = Vector3.zero;
    //鼠标当前的位置
    private Vector3 deltaMouse = Vector3.zero;
    //记录小车的旋转
    private Quaternion carRotation = Quaternion.identity;
    //主角是否在地面上
    private bool isGround = true;
    //是否无敌 !isSprint && !isShield
    private bool isInvincible = false;
    /// <summary>
    /// Set by a press that begins outside the UI and cleared on release or when a swipe is
    /// consumed. While it is set, deltaMouse holds the pointer's movement since the previous frame.
    /// </summary>
    private bool isPress;

    void Start()
    {
        InitialData();
        // This runs after InitialData has already set hp to the base hpMax, so car 1 ends up with
        // hp and hpMax of 130 from the default 100. Car 2 gets note attraction and an empty magnet
        // fill.
        if (carId == 1)
        {
            //行星车血条上限提升
            hpMax = hpMax * 1.3f;
            hp = hpMax;
        }
        else if (carId == 2)
        {
            //磁星车无磁铁状态下自动吸收音符
            NotesAnim.isAdsorbed = true;
            //磁星车禁用磁铁按钮
            GameUI.instance.SetFillValue(2, 0);
        }

        //往GameUI的委托上添加监听
        GameUI.instance.AddListener(0, Sprint);
        GameUI.instance.AddListener(1, Shield);
        GameUI.instance.AddListener(2, Magnet);
        GameUI.instance.AddListener(3, Light);
    }

    void Update()
    {
        if (GameGlobal.gameState != GameState.Playing) return;

        //移动
        EventSystem ins = EventSystem.current;
        // A press only starts when the pointer is not over a UI object, so tapping a skill button
        // does not begin a swipe. A release counts anywhere.
        if (ins == null || !ins.IsPointerOverGameObject())
        {
            if (Input.GetMouseButtonDown(0))
            {
                isPress = true;
                pressPoint = Input.mousePosition;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            isPress = false;
        }
        if (isPress)
        {
            // pressPoint moves with the pointer every frame, so deltaMouse is the movement of a
            // single frame. A swipe fires only when one frame moves the pointer more than 10
            // pixels.
            deltaMouse = Input.mousePosition - pressPoint;
            pressPoint = Input.mousePosition;
        }
        //横向滑动
        if (deltaMouse != Vector3.zero && Mathf.Abs(deltaMouse.x) - Mathf.Abs(deltaMouse.y) > 0)
        {
            if (deltaMouse.x > 10)
            {
                //向右移动
                traceId = traceId + 1;
                // The clamp keeps the index in -1..1. From 1, another right swipe gives 2, which
                // is clamped back to 1, while the body still receives its 30 degree tilt.
                traceId = (TraceId)(int)Mathf.Clamp((int)traceId, -1, 1);
                deltaMouse = Vector3.zero;
                isPress = false;
                // The Slerp at the end of Update eases this tilt back to carRotation.
                carBody.localRotation *= Quaternion.Euler(Vector3.up * 30);
            }
            if (deltaMouse.x < -10)
            {
                //向左移动
                traceId = traceId - 1;
                traceId = (TraceId)(int)Mathf.Clamp((int)traceId, -1, 1);
                deltaMouse = Vector3.zero;
                isPress = false;
                carBody.localRotation *= Quaternion.Euler(Vector3.up * -30);
            }
        }
        //纵向滑动
        else if (deltaMouse != Vector3.zero && Mathf.Abs(deltaMouse.x) - Mathf.Abs(deltaMouse.y) < 0 && deltaMouse.y > 10)
        {
            //向上跳
            if (isGround)
            {
                // A jump starts only from the ground. An upward swipe made in the air is still
                // consumed, so it cannot fire on landing.
                curJumpSpeed = jumpSpeed;
                deltaMouse = Vector3.zero;
                isPress = false;
                isGround = false;
            }
            else
            {
                deltaMouse = Vector3.zero;
                isPress = false;
            }
        }

        //在空中
        if (!isGround)
        {
            // The car follows a ballistic arc: with jumpSpeed 10 and gravity 9.81 it rises for
            // about 1.02 s to about 5.1 units. The body tips back 90°/s on the way up and forward
            // 120°/s on the way down.
            transform.Translate(Vector3.up * curJumpSpeed * Time.deltaTime);
            curJumpSpeed -= GRAVITY * Time.deltaTime;

            if (curJumpSpeed > 0)
            {
                //上抛旋转
                carBody.Rotate(Vector3.left * 90 * Time.deltaTime);
            }
            else
            {
                //下落旋转
                carBody.Rotate(Vector3.right * 120 * Time.deltaTime);
            }

            // On landing, y snaps to exactly 0 and the body rotation resets, so a frame that
            // overshoots below ground leaves no offset. The landing particle spawns at
            // particlePosition.
            if (transform.position.y <= 0)
            {
                //落地
                Vector3 groundPos = transform.position;
                groundPos.y = 0;
                transform.position = groundPos;
                isGround = true;
                carBody.rotation = Quaternion.identity;
                Instantiate(particle, particlePosition.position, Quaternion.Euler(-90, 0, 0));
            }
        }

        //冲刺移动
        if (isSprint)
        {
            // A sprint doubles both movement and the distance score; for example, speed 1 over a
            // 10 s sprint adds 20 instead of 10.
            transform.Translate(Vector3.forward * speed * 2 * Time.deltaTime);
            distance += speed * 2 * Time.deltaTime;
            // This flag is set every frame. When the sprint ends while a shield is on, the shield
            // block below sets it again within the same Update.
            isInvincible = true;
            // The fill rises from 0 to 1 over the sprint; for example, 2.5 s into a 10 s sprint
            // shows 0.25 on all three buttons.
            GameUI.instance.SetFillValue(0, sprintTime / maxSprintTime);
            GameUI.instance.SetFillValue(1, sprintTime / maxSprintTime);
            GameUI.instance.SetFillValue(2, sprintTime / maxSprintTime);
            sprintTime += Time.deltaTime;
            //冲刺返回速度正常
            if (sprintTime >= maxSprintTime)
            {
                isSprint = false;
                sprintTime = 0;
                isInvincible = false;
                sprintEffect.SetActive(false);
                GameUI.instance.SetFillValue(0, 1);
                GameUI.instance.SetFillValue(1, 1);
                // Car 2's magnet button stays empty because Magnet refuses that car.
                GameUI.instance.SetFillValue(2, carId == 2 ? 0 : 1);
            }
        }
        else
        {
            transform.Translate(Vector3.forward * speed * Time.deltaTime);
            distance += speed * Time.deltaTime;
        }

        //护盾无敌
        if (isShield)
        {
            isInvincible = true;
            if (!goShield.activeSelf)
            {
                goShield.SetActive(true);
            }
            GameUI.instance.SetFillValue(0, shieldTime / maxShieldTime);
            GameUI.instance.SetFillValue(1, shieldTime / maxShieldTime);
            GameUI.instance.SetFillValue(2, shieldTime / maxShieldTime);
            shieldTime += Time.deltaTime;
            //护盾持续时间结束,返回正常
            if (shieldTime >= maxShieldTime)
            {
                isShield = false;
                shieldTime = 0;
                isInvincible = false;
                goShield.SetActive(false);
                GameUI.instance.SetFillValue(0, 1);
                GameUI.instance.SetFillValue(1, 1);
                GameUI.instance.SetFillValue(2, carId == 2 ? 0 : 1);
            }
        }

        //磁铁吸附
        if (isMagnet)
        {
            // The magnet turns on the shared NotesAnim attraction flag and turns it off on
            // timeout. Car 2 never reaches this block because Magnet refuses it.
            if (!NotesAnim.isAdsorbed)
            {
                NotesAnim.isAdsorbed = true;
            }
            if (!goMagnet.activeSelf)
            {
                goMagnet.SetActive(true);
            }
            GameUI.instance.SetFillValue(0, magnetTime / maxMagnetTime);
            GameUI.instance.SetFillValue(1, magnetTime / maxMagnetTime);
            GameUI.instance.SetFillValue(2, magnetTime / maxMagnetTime);
            magnetTime += Time.deltaTime;
            //磁铁持续时间结束,返回正常
            if (magnetTime >= maxMagnetTime)
            {
                isMagnet = false;
                magnetTime = 0;
                NotesAnim.isAdsorbed = false;
                goMagnet.SetActive(false);
                GameUI.instance.SetFillValue(0, 1);
                GameUI.instance.SetFillValue(1, 1);
                GameUI.instance.SetFillValue(2, 1);
            }
        }

        //左右跟随
        Vector3 tempPos = transform.position;
        // Lane x is -0.8, 0 or 0.8, and the 10×deltaTime Lerp makes a lane change gradual. The
        // body Slerp toward carRotation undoes swerve tilts and any leftover jump rotation.
        tempPos.x = ((int)traceId) * 0.8f;
        transform.position = Vector3.Lerp(transform.position, tempPos, 10 * Time.deltaTime);
        carBody.rotation = Quaternion.Slerp(carBody.rotation, carRotation, 10 * Time.deltaTime);
    }

    void LateUpdate()
    {
        // Distance goes to the HUD every frame, including frames when the game is not Playing.
        GameUI.instance.SetDistance(distance);
        if (isSprint)
        {
            // The sprint effect follows the car along z but stays at x 0 and y 0, so it remains
            // centred on the road while the car changes lanes or jumps.
            Vector3 pos = transform.position;
            pos.x = 0;
            pos.y = 0;
            sprintEffect.transform.position = pos;
        }
    }

    /// <summary>
    /// 按钮冲刺
    /// </summary>
    private void Sprint()
    {
        //没有冲刺且还有冲刺次数
        if (!isSprint && PlayerData.instance.SprintTimes > 0)
        {
            AudioManager.instance.OpenSprint();
            //扣除一次冲刺次数
            PlayerData.instance.SprintTimes--;
            GameUI.instance.SetItemCount(0, PlayerData.instance.SprintTimes);
            //开始冲刺
            isSprint = true;
            // The effect stays on until Update's sprint timer reaches maxSprintTime.
            sprintEffect.SetActive(true);
        }
    }

    /// <summary>
    /// 护盾
    /// </summary>
    private void Shield()
    {
        //没有开启护盾且还有护盾次数才能触发护盾效果
        if (!isShield && PlayerData.instance.ShieldTimes > 0)
        {
            AudioManager.instance.OpenShield();
            //扣除一次护盾次数
            PlayerData.instance.ShieldTimes--;
            GameUI.instance.SetItemCount(1, PlayerData.instance.ShieldTimes);
            //开启护盾
            isShield = true;
        }
    }

    /// <summary>
    /// 磁铁
    /// </summary>
    private void Magnet()
    {
        //没有开启磁铁且还有磁铁次数才能触发磁铁
        if (!isMagnet && carId != 2 && PlayerData.instance.MagnetTimes > 0)
        {
            // Car 2 is excluded because InitialData already gives it permanent note attraction.
            AudioManager.instance.OpenMagnet();
            //扣除一次磁铁次数
            PlayerData.instance.MagnetTimes--;
            GameUI.instance.SetItemCount(2, PlayerData.instance.MagnetTimes);
            //开启磁铁
            isMagnet = true;
        }
    }

    /// <summary>
    /// 子弹
    /// </summary>
    private void Light()
    {
        //精力值够用
        if (energy >= 15)
        {
            //真正消耗的精力值
            float cost = 0;
            //曲线图精确分段以后,能量消耗
            if (energy < 50)
            {
                // Below 50, the remaining energy maps 15..50 to 0..15. Energy 30 leaves 15×15/35 ≈
                // 6.43 and costs about 23.57, while energy 15 costs all 15.
                cost = energy - (energy - 15) / (50 - 15) * 15;
            }
            else if (energy < 120)
            {
                // From 50 to 120, the remainder maps 50..120 to 15..50; for example, energy 85
                // leaves 32.5 and costs 52.5.
                cost = energy - ((energy - 50) / (120 - 50) * (50 - 15) + 15);
            }
            else
            {
                // ChangeEnergy caps energy at 120, where a cost of 70 leaves 50. This matches the
                // end of the previous segment.
                cost = 70;
            }
            ChangeEnergy(-cost);
            AudioManager.instance.Shoot();
            //生成子弹
            GameObject g = Instantiate(bulletPrefab, firePos.position, Quaternion.identity);
            // The bullet flies along firePos's forward at 100 units/s and is removed after 5 s
            // unless an AI car destroys it on contact first.
            g.GetComponent<Rigidbody>().velocity = firePos.forward * 100;
            Destroy(g, 5f);
        }
    }

    //与游戏物体发生碰撞
    private void OnTriggerEnter(Collider c)
    {
        //触发障碍物碰撞逻辑
        if (c.CompareTag("Obstacle") && !isInvincible)
        {
            // Each obstacle hit without sprint or shield costs 30 hp. At hpMax 100 the fourth hit
            // ends the run (100, 70, 40, 10, -20), and at 130 the fifth hit does.
            hp -= 30;

            GameUI.instance.SetHpBar(hp / hpMax);
            AudioManager.instance.DashObstacle();

            // hp is not restored here. WaitRevival sets the GameOver state, which halts Update
            // until a revival.
            if (hp <= 0)
            {
                //游戏结束,更新数据
                PlayerData.instance.Distance = distance;
                if (distance > PlayerData.instance.BestDistance)
                {
                    //如果本次游戏记录超过了玩家保存的数据
                    PlayerData.instance.BestDistance = distance;
                }
                //提示复活
                CarManager.instance.WaitRevival();
            }
        }
        //收集音符
        if (c.CompareTag("NotesA"))
        {
            ChangeEnergy(1);
            // The effect spawns 0.1 above the note. NotesA gives 1 energy and NotesB gives 3.
            Instantiate(bottomEffectPrefabs[0], c.transform.position + Vector3.up * 0.1f, Quaternion.identity);
        }
        if (c.CompareTag("NotesB"))
        {
            ChangeEnergy(3);
            Instantiate(bottomEffectPrefabs[1], c.transform.position + Vector3.up * 0.1f, Quaternion.identity);
        }
        // Without sprint or shield, one hit from an AI car ends the run; with either active, the
        // AI car is destroyed instead.
        if (c.CompareTag("AI"))
        {
            //如果没有冲刺护盾却碰到了AI车辆
            if (!isInvincible)
            {
                //游戏结束,更新数据
                PlayerData.instance.Distance = distance;

                AudioManager.instance.DashCar();

                if (distance > PlayerData.instance.BestDistance)
                {
                    //如果本次游戏记录超过了玩家保存的数据
                    PlayerData.instance.BestDistance = distance;
                }
                //提示复活
                CarManager.instance.WaitRevival();
            }
            else
            {
                Destroy(c.gameObject);
            }
        }
    }

    /// <summary>
    /// 增减精力值
    /// </summary>
    /// <param name="eValue"></param>
    private void ChangeEnergy(float eValue)
    {
        // Energy is clamped to 0..120, the range the Light cost curve is written for; for example,
        // 119 + 3 gives 120.
        energy = Mathf.Clamp((energy + eValue), 0, 120);
        GameUI.instance.SetEnergy(energy);
    }

    //初始化数据
    private void InitialData()
    {
        // Resets everything a run changes except distance and energy, which carry over into a
        // revived run, then rewrites every HUD value.
        carRotation = Quaternion.identity;
        hp = hpMax;
        isInvincible = false;
        isSprint = false;
        sprintTime = 0;
        isShield = false;
        shieldTime = 0;
        isMagnet = false;
        magnetTime = 0;
        sprintEffect.SetActive(false);
        goMagnet.SetActive(false);
        goShield.SetActive(false);
        // This flag is static and shared with NotesAnim, so it is reset here so that only car 2
        // starts with attraction on.
        NotesAnim.isAdsorbed = carId == 2;
        GameUI.instance.SetHpBar(hp / hpMax);
        GameUI.instance.SetDistance(distance);
        GameUI.instance.SetEnergy(energy);
        GameUI.instance.SetFillValue(0, 1);
        GameUI.instance.SetFillValue(1, 1);
        GameUI.instance.SetFillValue(2, carId == 2 ? 0 : 1);
        GameUI.instance.SetItemCount(0, PlayerData.instance.SprintTimes);
        GameUI.instance.SetItemCount(1, PlayerData.instance.ShieldTimes);
        GameUI.instance.SetItemCount(2, PlayerData.instance.MagnetTimes);
    }

    //小车复活时
    public void Revival()
    {
        InitialData();
    }
}
