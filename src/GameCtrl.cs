/*
 * Drives a grid-hopping runner. It builds an endless chain of road pieces ahead of the player,
 * fills each piece with lanes of moving cars, coins and pickups, and turns input into hops of one
 * grid step. Update owns movement: releasing Fire1 sets a target tile through setEndPos, gravity
 * and CharacterController.Move make the arc, and x and z are eased toward that tile every frame.
 * Triggers handle cars, coins and pickups, while controller hits handle logs, water and trees.
 * Either death path sets gameOver, saves the score and shows the end screen through the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GameCtrl : MonoBehaviour
{
	/// <summary>
	/// Forward speed used only by the tap handler; the hop in Update moves by a unit forward vector
	/// instead.
	/// </summary>
	private float speed = 8f;
	/// <summary>
	/// Initial upward velocity of a hop; Update subtracts 0.8 each frame, so the rise peaks after
	/// five frames.
	/// </summary>
	private float jumpSpeed = 4f;
	private float gravity = 20f;
    /// <summary>
    /// Velocity handed to CharacterController.Move each frame; Update zeroes it whenever the player
    /// is grounded or allowed to click.
    /// </summary>
    Vector3 moveDirection = Vector3.zero;

    public AudioClip jumpClip;
    public AudioClip pzClip;
    public AudioClip dieClip;
    public AudioClip starClip;

    public AudioClip didiClip;
    public AudioClip waterClip;
    public AudioClip superClip;
    public AudioClip citieClip;
    public AudioClip bigClip;
    /// <summary>
    /// Horn clips for the three car sound types, as mapped in playSound: bigClip for 1, m110Clip
    /// for 2 and didiClip for 3.
    /// </summary>
    public AudioClip m110Clip;

    #region 材质与粒子特效

    public GameObject bloodPrefab;
    public GameObject blood_floor_Prefab;
    public GameObject coinPrefab;
    public GameObject goldEffPrefab;
    public GameObject starPrefab;
    public GameObject superPrefab;
    public GameObject superEffPrefab;
    public GameObject waterPrefab;

    /// <summary>
    /// Coin variants; addGold picks one at random for each coin, so the array must not be empty.
    /// </summary>
    public GameObject[] coinPrefabList;

    #endregion

    #region 所有的道路 在创建新地图时 随机调用
    /// <summary>
    /// Road prefabs; Start always places index 0 first, and addRandomRoad draws from the whole
    /// array.
    /// </summary>
    public GameObject[] roads;

    /// <summary>
    /// Most recently placed road; each new piece is stacked directly after it in z, so it must be
    /// set before addRandomRoad runs.
    /// </summary>
    public GameObject lastRoad;
    #endregion

    #region 玩家的属性 主要是轨迹
    private Vector3 startPos; //起始位置
    /// <summary>
    /// Update eases x and z toward this every frame, and a tree hit resets it to startPos.
    /// </summary>
    private Vector3 endPos; //结束位置
    #endregion

    //刷新UI
    public UICtrl ui;

    //动画;
    private Animator ani;

    //角色控制器
    private CharacterController char_ctrl;

    /// <summary>
    /// Car prefabs grouped by index: 0–6 small, 7–10 big and 11–12 fast, so the lane spawners need
    /// at least 13 entries.
    /// </summary>
    public GameObject[] carList; //所有的汽车类型

    /// <summary>
    /// canJump refuses a sideways hop once x is already past a boundary in that direction, and
    /// goWithWood drops the player into the water when a log carries them beyond either one.
    /// </summary>
    private float leftSide = -8; //左侧边界 超出就游泳
    private float rightSide = 20; //右侧边界 超出就游泳

    /// <summary>
    /// Grid size in world units: one hop moves this far, landings snap to its multiples, and
    /// pickups are placed on it.
    /// </summary>
    int step = 4;

    /// <summary>
    /// True while the player may start a hop. A hop clears it, and landing, a log or a tree sets it
    /// again, which lets Update treat the player as landed even when isGrounded is false.
    /// </summary>
    bool canClick = true;
    /// <summary>
    /// Once set, Update and the collision handlers return early, freezing input and scoring.
    /// </summary>
    bool gameOver;

    int score = 0;

    /// <summary>
    /// False from the start of a hop until the first landed frame, which runs the one-time landing
    /// work in Update.
    /// </summary>
    bool haveGrounded;

    /// <summary>
    /// While true, car triggers do nothing; startSuper clears it after five seconds.
    /// </summary>
    bool inSuper;

    public Shader[] shaderList;

    //侧边木头--------------------
    GameObject onWood = null;
    /// <summary>
    /// Log riding: while inWood is set, goWithWood keeps the player at wood_offx from onWood's x
    /// each frame; a new hop clears it.
    /// </summary>
    bool inWood = false;
    float wood_offx = 0f;

    /// <summary>
    /// Caches components and faces the player at 180 degrees, which the first hop turns forward. It
    /// then lays the first road at z 16, followed by four random ones.
    /// </summary>
    void Start()
    {
        char_ctrl = transform.gameObject.GetComponent<CharacterController>();
        ani = transform.gameObject.GetComponent<Animator>();

        ani.speed = 2f;
        ani.Play("idle_lookaround");

        transform.localEulerAngles = new Vector3(0, 180, 0);

        startPos = endPos = transform.position;

        addNewRoad(0);

		for (int m = 0; m < 4; m++){
			addRandomRoad();
		}
    }

    void playSound22()
    {
        AudioSource.PlayClipAtPoint(didiClip, this.transform.position);
    }

    /// <summary>
    /// 增加一块新的路面
    /// </summary>
    void addNewRoad(int idx)
    {
        GameObject newRoad = Instantiate(roads[idx]);

        // With no previous road the piece starts at z 16. Otherwise it keeps the prefab's x and y
        // and begins where the last road ends; for example, last z 44 with length 28 gives 72.
        if (lastRoad == null)
        {
            newRoad.transform.position = new Vector3(0, 0, 16);
        }
        else
        {
            Vector3 pos = newRoad.transform.position;

            //增加z值
            pos.z = lastRoad.transform.position.z + Global.getObject_Z(lastRoad);

            newRoad.transform.position = pos;
        }

        // MoveRoad later destroys this piece once the player is 50 units past it and asks for the
        // next one.
        newRoad.AddComponent<MoveRoad>();

        lastRoad = newRoad;

        //添加汽车为物体的孩子
        addRandomWithBoth(newRoad);
    }

    /// <summary>
    /// 增加一块新的路面
    /// </summary>
    void addRandomRoad()
    {
        // Unlike addNewRoad, this needs lastRoad to already exist, which Start guarantees by
        // placing road 0 first.
        int ran_index = Random.Range(0, roads.Length);
        GameObject newRoad = Instantiate(roads[ran_index]);

        Vector3 pos = newRoad.transform.position;

        pos.z = lastRoad.transform.position.z + Global.getObject_Z(lastRoad);
        
        newRoad.transform.position = pos;

        newRoad.AddComponent<MoveRoad>();

        lastRoad = newRoad;

        //添加汽车为物体的孩子
        addRandomWithBoth(newRoad);
    }

    /// <summary>
    /// 给两侧添加汽车和金币
    /// </summary>
    void addRandomWithBoth(GameObject road)
    {
        // Limits each road to one star: once a star is placed, no further star or super rolls
        // happen, although supers rolled before it remain.
        bool has_star_obj = false;

        // GetComponentsInChildren includes the road itself, so a CarPos tag on the root would also
        // spawn a lane.
        Transform[] array = road.GetComponentsInChildren<Transform>();

        foreach (Transform tran in array)
        {
            if (tran.tag == "CarPos")
            {
                //大车的速度快 数量少
                if (Random.Range(0, 100) < 10)
                {
                    // Car type odds per lane: 10% fast; otherwise a second roll picks small 80% of
                    // the time, giving 72% small and 18% big overall.
                    addFastCarInPos(tran.position.z, road.transform);
                }
                else if (Random.Range(0, 100) < 80)
                {
                    addRandomSmallCarInPos(tran.position.z, road.transform);
                }
                else
                {
                    addRandomBigCarInPos(tran.position.z, road.transform);
                }

                //添加金币
                if (Random.Range(0, 100) < 50)
                {
                    // Half of the lanes also get a coin group at the lane's z.
                    addGold(tran.position.z, road.transform);
                }

                //--------------------------
                if (!has_star_obj)
                {
                    // The star and super rolls are independent at 50% each, and they repeat on
                    // every lane until a star has been placed.
                    if (Random.Range(0, 100) < 50)
                    {
                        has_star_obj = true;
                        addStar(tran.position.z, road.transform);
                    }

                    if (Random.Range(0, 100) < 50)
                    {
                        addSuper(tran.position.z, road.transform);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 增加某个位置 随机小汽车
    /// </summary>
    void addRandomSmallCarInPos(float z,Transform father)
    {
        // A lane of 2–6 small cars (indices 0–6) at speed 10, all moving one way. dir is 2 or 3
        // because the int Range excludes its maximum.
        int carNum = Random.Range(2, 7); //当前车道上的车辆数量
        int dir = Random.Range(2, 4); //运动方向

        int dis = Random.Range(15, 30); //下一辆和上一辆的距离

        // Spacing example: x_pos -5 and dis 20 place three cars at x -5, 15 and 35 for dir 2, or
        // mirrored at 5, -15 and -35 for dir 3.
        int x_pos = Random.Range(-20, 20); //当前x值

        int index = Random.Range(0, 7);

        float speed = 10f;

        for (int m = 0; m < carNum; m++)
        {
        	GameObject Car = Instantiate(carList[index]);
        	Car.transform.SetParent(father);

            CarNpc carNpc = Car.AddComponent<CarNpc>();

            // Only the first car of a lane carries a sound type, so a lane has one horn; type 3
            // maps to didiClip in playSound.
            if(m ==0)
            {
                carNpc.soundType = 3;
            }

            carNpc.speed = speed;
            carNpc.dir = dir;

            // dir 2 rotates +90 and ends at x -50, while dir 3 rotates -90 and ends at 50; init_x
            // is set to the opposite end.
            if (dir == 2)
            {
                Car.transform.Rotate(0, 90, 0);
                Car.transform.position = new Vector3(x_pos, 0, z);
                carNpc.end_x = -50;
            }
            else if (dir == 3)
            {
                Car.transform.Rotate(0, -90, 0);
                Car.transform.position = new Vector3(-x_pos, 0, z);
                carNpc.end_x = 50;
            }

            x_pos += dis;

            carNpc.init_x = -carNpc.end_x;
        }
    }

    /// <summary>
    /// 增加某个位置 随机汽车
    /// </summary>
    void addRandomBigCarInPos(float z, Transform father)
    {
        // Same lane layout as the small spawner, with 1–4 big cars (indices 7–10) at speed 20 and
        // sound type 1.
        int carNum = Random.Range(1, 5); //当前车道上的车辆数量
        int dir = Random.Range(2, 4); //运动方向

        int dis = Random.Range(15, 30); //下一辆和上一辆的距离

        int x_pos = Random.Range(-20, 20); //当前x值

        int index = Random.Range(7, 11);

        float speed = 20f;

        for (int m = 0; m < carNum; m++)
        {
            GameObject Car = Instantiate(carList[index]);
        	Car.transform.SetParent(father);

            CarNpc carNpc = Car.AddComponent<CarNpc>();

            if (m == 0)
            {
                carNpc.soundType = 1;
            }

            carNpc.speed = speed;

            carNpc.dir = dir;

            if (dir == 2)
            {
                Car.transform.Rotate(0, 90, 0);
                Car.transform.position = new Vector3(x_pos, 0, z);
                carNpc.end_x = -50;
            }
            else if (dir == 3)
            {
                Car.transform.Rotate(0, -90, 0);
                Car.transform.position = new Vector3(-x_pos, 0, z);
                carNpc.end_x = 50;
            }

            x_pos += dis;

            carNpc.init_x = -carNpc.end_x;
        }
    }

    /// <summary>
    /// 快速运动的汽车
    /// </summary>
    void addFastCarInPos(float z, Transform father)
    {
        // Always three fast cars (indices 11–12) at speed 30 with sound type 2; only the spacing,
        // start and direction are random.
        int carNum = 3; //当前车道上的车辆数量
        int dir = Random.Range(2, 4); //运动方向
        float speed = 30f;

        int dis = Random.Range(15, 30); //下一辆和上一辆的距离

        int x_pos = Random.Range(-20, 20); //当前x值

        int index = Random.Range(11, 13);

        for (int m = 0; m < carNum; m++)
        {
        	GameObject Car = Instantiate(carList[index]);

        	Car.transform.SetParent (father);

            CarNpc carNpc = Car.AddComponent<CarNpc>();

            if(m == 0)
            {
                carNpc.soundType = 2;
            }

            carNpc.speed = speed;
            carNpc.dir = dir;

            if (dir == 2)
            {
                Car.transform.Rotate(0, 90, 0);
                Car.transform.position = new Vector3(x_pos, 0, z);
                carNpc.end_x = -50;
            }
            else if (dir == 3)
            {
                Car.transform.Rotate(0, -90, 0);
                Car.transform.position = new Vector3(-x_pos, 0, z);
                carNpc.end_x = 50;
            }

            x_pos += dis;

            carNpc.init_x = -carNpc.end_x;
        }
    }

    //车辆的音效-------------

    public void playSound(int type)
    {
        // Clips play at the player's position, not the car's; any other type value plays nothing.
        print("----playSound--------------->" + type);

        if(type == 1)
        {
            AudioSource.PlayClipAtPoint(bigClip, this.transform.position);
        }
        else if (type == 2)
        {
            AudioSource.PlayClipAtPoint(m110Clip, this.transform.position);
        }
        else if(type == 3)
        {
            AudioSource.PlayClipAtPoint(didiClip, this.transform.position);
        }
    }

    /// <summary>
    /// 增加第n行里 金币组合
    /// </summary>
    void addGold(float z, Transform father)
    {
        // Worked example: num 1 gives dis 4, so one coin sits at x 4; num 2 gives dis 0, so coins
        // sit at x 0 and 4. Each coin's z is shifted by -4 or 0, since the int Range excludes 1.
        int num = Random.Range(1, 3);

        int dis = -(num / 2 - 1) * step;

        for (int m = 0; m < num; m++)
        {
            int ran = Random.Range(0, coinPrefabList.Length);
            GameObject coin = Instantiate(coinPrefabList[ran]);
            coin.transform.SetParent(father);

            coin.transform.position = new Vector3(dis, 1.5f, z + Random.Range(-1, 1) * step);

            dis += step;
        }
    }

    /// <summary>
    /// 在路中增加一个变身
    /// </summary>
    void addStar(float z, Transform father)
    {
        int num = 1;

        for (int m = 0; m < num; m++)
        {
            GameObject star = Instantiate(starPrefab);
            star.transform.SetParent(father);

            // Places the star on the grid at an x from -4 to 16 in steps of 4, and at the lane's z
            // or one step before it.
            star.transform.position = new Vector3(Random.Range(-1, 5) * step, 1.5f, z + Random.Range(-1, 1) * step);
        }
    }

    void addSuper(float z, Transform father)
    {
        // Uses the same placement rule as addStar, with superPrefab.
        int num = 1;

        for (int m = 0; m < num; m++)
        {
            GameObject super = Instantiate(superPrefab);
            super.transform.SetParent(father);

            super.transform.position = new Vector3(Random.Range(-1, 5) * step, 1.5f, z + Random.Range(-1, 1) * step);
        }
    }

    void OnEnable()
    {
        // This subscription is paired with the removal in OnDisable, so FingerGestures stops
        // calling a disabled or destroyed controller.
        FingerGestures.OnFingerSwipe += OnFingerSwipe;
    }

    void OnDisable()
    {
        FingerGestures.OnFingerSwipe -= OnFingerSwipe;
    }

    // Collect finger tap events
    void OnFingerTap(int fingerIndex, Vector2 fingerPos, int tapCount)
    {
        // Tap jump: pushes forward at speed 8 along the facing direction and upward at jumpSpeed.
        moveDirection = transform.TransformDirection(Vector3.forward);
        moveDirection *= speed;

        AudioSource.PlayClipAtPoint(jumpClip, this.transform.position);
        ani.Play("jump_basic");

        moveDirection.y = jumpSpeed;
    }

    void OnFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
        // Turns are accepted only on the ground. Right faces 90, left 270 and up 0, while down
        // leaves the facing alone, so a swipe only chooses the direction of the next hop in
        // Update.
        if (!char_ctrl.isGrounded)
        {
            return;
        }

        if (direction == FingerGestures.SwipeDirection.Right)
        {
            transform.localEulerAngles = new Vector3(0, 90, 0);
        }
        else if (direction == FingerGestures.SwipeDirection.Left)
        {
            transform.localEulerAngles = new Vector3(0, 270, 0);
        }
        else if (direction == FingerGestures.SwipeDirection.Down)
        {
        }
        else if (direction == FingerGestures.SwipeDirection.Up)
        {
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Alternative update loop: while airborne it moves the player toward endPos at 0.2 units per
    /// call and applies 0.5 gravity per frame, doing the landing work inside the airborne branch.
    /// </summary>
    void Update222()
    {
        if (gameOver)
        {
            return;
        }

        if(inWood)
        {
            goWithWood();
        }

        if (Input.GetButtonUp("Fire1") && canJump())
        {
            startPos = transform.position;

            haveGrounded = false;

            ani.Play("jump_basic", 0, 0);
            setEndPos();

            moveDirection = new Vector3(0, jumpSpeed, 0);

            inWood = false;

            AudioSource.PlayClipAtPoint(jumpClip, this.transform.position);
        }

        //如果还在空中
        if (!char_ctrl.isGrounded)
        {
            transform.position = Vector3.MoveTowards(transform.position, endPos, 0.2f);

            //如果起跳后已经落地
            if (char_ctrl.isGrounded)
            {
                moveDirection = new Vector3(0, 0, 0);

                haveGrounded = true;

                transform.position = endPos;

                ani.Play("idle_lookaround");

                checkXZ();
                startPos = transform.position;

                ui.showXY("x:" + transform.position.x + ",z:" + transform.position.z);
            }
        }

        if (!char_ctrl.isGrounded)
        {
            moveDirection.y -= 0.5f;
        }
        char_ctrl.Move(moveDirection * Time.deltaTime);
    }

    /// <summary>
    /// This snaps z to a multiple of step so that landings stay on the grid. For example, z 7.6
    /// becomes 8.
    /// </summary>
    void checkXZ()
    {
        Vector3 p = transform.position;

        if(p.z % step !=0)
        {
            p.z = Mathf.RoundToInt(p.z / step) * step;
        }

        transform.position = p;
    }

    void Update()
    {
        // Nothing moves until Global.isFirst is cleared.
        if (Global.isFirst)
        {
            return;
        }

        if (gameOver)
        {
            return;
        }

        if (inWood)
        {
            goWithWood();
        }

        // Landed state: the player is either grounded or released by a log or tree hit. Velocity
        // is cleared on every such frame, so the player moves only through the lerp below.
        if (char_ctrl.isGrounded || canClick){
            moveDirection = new Vector3(0, 0, 0);

            canClick = true;

            // First frame after a hop: snap z to the grid, record that as startPos, then place the
            // player exactly on endPos and report the position to the UI.
            if (!haveGrounded)
            {
                checkXZ();

                startPos = transform.position;

                transform.position = endPos;

                ani.Play("idle_lookaround");

                ui.showXY("x:" + transform.position.x + ",z:" + transform.position.z);
            }

            haveGrounded = true;

            if (Input.GetButtonUp("Fire1") && canJump())
            {
                // Angles are read as integers, so setEndPos and the score check match only exact
                // values of 0, 90, 180 and 270.
                int rot = (int)transform.localEulerAngles.y;

                // The 180 facing set by Start is turned forward on the first hop.
                if(rot == 180)
                {
                    transform.localEulerAngles = new Vector3(0, 0, 0);
                    rot = 0;
                }

                // Clearing these flags ends log riding and blocks another hop until the next
                // landing, tree or log contact.
                haveGrounded = false;

                inWood = false;

                canClick = false;


                // This is a unit forward vector: the real travel comes from the lerp toward
                // endPos, while this adds a small push alongside the vertical arc.
                moveDirection = transform.TransformDirection(Vector3.forward);
                startPos = transform.position;
                setEndPos();

                AudioSource.PlayClipAtPoint(jumpClip, this.transform.position);

                ani.Play("swim_float");

                moveDirection.y = jumpSpeed;

                // Only forward hops score, one point each; sideways hops don't.
                if (rot == 0)
                {
                    score++;

                    ui.showNum(score);
                }
            }
        }

        // Gravity of 0.8 is subtracted every frame. On landed frames moveDirection was just reset,
        // so this leaves only a small downward push that keeps the controller grounded.
        moveDirection.y -= 0.8f;

        char_ctrl.Move(moveDirection * Time.deltaTime);

        // Eases x and z by 20% of the remaining gap per frame. Ignoring the controller's own move,
        // going from z 0 toward endPos z 4 gives 0.8, then 1.44, then 1.95.
        transform.position = new Vector3(Mathf.Lerp(transform.position.x, endPos.x, 0.2f),
            transform.position.y,
            Mathf.Lerp(transform.position.z, endPos.z, 0.2f));
    }

    /// <summary>
    /// The target is startPos with x and z truncated to integers, moved one step along the facing;
    /// for example, (3.7, y, 8.2) facing 0 gives (3, y, 12). Any other angle leaves endPos
    /// unchanged.
    /// </summary>
    void setEndPos()
    {
        int angle = (int)transform.localEulerAngles.y;

        float y = startPos.y;

        if (angle == 0)
        {
            endPos = new Vector3((int)startPos.x, y, (int)startPos.z + step);
        }
        else if (angle == 180)
        {
            endPos = new Vector3((int)startPos.x, y, (int)startPos.z - step);
        }
        else if (angle == 90)
        {
            endPos = new Vector3((int)startPos.x + step, y, (int)startPos.z);
        }
        else if (angle == 270)
        {
            endPos = new Vector3((int)startPos.x - step, y, (int)startPos.z);
        }
    }

    /// <summary>
    /// 时候可以跳跃
    /// </summary>
    bool canJump()
    {
        // Only outward sideways hops past a side are refused, such as x 21 facing 90 or x -9
        // facing 270; forward hops always return true.
        int angle = (int)transform.localEulerAngles.y;

        if (transform.position.x > rightSide && angle == 90)
        {
            return false;
        }

        if(transform.position.x < leftSide && angle == 270)
        {
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// 初始化汽车数量
    /// </summary>
    void initCarNum()
    {
        // Spawns five random car prefabs at their prefab positions, without CarNpc or a parent.
        for(int m = 0; m < 5; m++)
        {
            Instantiate(carList[Random.Range(0, carList.Length)]);
        }
    }

    /// <summary>
    /// 增加一个随机的汽车
    /// </summary>
    void addRandomCar()
    {
        // Spawns 7–11 cars with a random speed of 20–40 and a random direction, not attached to
        // any road. The last carList entry is never chosen, because the int Range excludes it.
        int carNum = Random.Range(7, 12);

        for (int m = 0; m < carNum; m++)
        {
            //汽车的类型
            int ran = Random.Range(0, carList.Length - 1);

            GameObject Car = Instantiate(carList[ran]);

            //------脚本动态增加到这个类型上------
            CarNpc carNpc = Car.AddComponent<CarNpc>();

            carNpc.speed = Random.Range(20f, 40f);

            //方向
            int dir = Random.Range(2, 4);
            carNpc.dir = dir;

            if (dir == 2)
            {
                Car.transform.Rotate(0, 90, 0);

                Car.transform.position = new Vector3(Random.Range(6, 10), 0, Random.Range(0, 40));
            }
            else if (dir == 3)
            {
                Car.transform.Rotate(0, -90, 0);

                Car.transform.position = new Vector3(Random.Range(-6, -10), 0, Random.Range(0, 40));
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (gameOver)
        {
            return;
        }

        // Cars kill only outside super mode; during it, a car trigger matches no branch and is
        // ignored.
        if (collider.tag == "Car" && !inSuper)
        {
            gameOver = true;

            Vector3 pos = transform.position;

            GameObject newObj = Instantiate(bloodPrefab);

            newObj.transform.position = pos;

            // The blood burst is removed after six seconds; the floor decal below is not removed
            // here.
            Destroy(newObj, 6);

            //-----------------------------
            GameObject floor = Instantiate(blood_floor_Prefab);

            pos.y += 0.1f;

            floor.transform.position = pos;

            //----------压死的算特殊方式
            //获取别人的名字
            string otherName = collider.gameObject.name;

            // A car whose name contains "m" is lifted to y 5, tipped over by a one-second rotation
            // tween, and destroyed after two seconds.
            if(otherName.IndexOf("m")!=-1)
            {
                Vector3 pos1 = collider.gameObject.transform.position;
                pos1.y = 5;
                collider.gameObject.transform.position = pos1;

                collider.gameObject.transform.DOLocalRotate(new Vector3(0, 90, 90), 1);

                Destroy(collider.gameObject, 2);
            }

            ani.Play("hurt_die");

            AudioSource.PlayClipAtPoint(pzClip, this.transform.position);

            // startDie saves the score right away and shows the end screen half a second later;
            // the camera shake lasts 0.5 seconds with strength 3.
            StartCoroutine(startDie());

            Camera.main.DOShakePosition(0.5f, 3f, 10, 90);
        }
        //--------------碰到金币
        else if (collider.tag == "Coin")
        {
            //金币------------
            GameObject goldEff = Instantiate(goldEffPrefab);

            goldEff.transform.position = transform.position;

            Destroy(goldEff, 3);

            AudioSource.PlayClipAtPoint(starClip, this.transform.position);

            // Each coin adds one point; the coin then flies up 10 and left 15 over half a second
            // and is destroyed after one second.
            score++;

            ui.showNum(score);

            //撞到金币飞走
            collider.gameObject.transform.DOMoveY(collider.gameObject.transform.position.y + 10, 0.5f);

            collider.gameObject.transform.DOMoveX(collider.gameObject.transform.position.x - 15, 0.5f);

            Destroy(collider.gameObject, 1);
        }
        //变身
        else if (collider.tag == "Star")
        {
            AudioSource.PlayClipAtPoint(citieClip, this.transform.position);
            //金币------------
            GameObject goldEff = Instantiate(goldEffPrefab);

            goldEff.transform.position = transform.position;

            Destroy(goldEff, 3);

            // The star acts as a magnet: nearby coins start homing in on the player.
            getAllCoin();

            Destroy(collider.gameObject);
        }
        else if(collider.tag == "Super")
        {
            AudioSource.PlayClipAtPoint(superClip, this.transform.position);
            //金币------------
            GameObject goldEff = Instantiate(goldEffPrefab);

            goldEff.transform.position = transform.position;

            Destroy(goldEff, 3);

            // inSuper stays true for the five seconds of startSuper, during which cars are
            // ignored.
            inSuper = true;

            StartCoroutine(startSuper());

            Destroy(collider.gameObject);
        }
        else if (collider.tag == "Water")
        {
            JumpToWater();
        }
    }

    //跳入水中-------------------
    void JumpToWater()
    {
        // Ends the run. gameOver is set first so that later triggers and Update return early. The
        // splash plays, the player sinks to y -2 over half a second, and startDie begins.
        gameOver = true;

        AudioSource.PlayClipAtPoint(waterClip, this.transform.position);

        //水花!
        GameObject splash = Instantiate(waterPrefab);
        splash.transform.position = transform.position;
        Destroy(splash, 5);

        //向下 缓慢移动
        transform.DOMoveY(-2, 0.5f);

        AudioSource.PlayClipAtPoint(dieClip, this.transform.position);

        StartCoroutine(startDie());
    }

    void standOnWood(GameObject wood)
    {
        // Stores the horizontal offset from the log so the player rides it: a player at x 4 on a
        // log at x 1 gets offset 3, and when the log reaches x 6, goWithWood puts the player at 9.
        // Height is fixed at 0.9.
        inWood = true;

        Vector3 pos = transform.position;

        pos.y = 0.9f;

        transform.position = pos;

        onWood = wood;

        wood_offx = pos.x - wood.transform.position.x;

        print("-------standOnWood---------offx_wood:" + wood_offx);
    }


    void goWithWood()
    {
        // Follows the log's x each frame, keeps z, and drowns the player if the log carries them
        // past -8 or 20.
        transform.position = new Vector3(onWood.transform.position.x + wood_offx, 0.9f, transform.position.z);

        if (transform.position.x > rightSide || transform.position.x < leftSide)
        {
            JumpToWater();
        }
    }



    void getAllCoin()
    {
        // Every coin within 20 units gets a ProjectileTest aimed at the player; farther coins are
        // left alone.
        GameObject[] objList = GameObject.FindGameObjectsWithTag("Coin");

        foreach (GameObject obj in objList)
        {
            float dis = Vector3.Distance(transform.position, obj.transform.position);

            if (dis <= 20)
            {
                ProjectileTest coin = obj.AddComponent<ProjectileTest>();
                coin.target = gameObject;
            }
        }
    }


    //保存记录
    void saveScore()
    {
        // GetInt returns 0 when no best is stored, so any score above zero is recorded on the
        // first run.
        int best = PlayerPrefs.GetInt("bestScore");

        if(score > best)
        {
            PlayerPrefs.SetInt("bestScore", score);
        }

        // The final score is kept in a static that outlives this object; the leaderboard result
        // only reaches upOver's log line.
        Global.score = score;

        Social.ReportScore(score, "YOUR_LEADERBOARD_ID", upOver);
    }

    void upOver(bool success)
    {
        Debug.Log("---up:" + success);
    }


    IEnumerator startDie()
    {
        // The score is saved at once. After 0.5 seconds the die sound plays, the end image is
        // shown, and the player is flattened to a tenth of its height.
        saveScore();

        yield return new WaitForSeconds(0.5f);

        AudioSource.PlayClipAtPoint(dieClip, this.transform.position);

        ui.showOverImage();

        transform.localScale = new Vector3(1, 0.1f, 1);

    }

    IEnumerator startSuper()
    {
        // Swaps the character's shader to shaderList[1] and attaches the effect for five seconds.
        // shaderList[0] is restored only if the run is still going, so a dead player keeps the
        // super look.
        Material mat = this.transform.GetComponentInChildren<SkinnedMeshRenderer>().material;

        mat.shader = shaderList[1];

        GameObject superObj = Instantiate(superEffPrefab);
        superObj.transform.SetParent (transform);
        superObj.transform.position = transform.position;

        yield return new WaitForSeconds(5);

        DestroyImmediate(superObj);

        if (!gameOver)
        {
            mat.shader = shaderList[0];
        }

        inSuper = false;
    }



    /// <summary>
    /// 检测和侧边树木的碰撞
    /// </summary>
    /// <param name="hit"></param>
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        //碰撞盒子
        if (gameOver)
        {
            return;
        }

        // While riding a log, further contacts are ignored; only a new hop, which clears inWood,
        // lets ground hits count again.
        if (inWood)
        {
            return;
        }

        // A log sets canClick, so Update treats the player as landed and allows the next hop.
        if (hit.gameObject.tag == "Wood")
        {
            print("--------on wood???");
            canClick = true;
            standOnWood(hit.gameObject);
        }
        else if (hit.gameObject.tag == "Water")
        {
            JumpToWater();
        }
        else if (hit.gameObject.tag == "Tree")
        {

            print("--------on tree???");

            // A tree cancels the hop: endPos goes back to startPos, so the lerp in Update slides
            // the player back to the tile they left.
            canClick = true;
            endPos = startPos;
        }
    }
}
