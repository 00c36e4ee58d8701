/*
 * Runs a ride-and-attack game for the player's vehicle, driven by an integer state that Update
 * switches on each frame: countdown intro, demo ride, waiting for a touch, ride-on and ready-to-go
 * animations, the running phase, a short post-crash slowdown and game over. FirstStart caches the
 * camera children and shaders, then InitGame loads the selected vehicle, resets globals and props,
 * rebuilds the scene and starts the countdown. While running, each frame reads steering and boost
 * input, updates speed, moves the rigidbody, makes the camera follow and tests hits against scene
 * items and active cars. Picking up a prop lets the sight lock a target; the attack throws the
 * prop, plays a bomb effect and sinks the target. Vehicle, camera and speed live in static fields,
 * so static members such as moveSpeed can reach them.
 */
using System.Linq;
using System.Collections.Generic;
using IceEngine.Interfaces;
using IceEngine.Patterns;
using IceEngine.Utils;
using UnityEngine;
using Object = UnityEngine.Object;
using Color = UnityEngine.Color;
using System;

/// <summary>
/// MonoBehaviour placed on the camera object: FirstStart takes this object's transform and Camera
/// component as the main camera and finds SpeedLine, Rain, Sight and the sky box children under it.
/// </summary>
public class Game : MonoBehaviour {

    #region constvariable
    /// <summary>
    /// State codes stored in _curState through the state setter; the values are not contiguous, and
    /// the setter applies side effects only for some of them.
    /// </summary>
    public const int ST_START = 0;
	public const int ST_RUN = 1;
	public const int ST_OVER = 2;
	public const int ST_AFTER_COLLIDE = 5;
	public const int ST_COUNTDOWN = 10;
	public const int ST_DEMO = 11;
	public const int ST_ROTATE_CAMERA = 12;
	public const int ST_ROTATE_CAMERA_ANGLE = 13;
	public const int ST_READYTORIDE = 14;
    public const int ST_RIDEON_ANIMATION = 15;
	public const int ST_READYTOGO_ANIMATION = 16;

    private const float finalCameraRotateX = 25.0f;
    #endregion

    #region static variable
    /// <summary>
    /// Mirror whether the speed lines and exhaust gas are currently shown, so the show methods
    /// toggle only on a change; nitrogen drains in Update only while isShowGas is true.
    /// </summary>
    private static bool isShowSpeedLine = false;
    private static bool isShowGas = false;
    private static GameObject mycar;
    private static readonly List<Material> mycar_solidShader_materials = new List<Material>();
    private static readonly List<Material> mycar_alphaShader_materials = new List<Material>();
    public static Transform mycar_transform;
    /// <summary>
    /// Pose captured in LoadMyCar; InitGame places the vehicle relative to mycar_initialPos, and
    /// steering keeps the initial x Euler angle while replacing y and z.
    /// </summary>
    private static Vector3 mycar_initialPos;
    private static Vector3 mycar_initEulerAngle;
    private static Quaternion mycar_initRotation;
    private static Collider mycar_collider;
    private static Rigidbody mycar_rigidbody;
    private static GameObject mycar_water;
    private static Animation mycar_animation;

	///main camera
    private static Transform camera_transform; //开场动画的Transform
    private static Camera mainCamera; //主Camera
    private static ParticleEmitter speedLine;
    public static ParticleEmitter rain;
    private static MotionBlurEx motionBlur;
    public static Sight sight = null;

    /// <summary>
    /// Camera follow point before the offset is added: z is copied from the vehicle each frame, x
    /// eases toward it in ReviseCameraX, and the camera ends at camera_move + camera_initOffset.
    /// </summary>
    private static Vector3 camera_move;
    /// <summary>
    /// Built from the camera's x and y and the negative vehicle-to-camera z distance, so adding it
    /// to camera_move keeps the camera that far behind the vehicle.
    /// </summary>
    private static Vector3 camera_initOffset;
    /// <summary>
    /// Recorded again in LoadMyCar and in ST_ROTATE_CAMERA_ANGLE from wherever the camera is at
    /// that moment.
    /// </summary>
    public static Vector3 camera_initialPos; //相机y,z位置 由编辑器调节的

    /// <summary>
    /// Vehicle z minus camera z at load time; for example a vehicle at z 10 and a camera at z -5
    /// give 15, which UpdateCar subtracts from the camera z before updating the active cars.
    /// </summary>
    public static float camera_car_init_distance = 0;

    /// after collide we should slow speed
    private float speed_after_collide = 0f;

    private float game_start_time;

	/// <summary>
	/// realtimeSinceStartup of the last batch in ST_RUN that spawns items and updates time and
	/// score, so that batch runs about every 0.5 s whatever the frame rate.
	/// </summary>
	private float updatetime;

	/// <summary>
	/// Seconds of boost left: touch boost can start only while this is above zero, Update drains it
	/// while the gas is shown, and NITRO pickups top it up to NitrogenTimeCap.
	/// </summary>
	private float last_nitrogen_time;
	private Material skyBoxMaterialUp;
	private Material skyBoxMaterialDown;
    private Shader alphaColor_shader;
    private static Shader solid_shader;
    private static Shader alpha_shader;
    private const int FORWARD = 0;
	private const int LEFT = 1;
	private const int RIGHT = 2;
	public static float acc_DirX = 0;
    public static bool Test = true;

	/// <summary>
	/// Index into the Global per-vehicle tables, read from LocalDB.selectCar in LoadMyCar.
	/// </summary>
	private static int selectCar;
    /// <summary>
    /// Upper bound for forward z speed, used by the moveSpeed setter clamp and the SPEED_UP branch.
    /// </summary>
    public static float maxSpeed;
    #endregion

    #region private varibales
	private static GameUI ui;
	private static GameScene scene;

	/// <summary>
	/// Backing field for curSpeedState; UpdateMyCarByGravitySense switches on it to raise, hold or
	/// lower the forward speed.
	/// </summary>
	private SPEED_STATE _curSpeedState = SPEED_STATE.NORMAL;
    /// <summary>
    /// Stays -1 until the first state assignment; Update's switch has no case for -1, so nothing
    /// but item updates and nitrogen run.
    /// </summary>
    private int _curState = -1;
	private bool isFirstStartGame = true;
	private float position = 0f;
    private float cameraAngleX = 0f;

	private GameObject knife;
	private GameObject bottle;
	private GameObject stick;
	private GameObject propsJunction;
    /// <summary>
    /// Maps Item.KNIFE, Item.BOTTLE and Item.STICK to the hand objects, rebuilt in InitGame;
    /// Global.propsType of -1 means no prop and is never a key.
    /// </summary>
    private Dictionary<int, GameObject> propsMap = new Dictionary<int, GameObject>();
    /// <summary>
    /// Pool of bomb effect objects: a throw takes the first one and moves it to removedBombList,
    /// and it returns when the sink tween starts or in InitGame.
    /// </summary>
    public List<GameObject> bombList;
    private readonly List<GameObject> removedBombList = new List<GameObject> ();

	/// <summary>
	/// Coin popup transform found by the name "Score"; PlayAddCoinAnimation activates it and hands
	/// it to the UI to animate.
	/// </summary>
	private Transform score;
	/// <summary>
	/// Coins earned this run, increased by CoinCap on each popup and cleared in InitGame.
	/// </summary>
	public int goldThisTime = 0;
	/// <summary>
	/// Seconds spent in ST_AFTER_COLLIDE; once past 0.5 the state moves to ST_OVER and this is
	/// cleared.
	/// </summary>
	private float timerCollide;

    /// <summary>
    /// Prop and attack sub-state checked in ST_RUN; only NOPROPS through SIGHTING accept new
    /// pickups, so items hit during ATTACKING are still consumed but give nothing.
    /// </summary>
    public RACER_STATE racerStateInRun;
	/// <summary>
	/// Usual cycle is NOPROPS, PICKINGPROPS, HADPROPS, SIGHTING, ATTACKING and back to NOPROPS;
	/// PICKINGPROPS lasts only inside the pickup call because ShowPickingUpPropsAnimation moves
	/// straight on to HADPROPS.
	/// </summary>
	public enum RACER_STATE{
		NOPROPS,
		PICKINGPROPS,
		HADPROPS,
		SIGHTING,
		ATTACKING
	}

    /// <summary>
    /// SPEED_UP accelerates toward maxSpeed, SLOW_DOWN decelerates to the start speed and then
    /// drops back to NORMAL, and NORMAL holds the start speed.
    /// </summary>
    public enum SPEED_STATE
    {
        NORMAL,
        SPEED_UP,
		SLOW_DOWN
    }

    private static Game _instance;
	/// <summary>
	/// Lazily found with FindObjectOfType; FirstStart assigns it directly and OnDestroy clears it,
	/// so the next access searches the scene again.
	/// </summary>
	public static Game  Instance{
		get {
			if(null == _instance){
				_instance = FindObjectOfType(typeof(Game)) as Game;
			}
			return _instance;
		}
	}

    /// <summary>
    /// Time of the last steering update and the last three smoothed sensor values, used for the
    /// four-sample moving average and the turn-sound test.
    /// </summary>
    private float last_sense_time = 0;
    private float pre0SenseX=0;
    private float pre1SenseX = 0;
    private float pre2SenseX = 0;

    
	/// <summary>
	/// Set to true by the completion of the target's sink tween; ATTACKING waits for this and for
	/// the attack clip to end before returning to NOPROPS.
	/// </summary>
	private bool isNpcMotoAnimationPlayOver = false;
	private float addForceTimer;
	private float skyBoxTimer;
    #endregion
    /// <summary>
    /// Called once per ST_RUN frame: builds a lateral input x from the touch buttons or the
    /// accelerometer, sets the boost state, tilts and shifts the vehicle, applies the edge-of-road
    /// crash test and then steps the forward speed for the current speed state.
    /// </summary>
    private void UpdateMyCarByGravitySense() {
		float x = 0;
        // 使用touch button
        if (!LocalDB.isGravitySensor) {
            // Becomes true only when a touch outside both steering buttons starts a boost; button
            // touches hit continue before the boost check.
            bool isTouching = false;
            foreach (Touch touch in Input.touches) {
                if (touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended) {
                    Vector3 touchPoint = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0));
                    Vector2 center_left = ui.transform.FindChild("leftButton").position;
					Vector3 size_left = ui.transform.FindChild("leftButton").gameObject.collider.bounds.size;                   
                    if (contains(touchPoint, center_left, size_left)) {
						// Steering strength depends on the touch's frame time: a deltaTime of
						// 0.016 gives sqrt 0.126, so x is about -0.126, and it is clamped to -1
						// for long gaps.
						x = -Mathf.Sqrt(touch.deltaTime);
						if(x < -1){
							x = -1;
						}
						continue;
                    }
                    Vector2 center_right = ui.transform.FindChild("rightButton").position;
					Vector3 size_right = ui.transform.FindChild("rightButton").gameObject.collider.bounds.size;
					if(contains(touchPoint, center_right, size_right)){
						x = Mathf.Sqrt(touch.deltaTime);
						if(x > 1){
							x = 1;
						}
						continue;
					}
					// Boosts only while nitrogen remains; showing the gas is what makes Update
					// start draining last_nitrogen_time.
					if(last_nitrogen_time>0) {
						curSpeedState = SPEED_STATE.SPEED_UP;
						isTouching = true;
						if(!isShowGas){
							ShowCarGas();	
						}
						if(!isShowSpeedLine){
							ShowSpeedLine();
						}
					}
                }
            }
			// With no boosting touch, a speed within 4 of the start speed goes straight to NORMAL,
			// which snaps to the start speed, otherwise SLOW_DOWN eases it down.
			if(!isTouching){
				if(moveSpeed.z - Global.START_CAR_SPEED.z < 4) {
					curSpeedState = SPEED_STATE.NORMAL;
				} else {
					curSpeedState = SPEED_STATE.SLOW_DOWN;
				}
				if(isShowGas){
					ShowCarGas(false);	
				}
				if(isShowSpeedLine){
					ShowSpeedLine(false);
				}
			}
            // 使用传感器
        } else {
			// Sensor mode takes the negated y acceleration times the user sensitivity, scales it
			// for screen size and then smooths it.
			x = -Input.acceleration.y * LocalDB.gravitySensor;
            x = AdujustGravitySensor(x);
            // Moving average of the new value and the three previous outputs: with previous 0.2,
            // 0.1 and 0 and a new 0.3 the result is 0.15, which is then shifted into the history.
            x = (pre0SenseX + pre1SenseX + pre2SenseX + x) / 4;
            pre2SenseX = pre1SenseX;
            pre1SenseX = pre0SenseX;
            pre0SenseX = x;
			
			bool isTouching = false;
			// In sensor mode any active touch anywhere on screen boosts, as there are no steering
			// buttons to exclude.
			foreach (Touch touch in Input.touches) {
                    if ((touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)){
                        if(last_nitrogen_time>0) {
							curSpeedState = SPEED_STATE.SPEED_UP;
                            isTouching = true;
							if(!isShowGas){
								ShowCarGas();	
							}
							if(!isShowSpeedLine){
								ShowSpeedLine();
							}
                        }
                    }
            }
			
			if(!isTouching){
				if(moveSpeed.z - Global.START_CAR_SPEED.z < 4) {
					curSpeedState = SPEED_STATE.NORMAL;
				} else {
					curSpeedState = SPEED_STATE.SLOW_DOWN;
				}
				if(isShowGas){
					ShowCarGas(false);	
				}
				if(isShowSpeedLine){
					ShowSpeedLine(false);
				}
			}
        }

        if (Global.m_gamePause) {
            return;
        }
		
		// The turn sound plays only if x is at least 0.1 in size, the previous call was within 0.1
		// s, and x differs from pre0SenseX by 5 or more.
		if (Mathf.Abs(x) >= 0.1f && last_sense_time != 0 && Time.time - last_sense_time <= 0.1f && Mathf.Abs(x-pre0SenseX)>=5.0f) {
			last_sense_time = Time.time;
			pre0SenseX = x;
			Facade.Instance.SendNotification("playSound", "car_turn");
		}
        float x_1 = x;
        // Roll follows x*|x|*250 and yaw x*|x|*20, each clamped to ±60 degrees; x = 0.5 gives roll
        // 62.5 clamped to 60 and yaw 5.
        float eulerAngleZ = x_1 * Mathf.Abs(x_1) * 250;
		float eulerAngleZ_max = 60.0f;
		eulerAngleZ = eulerAngleZ >= eulerAngleZ_max ? eulerAngleZ_max : eulerAngleZ <= -eulerAngleZ_max ? -eulerAngleZ_max : eulerAngleZ;
		float eulerAngleY = x_1 * Mathf.Abs(x_1) * 20;
		eulerAngleY = eulerAngleY >= eulerAngleZ_max ? eulerAngleZ_max : eulerAngleY <= -eulerAngleZ_max ? -eulerAngleZ_max : eulerAngleY;
        mycar_transform.eulerAngles = new Vector3(mycar_initEulerAngle.x, eulerAngleY, eulerAngleZ);
        // Lateral step per call is x*|x|^0.2 and is not scaled by deltaTime; x = 0.5 moves about
        // 0.435 units.
        mycar_rigidbody.MovePosition(mycar_rigidbody.position + new Vector3(x * Mathf.Pow(Mathf.Abs(x), 0.2f), 0, 0));

        // Stored for the next call's turn-sound timing and difference test.
        last_sense_time = Time.time;
        pre0SenseX = x;

        Vector3 pos = mycar_transform.position;
        // a is the distance left to |x| = 5.5: from |x| 3.5 (a = 2) the blood overlay shows 1.2 -
        // a/2, rising from 0.2 to 1.2 at the edge, where a <= 0 crashes.
        float a = 5.5f - (pos.x > 0 ? pos.x : -pos.x);
        if (a <= 2.0f) {
            ui.ShowBlood((1.2f - a / 2));
            if (a <= 0) {
                state = ST_AFTER_COLLIDE;
                speed_after_collide = 0.5f;
                if (!mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_DEATH)) {
                    mycar_animation.Play(Global.MOTO_ANIMATIONS_DEATH);
                }
                return;
            }
        } else {
            ui.ShowBlood(0f);
        }
            // 根据当前车子的速度状态来渐进升高速度或者降低速度
            switch (_curSpeedState)
            {
                // Every branch assigns START_CAR_SPEED, so NORMAL holds the speed at the start
                // speed whatever the current value.
                case SPEED_STATE.NORMAL:
                    if (_moveSpeed.z < Global.START_CAR_SPEED.z - moveAcc.z * Time.deltaTime * 5)
                    { 
                        moveSpeed = Global.START_CAR_SPEED;
                    }
                    else if (_moveSpeed.z > Global.START_CAR_SPEED.z + moveAcc.z * Time.deltaTime * 5)
                    {
                        moveSpeed = Global.START_CAR_SPEED;
                    }
                    else
                    {
                        moveSpeed = Global.START_CAR_SPEED;
                    }
                    break;
                case SPEED_STATE.SPEED_UP:
                    // At or above the cap the backing field is set directly, skipping the setter;
                    // below it the setter adds acceleration, clamps to maxSpeed and refreshes the
                    // speed display and score multiplier.
                    if (_moveSpeed.z >= maxSpeed)
                    {
                        _moveSpeed.z = maxSpeed;
                    }
                    else
                    {
                        moveSpeed += moveAcc * Time.deltaTime;
                    }
                    break;
                case SPEED_STATE.SLOW_DOWN:
                    // Decelerates by moveAcc per second until the start speed is reached, then
                    // switches to NORMAL.
                    if (_moveSpeed.z <= Global.START_CAR_SPEED.z)
                    {
                        moveSpeed = Global.START_CAR_SPEED;
                        curSpeedState = SPEED_STATE.NORMAL;
                    }
                    else
                    {
                        moveSpeed -= moveAcc * Time.deltaTime;
                    }
                    break;
            }
	}

    /// <summary>
    /// Cached acceleration, set from Global.CAR_ACCS in InitGame and refilled by the moveAcc getter
    /// whenever its z is zero or less.
    /// </summary>
    private static Vector3 _moveAcc;
    // 前进速度
    private static Vector3 _moveSpeed;
    //调整重力感应中的数据


    private  float AdujustGravitySensor(float src) {
		// Scales sensor input by the mean of height/854 and width/480, so an 854x480 screen gives
		// 1 and a 1920x1080 one about 2.25.
		int height = Screen.height;
		int width = Screen.width;
		float rate = ((height / (float)854) + (width / (float)480)) / 2;
		return src * rate;
	}

    /// <summary>
    /// Axis-aligned rectangle test in x and y around center, ignoring z, with edges counting as
    /// inside.
    /// </summary>
    private bool contains(Vector3 point, Vector3 center, Vector3 size)
    {
        if (point.x < center.x - size.x / 2 || point.x > center.x + size.x / 2
            || point.y < center.y - size.y / 2 || point.y > center.y + size.y / 2)
        { return false; }
        return true;

    }

    /// <summary>
    /// Adds each physics step to the saved play time; there is no pause check here, and the 1800
    /// and 3600 achievements in UpdateScore read this total.
    /// </summary>
    private void FixedUpdate()
    {
        LocalDB.runTime += Time.deltaTime;
    }

    private void Update()
    {
        // Escape, the Android back key, asks for a pause only while running and not already
        // paused.
        if (!Global.m_gamePause && Input.GetKeyDown(KeyCode.Escape) && _curState == Game.ST_RUN)
        {
            Facade.Instance.SendNotification("pauseGame");
        }

        // scene is null until FirstStart runs, so nothing below runs before that or while paused.
        if (scene == null || Global.m_gamePause) {
            return;
        }
        scene.UpdateItems();
        switch (_curState)
        {
            case ST_RUN:
                // Combo window: the timer counts up to COMBOS_TIME and then resets the combo to 1;
                // an attack inside the window raises the combo and restarts the timer.
                if (_combosTimer < Global.COMBOS_TIME)
                {
                    _combosTimer += Time.deltaTime;
                }
                else
                {
                    CombosTimes = 1;
                    _combosTimer = 0f;
                }

                switch (racerStateInRun) {
					case RACER_STATE.NOPROPS:
						break;
					case RACER_STATE.PICKINGPROPS:
						break;
					case RACER_STATE.HADPROPS:
						// Searches for a target every frame until one is found, then shows the
						// sight between the vehicle and that target.
						Car atkTarget = Car.FindSuitableMotoForAttack(mycar_transform.position);
						if(atkTarget != null){
							racerStateInRun = RACER_STATE.SIGHTING;
							sight.Show(mycar_transform, atkTarget);
						}
						break;
					case RACER_STATE.SIGHTING:
						// Sight result: attack, drop the target and search again, or, before the
						// first ever attack, show the hand hint at the target.
						if(sight.isShouldAttacking()) {
                            if (_combosTimer < Global.COMBOS_TIME)
                            {
                                CombosTimes++;
                                _combosTimer = 0f;
                            }
                            // 如果判定为瞄准，则隐藏手指提示图片
							if(!LocalDB.hasAttackingMoto) {
								LocalDB.hasAttackingMoto = true;
								Facade.Instance.SendNotification("hideHand");
							}
							//进行攻击
							ShowAttackingAnimation();
							PlayAddCoinAnimation();
							//统计
							LocalDB.destroyMotoNum++;
							racerStateInRun = RACER_STATE.ATTACKING;
						} else if(sight.isShouldChangeTarget()){
							racerStateInRun = RACER_STATE.HADPROPS;
							sight.Reset();
                            //如果处于目标切换状态，也隐藏手指提示图片
							if(!LocalDB.hasAttackingMoto) {
								Facade.Instance.SendNotification("hideHand");
							}
						}else if(!LocalDB.hasAttackingMoto) {//仅在第一次攻击前，进行提示
							// Maps the target's world position to screen and then UI coordinates,
							// and places the hint 160 left and 140 up from it.
							Vector3 movetarget_UIScreenPoint = ui.ScreenPointToUICamera(mainCamera.WorldToScreenPoint(sight.MoveTarget.position));
							HandDlg.Positions[HandDlg.ATTACKING_MOTO] = 
								movetarget_UIScreenPoint + new Vector3(-160, 140, 0);//目标前，左上45度
							Facade.Instance.SendNotification(
								"showHand", HandDlg.ATTACKING_MOTO
							);
						}
						break;
					case RACER_STATE.ATTACKING:
						// Finishes the attack only after both the attack clip has ended and the
						// sink tween has reported completion.
						if(!mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_ATTACKING) && isNpcMotoAnimationPlayOver){
							racerStateInRun = RACER_STATE.NOPROPS;
							isNpcMotoAnimationPlayOver = false;

							if(propsMap.ContainsKey(Global.propsType)){
                                GameObject gameObject = null;
								propsMap.TryGetValue(Global.propsType, out gameObject);
								gameObject.SetActiveRecursively(false);
							}

							Global.propsType = -1;
							mycar_animation.Play(Global.MOTO_ANIMATIONS_RUNNING);
							sight.Reset();
							// ScoreCap includes the combo bonus, so higher combos pay more per
							// destroyed target.
							Global.m_score += ScoreCap;
						}
						break;
				}
                // Order matters: cars update first, then input and speed, car collisions, the 0.5
                // s batch, the forward move, the camera and finally item hits, so hits use this
                // frame's positions.
                UpdateCar();
                UpdateMyCarByGravitySense();
                // 碰撞检测 对于除了NPC摩托车外的物体
                UpdateDetectCollisionWithCars();
				float time = Time.realtimeSinceStartup;
				if(time - updatetime >= 0.5f){
					scene.GenerateAllItems();
					UpdateTime();
					UpdateScore();
					updatetime = time;
				}
				
				// Forward motion uses deltaTime, while the lateral step in
				// UpdateMyCarByGravitySense does not.
				mycar_rigidbody.MovePosition(mycar_rigidbody.position + _moveSpeed * Time.deltaTime);
				
				ReviseCameraX(mycar_transform.position);
                // 控制摄像机
				camera_move.z = mycar_transform.position.z;
				// Camera z follows the vehicle exactly; x was eased just above.
				camera_transform.position = camera_move + camera_initOffset;

				DetectCollisionWithItems();
				scene.UpdateGround();
                break;
            case ST_AFTER_COLLIDE:

				// After 0.5 s of slowdown the state setter runs ST_OVER, which pauses and notifies
				// the UI.
				timerCollide += Time.deltaTime;
                if(timerCollide > 0.5f)
				{
						state = ST_OVER;
						timerCollide = 0f;
				}
                
                if (isShowGas) {
    				ShowCarGas(false);	
    			}
    			if(isShowSpeedLine){
    				ShowSpeedLine(false);
    			}
                mycar_water.SetActiveRecursively(false);
				
				// Lowers z by speed_after_collide on the backing field each frame, so the setter's
				// clamp to the range 0 to maxSpeed does not apply.
				_moveSpeed.z -= speed_after_collide;
                // The vehicle only keeps moving while it is less than 50 units ahead of the
                // camera.
                if (mycar_transform.position.z < camera_transform.position.z + 50)
                {
                    mycar_transform.position += _moveSpeed * Time.deltaTime;
                }
                UpdateCar();
                // 控制摄像机推进
                camera_move.z = mycar_transform.position.z;
                camera_transform.position = camera_move + camera_initOffset;
                scene.UpdateGround();
                // Vibrates on every frame of this state.
                iPhoneUtils.Vibrate();
                break;
            case ST_START:
                // Intro: offset z is the negative vehicle-camera distance, so this waits until the
                // vehicle is that distance ahead of the camera, then starts running.
                if (mycar_transform.position.z >= camera_transform.position.z - camera_initOffset.z)
                {
                    state = ST_RUN;
                }
                else
                {
                    //开始游戏initGame后，摄像机移动，摩托车就位
                    ShowMyCar();
                    
                    scene.GenerateAllItems();
                    UpdateTime();
                    UpdateScore();
                    UpdateCar();
                }
                break;
            case ST_COUNTDOWN:
                // Once the vehicle reaches its place, loops the Boat and water children up and
                // down in ping-pong tweens and enters the demo ride.
                if (mycar_transform.position.z >= camera_transform.position.z - camera_initOffset.z)
                {
                    GoTweenConfig config = new GoTweenConfig();
                    config.setIterations(-1, GoLoopType.PingPong);//循环动画
                    config.vector3YProp("localPosition", 0.4f);//高度0.4
                    Go.to(mycar_transform.Find("Boat"), 0.5f, config);
                    GoTweenConfig config2 = new GoTweenConfig();
                    config2.setIterations(-1, GoLoopType.PingPong);//循环动画
                    config2.vector3YProp("localPosition", 0.5f);//高度0.5
                    Go.to(mycar_transform.Find("water"), 0.5f, config2);
                    state = ST_DEMO;
                }
                else
                {
                    ShowMyCar();
                }
                break;
			case ST_ROTATE_CAMERA:
				// Writes the field directly, skipping the setter, so the angle step runs on the
				// next frame.
				_curState = ST_ROTATE_CAMERA_ANGLE;
				break;
			case ST_ROTATE_CAMERA_ANGLE:
				// Re-measures the camera offset from the camera's current position, then waits for
				// a touch.
				camera_initialPos = camera_transform.position;
				camera_car_init_distance = mycar_initialPos.z - camera_initialPos.z;
	    		camera_initOffset = new Vector3(camera_initialPos.x, camera_initialPos.y, -camera_car_init_distance);
	    		camera_move = Vector3.zero;
	        	WaitTouchToGo();
				break;
			case ST_READYTORIDE:
				// Any primary press starts the run; the setter clears camera_move before the bob
				// tweens start.
				if(Input.GetMouseButtonDown(0)){
					state = ST_RUN;
	                GoTweenConfig config = new GoTweenConfig();
	                config.setIterations(-1, GoLoopType.PingPong);//循环动画
	                config.vector3YProp("localPosition", 0.4f);//高度0.4
	                Go.to(mycar_transform.Find("Boat"), 0.5f, config);
	                GoTweenConfig config2 = new GoTweenConfig();
	                config2.setIterations(-1, GoLoopType.PingPong);//循环动画
	                config2.vector3YProp("localPosition", 0.5f);//高度0.5
	                Go.to(mycar_transform.Find("water"), 0.5f, config2);

                    Facade.Instance.SendNotification("hideTouchToGo");
				}
				break;
			case ST_RIDEON_ANIMATION:
				// Chains the clips: when the ride-on clip ends, ready-to-go plays, and when that
				// ends the run starts with the running clip.
				if (!mycar_animation.isPlaying) {
					state = ST_READYTOGO_ANIMATION;
	                if (!mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_READY_TO_GO))
	                {
	                    mycar_animation.Play(Global.MOTO_ANIMATIONS_READY_TO_GO);
	                }
				}
				break;
			case ST_READYTOGO_ANIMATION:
				if (!mycar_animation.isPlaying) {
					state = ST_RUN;
					game_start_time = Time.time;
                    if (!mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_RUNNING))
                    {
                        mycar_animation.Play(Global.MOTO_ANIMATIONS_RUNNING);
                    }
				}
				break;
            case ST_DEMO:
                mycar_transform.position += _moveSpeed * Time.deltaTime;
                // 控制摄像机跟踪
                camera_move.z = mycar_transform.position.z;
                camera_transform.position = camera_move + camera_initOffset;
                scene.UpdateGround();
                break;
        }
		
		// Drains boost whenever gas is shown, in any state, and sends the remaining fraction to
		// the UI; the value can go below zero, which a NITRO pickup clears first.
		if(isShowGas){
			last_nitrogen_time -= Time.deltaTime;
			ui.UpdateNitrogen(last_nitrogen_time / NitrogenTimeCap);
		}
	}

	public void ChangeSoundVolume(){
		
	}


    /// <summary>
    /// Intro step: raises z speed by 10 per frame until it reaches the start speed, and moves the
    /// vehicle at 1.4 times the camera's speed so it catches up with the camera.
    /// </summary>
    private void ShowMyCar()
    {
        if (_moveSpeed.z < Global.START_CAR_SPEED.z)
        {
            _moveSpeed.z += 10;
        }
        if (!mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_RUNNING))
        {
            mycar_animation.Play(Global.MOTO_ANIMATIONS_RUNNING);
        }
        mycar_transform.position += _moveSpeed * 1.4f * Time.deltaTime;
        ReviseCameraX(camera_initialPos);
        camera_move.y = camera_initialPos.y;
        camera_move.z += _moveSpeed.z * Time.deltaTime;
        camera_transform.position = camera_move;
        scene.UpdateGround();
    }

    private void ShowRideOnAnimation()
    {
        if (!mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_RIDE_ON))
        {
            mycar_animation.Play(Global.MOTO_ANIMATIONS_RIDE_ON);
        }
    }

    /// <summary>
    /// Moves camera_move.x at most 0.06 per frame toward pos.x and snaps once within 0.06; for
    /// example, from 1.0 toward 0.5 the next value is 0.94.
    /// </summary>
    private void ReviseCameraX(Vector3 pos)
    {
        float _xDecrement = camera_move.x - pos.x;
        if (_xDecrement > 0.06f)
        {
            camera_move.x -= 0.06f;
        }
        else if (_xDecrement < -0.06f)
        {
            camera_move.x += 0.06f;
        }
        else
        {
            camera_move.x = pos.x;
        }

    }

    public void UpdateTime()
    {
    }

    /// <summary>
    /// Walks the items backward so removals do not shift unvisited entries; the loop ends after the
    /// first item hit, and items past the camera's cull line are disposed.
    /// </summary>
    public void DetectCollisionWithItems()
    {
        if (scene.list_items.Count == 0)
        {
            return;
        }
        for (int i = scene.list_items.Count - 1; i >= 0; --i)
        {
            Item item = scene.list_items[i];
            if (item == null)
            {
                continue;
            }

            // Tests against the world bounds of the vehicle's capsule collider.
            if (item.HitTest(mycar_collider.bounds))
            {
                switch (item.Type)
                {
                    case Item.COIN:
						if(racerStateInRun == RACER_STATE.NOPROPS 
						   || racerStateInRun == RACER_STATE.PICKINGPROPS 
						   || racerStateInRun == RACER_STATE.HADPROPS 
						   || racerStateInRun == RACER_STATE.SIGHTING){

							// A coin may turn into a prop or nitro if the random index matches one
							// of those item types; the converted item stays to be picked up as what
							// it became.
							int random = UnityEngine.Random.Range(0, Global.ITEM_NAME.Length);
							// Random.Range on ints excludes the upper bound, so the roll is an
							// index into Global.ITEM_NAME, and any index other than the four
							// listed cases pays out a coin.
							switch(random){
							case Item.NITRO:
							case Item.KNIFE:
							case Item.BOTTLE:
							case Item.STICK:
								item.Type = random;
								break;
							default:
								PlayAddCoinAnimation();
								break;
							}
						}

                        // In ATTACKING the roll is skipped, so the coin is removed with no popup.
                        if (item.Type == Item.COIN) {
                            item.Dispose();
                            scene.list_items.Remove(item);
                        }
                        break;
                    case Item.OBSTACLE:
                        // A hit within 1/16 of the obstacle's width from its centre is a crash; a
                        // glancing hit gives the obstacle a heavy damped rigidbody and knocks the
                        // vehicle back and away, and only the first contact does so, because the
                        // rigidbody then exists.
                        float dif = mycar_transform.position.x - item.transform.position.x;
                        if (Mathf.Abs(dif) < item.collider.bounds.size.x / 16)
                        {
                            state = ST_AFTER_COLLIDE;
                            // Runs after the setter's half-speed assignment, so an obstacle crash
                            // starts from zero forward speed, while a car crash keeps half the
                            // start speed.
                            moveSpeed = Vector3.zero;
                            if (!mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_DEATH))
                            {
                                mycar_animation.Play(Global.MOTO_ANIMATIONS_DEATH);
                            }
                        }
                        else
                        {
                            Rigidbody rigid = item.transform.gameObject.GetComponent<Rigidbody>();
                            if (rigid == null)
                            {
                                rigid = item.transform.gameObject.AddComponent<Rigidbody>();
                                rigid.mass = 10;
                                rigid.drag = 10;
                                if (mycar_transform.position.x > item.transform.position.x)
                                {
                                    mycar_rigidbody.AddForce(new Vector3(1, 0, -20), ForceMode.Impulse);
                                }
                                else
                                {
                                    mycar_rigidbody.AddForce(new Vector3(-1, 0, -20), ForceMode.Impulse);
                                }
                            }
                        }
                        break;
                    case Item.OBSTACLE_CLIFF: 
                        state = ST_AFTER_COLLIDE;
                        moveSpeed = Vector3.zero;
                        if (!mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_DEATH))
                        {
                            mycar_animation.Play(Global.MOTO_ANIMATIONS_DEATH);
                        }
                        break;
                    case Item.NITRO:
                        // Clears any negative remainder and adds 0.6 of the cap; the UI gets the
                        // ratio before the clamp, so with a cap of 10 and 6 left it shows 1.2 and
                        // then stores 10.
                        last_nitrogen_time = last_nitrogen_time < 0 ? 0 : last_nitrogen_time;
						last_nitrogen_time += NitrogenTimeCap / 1.6666666f;
						ui.UpdateNitrogen(last_nitrogen_time / NitrogenTimeCap);
                        last_nitrogen_time = last_nitrogen_time > NitrogenTimeCap ? NitrogenTimeCap : last_nitrogen_time;
                        item.Dispose();
                        scene.list_items.Remove(item);
                        break;
                    case Item.KNIFE:
                        // A prop is accepted in any state except ATTACKING: the held prop is
                        // hidden, the new one shown and the sight reset, and the pickup animation
                        // moves to HADPROPS; the item is consumed either way.
                        if (racerStateInRun == RACER_STATE.NOPROPS 
						    || racerStateInRun == RACER_STATE.PICKINGPROPS 
						    || racerStateInRun == RACER_STATE.HADPROPS 
						    || racerStateInRun == RACER_STATE.SIGHTING) {
							if(propsMap.ContainsKey(Global.propsType)){
                                GameObject gameObject = null;
								propsMap.TryGetValue(Global.propsType, out gameObject);
								gameObject.SetActiveRecursively(false);
							}
							Global.propsType = Item.KNIFE;
							knife.SetActiveRecursively(true);
							racerStateInRun = RACER_STATE.PICKINGPROPS;
							sight.Reset();
							ShowPickingUpPropsAnimation();
						}
                        item.Dispose();
                        scene.list_items.Remove(item);
                        break;
                    case Item.BOTTLE:
                        if (racerStateInRun == RACER_STATE.NOPROPS 
						    || racerStateInRun == RACER_STATE.PICKINGPROPS 
						    || racerStateInRun == RACER_STATE.HADPROPS 
						    || racerStateInRun == RACER_STATE.SIGHTING) {
							if(propsMap.ContainsKey(Global.propsType)){
                                GameObject gameObject = null;
                                propsMap.TryGetValue(Global.propsType, out gameObject);
								gameObject.SetActiveRecursively(false);
							}
							Global.propsType = Item.BOTTLE;
							bottle.SetActiveRecursively(true);
							racerStateInRun = RACER_STATE.PICKINGPROPS;
							sight.Reset();
							ShowPickingUpPropsAnimation();
						}
                        item.Dispose();
                        scene.list_items.Remove(item);
                        break;
                    case Item.STICK:
                        if (racerStateInRun == RACER_STATE.NOPROPS 
						    || racerStateInRun == RACER_STATE.PICKINGPROPS || 
						    racerStateInRun == RACER_STATE.HADPROPS 
						    || racerStateInRun == RACER_STATE.SIGHTING) {
							
							if(propsMap.ContainsKey(Global.propsType)) {
                                GameObject gameObject = null;
								propsMap.TryGetValue(Global.propsType, out gameObject);
								gameObject.SetActiveRecursively(false);
							}
							Global.propsType = Item.STICK;
							stick.SetActiveRecursively(true);
							racerStateInRun = RACER_STATE.PICKINGPROPS;
							sight.Reset();
							ShowPickingUpPropsAnimation();
						}
						
						item.Dispose();
                        scene.list_items.Remove(item);
                        break;
                }
                // The pickup sound plays for every kind of hit, including obstacles and cliffs.
                Facade.Instance.SendNotification("playSound", "eat_coins");
                break;
            }
            // Culls items whose z has passed the camera z plus half the initial camera z distance.
            if (item.transform.position.z <= camera_transform.position.z + Mathf.Abs(camera_initialPos.z) / 2)
            {
                item.Dispose();
                scene.list_items.Remove(item);
            }
        }
    }

    /// <summary>
    /// Swaps both alpha and solid shaders to the tinted alpha shader with an opaque black tint;
    /// Renderer.materials gives per-renderer instances, so only this object's look changes.
    /// </summary>
    public void SetCarColor(Transform carTransform)
    {
        var renderers = carTransform.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            foreach (Material material in renderer.materials)
            {
                if (material.shader.name == alpha_shader.name)
                {
                    material.shader = alphaColor_shader;
                    material.SetColor("_TintColor", new Color(0, 0, 0, 1));
                }
                else if (material.shader.name == solid_shader.name)
                {
                    material.shader = alphaColor_shader;
                    material.SetColor("_TintColor", new Color(0, 0, 0, 1));
                }
            }  
        }
    }

    public void SetSkyBoxColor()
    {
        // Cross-fades from SKYBOX_COLOR[current] to [next] over SKYBOX_COLOR_CHANGE_TIME; with a
        // change time of 10 and a timer of 2.5 the tint is 0.25 next plus 0.75 current, and at the
        // end a new random next is picked.
        if (skyBoxTimer > Global.SKYBOX_COLOR_CHANGE_TIME)
        {
            skyBoxTimer = 0;
            current = next;
            next = UnityEngine.Random.Range(0, Global.SKYBOX_COLOR.Count);
        }
        else
        {
            skyBoxTimer += Time.deltaTime;
            Color colorVlue = (skyBoxTimer * Global.SKYBOX_COLOR[next] + (Global.SKYBOX_COLOR_CHANGE_TIME - skyBoxTimer) * Global.SKYBOX_COLOR[current]) / Global.SKYBOX_COLOR_CHANGE_TIME;
            skyBoxMaterialUp.SetColor("_TintColor", colorVlue);
            skyBoxMaterialDown.SetColor("_TintColor", colorVlue);
        }
    }

    /// <summary>
    /// Restores the solid shader on every material except those under renderers named SightGreen.
    /// </summary>
    public static void SetCarRecover(Transform carTransform)
    {
        var renderers = carTransform.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            if (renderer.transform.name.Equals("SightGreen")) {
            	continue;
            }
            foreach (Material material in renderer.materials)
            {
                material.shader = solid_shader;
            }
        }
    }

    /// <summary>
    /// Indices into Global.SKYBOX_COLOR for the colour being faded from and the one being faded to.
    /// </summary>
    int current = 1;
    int next = 2;

    /// <summary>
    /// Any overlap with an active car crashes; unlike obstacle hits, speed is left at the setter's
    /// half start speed.
    /// </summary>
    private void UpdateDetectCollisionWithCars()
    {
        if (Car.HitTestWithActiveCars(mycar_collider))
        {
            state = ST_AFTER_COLLIDE;
            if (!mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_DEATH))
            {
                mycar_animation.Play(Global.MOTO_ANIMATIONS_DEATH);
            }
        }
    }

    /// <summary>
    /// Runs in the 0.5 s batch, but each call adds only the current frame's deltaTime*90 as
    /// distance, for example 1.44 at 0.016 s.
    /// </summary>
    private void UpdateScore() {
        float delta_distance = Time.deltaTime * 90;
        // 统计积分
        Global.m_distance += delta_distance;
      
        LocalDB.runDistance += delta_distance;
		// 随着用户在游戏中逐渐的加权速度，摩托车的数量也随着增加
		Global.maxNpcCarNum = 4 + (int) (Global.m_distance / 1000);
        // The NPC cap is 4 plus one per 1000 distance, limited to ST_COUNTDOWN's value of 10; a
        // distance of 3500 gives 7.
        Global.maxNpcCarNum = Global.maxNpcCarNum > ST_COUNTDOWN ? ST_COUNTDOWN : Global.maxNpcCarNum; //限制最大值
        Global.m_score += Global.m_scoreMultiFactor * delta_distance;
        ui.score = (int) Global.m_score;
        ui.coinNum = LocalDB.gold;
        // Each check unlocks its achievement index once, guarded by status 0, and saves LocalDB
        // right away; this first one requires exactly one destroyed target.
        if (LocalDB.destroyMotoNum == 1 && LocalDB.getAchievementStatus(0) == 0) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(0, 1);
			LocalDB.save();
		}
		if (LocalDB.runDistance > 100000 && LocalDB.getAchievementStatus(1) == 0) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(1, 1);
			LocalDB.save();
		}
		if (LocalDB.runDistance > 500000 && LocalDB.getAchievementStatus(2) == 0) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(2, 1);
			LocalDB.save();
		}
		if (LocalDB.runDistance > 1000000 && LocalDB.getAchievementStatus(3) == 0) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(3, 1);
			LocalDB.save();
		}
		
		if((int)Global.m_distance > 5000 && LocalDB.getAchievementStatus(4) == 0) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(4, 1);
			LocalDB.save();
		}
		if((int)Global.m_distance > 20000 && LocalDB.getAchievementStatus(5) == 0) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(5, 1);
			LocalDB.save();
		}
		if((int)Global.m_distance > 50000 && LocalDB.getAchievementStatus(6) == 0) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(6, 1);
			LocalDB.save();
		}
		
		if(LocalDB.runTime > 1800 && LocalDB.getAchievementStatus(7) == 0) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(7, 1);
			LocalDB.save();
		}
		if(LocalDB.runTime > 3600 && LocalDB.getAchievementStatus(8) == 0) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(8, 1);
			LocalDB.save();
		}
		if(LocalDB.destroyMotoNum > 200 && LocalDB.getAchievementStatus(9) == 0) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(9, 1);
			LocalDB.save();
		}
		if(LocalDB.destroyMotoNum > 1000 && LocalDB.getAchievementStatus(10) == 0) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(10, 1);
			LocalDB.save();
		}
		if (LocalDB.getAchievementStatus(11) == 0 && LocalDB.destroyMotoNum > 5000) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(11, 1);
			LocalDB.save();
		}
		if (LocalDB.getAchievementStatus(16) == 0 && LocalDB.goldNoConsume > 100000) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(16, 1);
			LocalDB.save();
		}
		if (LocalDB.getAchievementStatus(17) == 0 && LocalDB.goldNoConsume > 1000000) {
			ui.ShowAchievementCue();
            LocalDB.saveAchievement(17, 1);
			LocalDB.save();
		}
    }

    /// <summary>
    /// Passes the camera z minus the vehicle-camera distance to the active cars and spawns NPCs on
    /// every tenth frame.
    /// </summary>
    private void UpdateCar()
    {
        Car.UpdateActiveCars(camera_transform.position.z - camera_car_init_distance);
        if (Time.frameCount % 10 == 0)
        {
            NpcCar.GenerateNpcCars();
        }
    }

    /// <summary>
    /// Raycasts from the mouse position up to 10000 units and returns the hit point, or the zero
    /// vector if nothing is hit.
    /// </summary>
    public Vector3 GetPhyWorldPoint()
    {
        Vector3 worldPoint = Vector3.zero;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(ray, out hit, 10000))
        {
            worldPoint = hit.point;
        }

        return worldPoint;
    }

    /// <summary>
    /// Checks x and z against the bounds inclusively and ignores y.
    /// </summary>
    public bool IsPointInBounds(Bounds _bounds, Vector3 _point)
    {
        bool isInBounds = false;
        Vector3 min = _bounds.min;
        Vector3 max = _bounds.max;
        if (_point.x >= min.x && _point.x <= max.x
            && _point.z >= min.z && _point.z <= max.z)
        {
            isInBounds = true;
        }
        return isInBounds;
    }

    private Vector3 GetScreenPoint(Vector3 worldPoint)
    {
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(worldPoint);
        return screenPoint;
    }

    public float nitrogenTime {
		get {
			return last_nitrogen_time;
		}
		set{
			last_nitrogen_time = value;
		}
	}

    /// <summary>
    /// Returns early when z is unchanged, so x or y changes alone are dropped; otherwise clamps z
    /// to the range 0 to maxSpeed, shows it, and above the start speed sets the multiplier to the
    /// whole number of SCORE_MULTI_STEP steps, at least 1.
    /// </summary>
    public static Vector3 moveSpeed {
		get {
			return _moveSpeed;
		}
		set {
			if (_moveSpeed.z == value.z)
			{
				return;
			}
			float speed_max = maxSpeed;
			value.z = value.z > speed_max ? speed_max : value.z < 0 ? 0 : value.z;
			_moveSpeed = value;
			
			float curSpeed = _moveSpeed.z;
			ui.speed = curSpeed;
			float curRegionMax = (Global.START_CAR_SPEED).z;
			if (curSpeed > curRegionMax) {
				// For example, with a start speed of 30, a step of 5 and a speed of 47 the result
				// is 3; at or below the start speed the multiplier is left as it was.
				int result = (int)((curSpeed - curRegionMax) / Global.SCORE_MULTI_STEP[selectCar]);
				result = result < 1 ? 1 : result;
				if (result != Global.m_scoreMultiFactor) {
					ui.scoreTimes = result;
					Global.m_scoreMultiFactor = result;
				}
			} 
		}
    }

    /// <summary>
    /// Refills from the selected vehicle's table entry whenever the cached z is zero or less.
    /// </summary>
    public Vector3 moveAcc { 
        get {
			if(_moveAcc.z <= 0) {
				_moveAcc = Global.CAR_ACCS[selectCar];
			}
			return _moveAcc;
		}
        set { 
            _moveAcc = value;
        }
    }

    private void ResetSpeed() {
		curSpeedState = SPEED_STATE.NORMAL;	
    }

    /// <summary>
    /// Write-only; a real change starts the looping run sound when entering SPEED_UP and stops it
    /// for any other state.
    /// </summary>
    public SPEED_STATE curSpeedState {
        set {
			if(_curSpeedState == value) return;
            _curSpeedState = value;
			if(value == SPEED_STATE.SPEED_UP) {
				Facade.Instance.SendNotification("playSoundLoop", "run");
			} else {
				Facade.Instance.SendNotification("stopSound", "run");
			}
        }
    }

    /// <summary>
    /// Scheduled by FirstStart through InvokeRepeating, first after 50 s and then every 30 s.
    /// </summary>
    private void GC() {
		SafeObjPool<GameObject>.GC();
    }

   

	/// <summary>
	/// Toggles the gas1 and gas2 children when they exist; the flag is set even if neither is
	/// found.
	/// </summary>
	private void ShowCarGas(bool value = true) {
		Transform transform = mycar_transform.Find ("gas1");
		if (transform) {
			transform.gameObject.active = value;
		}
		transform =  mycar_transform.Find ("gas2");
		if (transform) {
			transform.gameObject.active = value;
		}	
		isShowGas = value;
	}

	/// <summary>
	/// With the default argument the condition is always true, so the clip restarts and the state
	/// becomes HADPROPS.
	/// </summary>
	private void ShowPickingUpPropsAnimation(bool value = true){
		if(!mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_READYTOATTACKING) || value){
			mycar_animation.Play(Global.MOTO_ANIMATIONS_READYTOATTACKING, PlayMode.StopSameLayer);
			racerStateInRun = RACER_STATE.HADPROPS;
		}
	}
	
	/// <summary>
	/// Starts the throw only if the attack clip is not already playing, so repeated calls do not
	/// throw twice.
	/// </summary>
	public void ShowAttackingAnimation() {
		if(!mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_ATTACKING)) {
			mycar_animation.Play(Global.MOTO_ANIMATIONS_ATTACKING, PlayMode.StopSameLayer);
			ShowPropThrowAnimation();
		}
	}

	/// <summary>
	/// Adds CoinCap to this run's coins, shows the popup with that amount and animates it from the
	/// vehicle's screen position; the label is found once and cached.
	/// </summary>
	public void PlayAddCoinAnimation(){
        goldThisTime += CoinCap;
		score.gameObject.SetActiveRecursively(true);
        if (scoreNum == null)
        {
            scoreNum = score.Find("Number").GetComponent<UILabel>();
        }
        scoreNum.text = CoinCap.ToString();
		ui.PlayAddCoinAnimation(score, mainCamera.WorldToScreenPoint(mycar_transform.position)); 
    }
	
	/// <summary>
	/// Shows the prop animation.
	/// 1. 道具飞出
	/// 2. 两个特效爆炸并消失
	/// </summary>
	private UILabel scoreNum;
    /// <summary>
    /// Bomb taken for the current throw, kept until the sink tween starts and returns it to
    /// bombList.
    /// </summary>
    private GameObject bombTemp = null;
	/// <summary>
	/// Needs Global.propsType to be a key in propsMap. Flies the held prop to the target; on
	/// arrival it restores the prop's pose, fires a pooled bomb at the target, tints the target and
	/// sinks it 6 units after 0.3 s, and marks the animation finished when the sink completes.
	/// </summary>
	public void ShowPropThrowAnimation(){
        GameObject gameObject = null;
        propsMap.TryGetValue(Global.propsType, out gameObject);
		Transform propTrans = gameObject.transform;
		Vector3 preLocPos = propTrans.localPosition;
		Quaternion preLocRot = propTrans.localRotation;
		//道具飞出动画
		GoTweenConfig config = new GoTweenConfig();
		config.position(sight.MoveTarget.position);
		config.setEaseType(GoEaseType.BounceOut);
		config.localRotation(new Vector3(
			gameObject.transform.localRotation.x + 360,
			gameObject.transform.localRotation.y + 360,
			gameObject.transform.localRotation.z + 360)
		);
		config.onComplete(delegate(AbstractGoTween obj) {
						propTrans.localPosition = preLocPos;
						propTrans.localRotation = preLocRot;
						if(bombList.Count!=0){
							bombTemp = bombList[0];
							bombList.RemoveAt(0);
							removedBombList.Add (bombTemp);
							bombTemp.transform.position = sight.MoveTarget.position;
							//特效1
							ParticleEmitter em = bombTemp.GetComponent<ParticleEmitter> ();
							em.ClearParticles ();
							em.Emit ();
						}
			//隐藏道具
			GoTweenConfig config2 = new GoTweenConfig ();
			config2.position (sight.MoveTarget.position + new Vector3 (0, -6, 0));
			config2.setDelay(0.3f);
			config2.onStart (delegate(AbstractGoTween obj2) {
                SetCarColor(sight.MoveTargetPrevious);
                if (bombTemp != null) {
                    if(!bombList.Contains(bombTemp)) {
                        removedBombList.Remove(bombTemp);
                        bombList.Add(bombTemp);
                    }
                    bombTemp = null;
                }
						
				});
			config2.onComplete(delegate(AbstractGoTween obj2){
					isNpcMotoAnimationPlayOver = true;
				});
			Go.to(sight.MoveTarget, 0.6f, config2);
			
			// Disables the target's box collider so the sinking target no longer registers hits.
			BoxCollider box = sight.MoveTarget.GetComponent<BoxCollider>();
			if(box != null) box.enabled = false;
			//对于第一人摩托车要做多做一件事
			if(sight.MoveTarget != null) {
				// Stops the target car and sets its IsCollider flag.
				sight.MoveTargetCar.Speed = 0;
				sight.MoveTargetCar.IsCollider = true;
			}
			sight.Reset();
		});
		Go.to(propTrans, 0.6f, config);
	}
	
	/// <summary>
	/// Activates or deactivates the speed-line emitter only on a change, keeping the flag in step.
	/// </summary>
	private void ShowSpeedLine(bool value = true) {
		if(isShowSpeedLine != value) {
			speedLine.gameObject.SetActiveRecursively(value);
			isShowSpeedLine = value;
		}
	}

    /// <summary>
    /// Caps the frame rate at 60 and shows a banner when the config flag allows it.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = 60;
        if (TaltetixConf.isShowBanner)
            ShowBanner();
    }

    void OnDestroy() {
		_instance = null;
	}

	/// <summary>
	/// Needs camera_transform set first. Destroys any previous vehicle, loads the Car/Moto prefab
	/// for the selected index from Resources, caches its components and starting pose, and
	/// re-measures the camera offset from the camera's current position.
	/// </summary>
	private void LoadMyCar()
    {
		if(mycar != null){
            Object.DestroyImmediate(mycar);
        }
        selectCar = LocalDB.selectCar;
        maxSpeed = Global.MAX_CAR_SPEED[selectCar];
		GameObject go = Resources.Load("Car/Moto" + selectCar) as GameObject;
		mycar = Object.Instantiate(go) as GameObject;
		mycar.name = "MyMoto";
		
		mycar_transform = mycar.transform;
		mycar_collider = mycar.GetComponent<CapsuleCollider>();
		if (mycar_collider == null) {
			Debug.LogError("my car hadn't band BoXCollider");
		}
		mycar_rigidbody = mycar.GetComponent<Rigidbody>();
		if (mycar_rigidbody == null) {
			Debug.LogError("my car hadn't band Rigidbody");
		}
		mycar_water = mycar_transform.Find("water").gameObject;
		if (mycar_water == null) {
			Debug.LogError("mycar water hadn't band");
		}
        mycar_animation = mycar.GetComponent<Animation>();

		mycar_initialPos = mycar_transform.position;//可调
		mycar_initEulerAngle = mycar_transform.eulerAngles;
		mycar_initRotation = mycar_transform.rotation;
        
        //摄像机把握与这个车的水平距离
        camera_initialPos = camera_transform.position;
		camera_car_init_distance = mycar_initialPos.z - camera_initialPos.z;
		camera_initOffset = new Vector3(camera_initialPos.x, camera_initialPos.y, -camera_car_init_distance);
        camera_move = Vector3.zero;


        mycar_solidShader_materials.Clear();
        mycar_alphaShader_materials.Clear();
    }

    /// <summary>
    /// Resets the camera before LoadMyCar so the offset is measured from the initial position, then
    /// rebuilds props, flags, UI, globals and the scene, places the vehicle and starts the
    /// countdown.
    /// </summary>
    public void InitGame()
    {
        camera_transform.position = camera_initialPos;
        camera_move = Vector3.zero;
        motionBlur.enabled = false;
        last_nitrogen_time = NitrogenTimeCap;
		goldThisTime = 0;
        LoadMyCar();
        //hierarchy中的PropsJunction游戏物体的相关子节点
		propsJunction = GameObject.FindWithTag("PropsJunction");
		if (propsJunction == null){
			Debug.LogError("don't set the props junction");
		}
		// Transform.Find returns null for a missing child, so these lines need all three children
		// under the PropsJunction object.
		knife = propsJunction.transform.Find("Knife").gameObject;
		bottle = propsJunction.transform.Find("Bottle").gameObject;
		stick = propsJunction.transform.Find("Stick").gameObject;
		if (knife == null || bottle == null || stick == null){
			Debug.LogError("don't band  props in racer hand");
		}
		knife.SetActiveRecursively(false);
		bottle.SetActiveRecursively(false);
		stick.SetActiveRecursively(false);

		propsMap.Clear();
		propsMap.Add(Item.KNIFE, knife);
		propsMap.Add(Item.BOTTLE, bottle);
		propsMap.Add(Item.STICK, stick);
		
        //动画播放结束标志
		isNpcMotoAnimationPlayOver = false;

        //加速是否打开
        isShowSpeedLine = false;
        isShowGas = false;

		ShowCarGas(false);
		ShowSpeedLine(false);
		

        //游戏初始化时将摩托车加速度设置为正常
        curSpeedState = SPEED_STATE.NORMAL;

		
        //开始游戏，游戏界面任然是第一视角
        ui.SetActiveRecursively(true);
		ui.Reset(true);
        ui.StartGame();
        
        Global.m_gamePause = false;
		
        //总摩托车开始时，摩托车的数量
		Global.maxNpcCarNum = 4;
        //清空0
        Global.m_score = 0;
        Global.m_distance = 0;
        Global.m_scoreMultiFactor = 1;
        pre0SenseX = pre1SenseX = pre2SenseX = 0;

		Global.propsType = -1;
		racerStateInRun = RACER_STATE.NOPROPS;
		sight.Reset();
		
		hasShowedAchieSignList.Clear();
		// Static list reset to five false entries on each init.
		for (int i = 0; i < 5; i++)
        {
            hasShowedAchieSignList.Add(false);
        }
		
		//删除、重建场景
        scene.InitScene();
		 
		_moveAcc = Global.CAR_ACCS[selectCar];
        Vector3 position = mycar_initialPos;
        // Puts the vehicle one camera distance behind its initial z: an initial z of 10 and a
        // distance of 15 give -5, the camera's own z, so the intro drives it forward into place.
        position.z += camera_initOffset.z;
        mycar_transform.position = position;
        // Returns bombs still out from earlier throws to the pool, then activates every bomb with
        // emission off so each one fires only through Emit.
        for (int i = removedBombList.Count - 1; i >= 0; --i) {
        	bombList.Add(removedBombList[i]);
        }
        removedBombList.Clear();
        for (int i = bombList.Count - 1; i >= 0; --i) {
        	bombList[i].SetActiveRecursively(true);
        	bombList[i].GetComponent<ParticleEmitter>().emit = false;
        }
		StartCountDown();
    }

    /// <summary>
    /// Must run once before InitGame, which it calls at the end: registers this instance, caches
    /// the camera children, the popup and the UI and scene singletons, hides the preset Moto
    /// objects, schedules GC and looks up the three shaders.
    /// </summary>
    public void FirstStart() {
		_instance = this;

        camera_transform = gameObject.transform;
        mainCamera = gameObject.GetComponent<Camera>();

        // speedLine: 加速时的效果
		speedLine = gameObject.transform.Find("SpeedLine").GetComponent<ParticleEmitter>();
		rain = gameObject.transform.Find("Rain").GetComponent<ParticleEmitter>();
		sight = gameObject.transform.Find("Sight").GetComponent<Sight>();

		//背景底色
		skyBoxMaterialUp = gameObject.transform.Find("SkyBoxUp").GetComponent<MeshRenderer>().material;
		skyBoxMaterialDown = gameObject.transform.Find("SkyBoxDown").GetComponent<MeshRenderer>().material;
        //窗光效果
        motionBlur = gameObject.GetComponent<MotionBlurEx>();

		//获取金币
		score = GameObject.Find("Score").transform;
		if (score == null) {
			Debug.LogError("hadn't set the coin score gameobject");
		}
        //一开始是第三视角，隐藏摩托车
        for (int i = 0; i < Global.MAIN_MOTO_NUM; ++i)
        {
            // Hides scene objects named Moto0 up to Global.MAIN_MOTO_NUM - 1, skipping names that
            // are missing.
            GameObject go = GameObject.Find("Moto" + i);
            if (go != null)
            {
                go.SetActiveRecursively(false);
            }
        }

		camera_initialPos = camera_transform.position;
		ui = GameUI.instance;
		scene = GameScene.Instance;
        InvokeRepeating("GC", 50, 30);

        alphaColor_shader = Shader.Find("iPhone/AlphaBlend_Color");
        alpha_shader = Shader.Find("iPhone/AlphaBlend");
        solid_shader = Shader.Find("iPhone/SolidTexture");

        InitGame();
    }
	/// <summary>
	/// Starts the count down.
	/// </summary>
	public void StartCountDown() {
		// The setter unpauses and sets half the start speed for the intro.
		state = ST_COUNTDOWN;
		Facade.Instance.SendNotification("countdown");
	}
	
	public void WaitTouchToGo() {
		// Through the setter, which has no case for this state, so only _curState changes; Update
		// then waits for a press.
		state = ST_READYTORIDE;
		Facade.Instance.SendNotification("touchToGo");
	}

    private delegate void Callback();

    public void RotateCamera() {
		// Update passes through ST_ROTATE_CAMERA_ANGLE, which re-measures the offset and waits for
		// a touch.
		state = ST_ROTATE_CAMERA;
    }
	
		
	public void RestartGame() {
		// Clears active cars and the scene before InitGame rebuilds them.
		Dispose();
		InitGame();
	}
	
	public void Dispose() {
		Car.ClearActiveCars();	
		scene.DestroyGameScene();
	}

	// 触摸开始，触发
	public void StartGame() {
		// The setter clears camera_move; the start time is recorded for this run.
		state = ST_RUN;
		game_start_time = Time.time;
		ui.StartGame();
        Facade.Instance.SendNotification("playBgMusic");
	}

    // 触发
    public void Resume()
    {
        // Clears the global pause, which Update and the steering code check, and tells the UI.
        Global.m_gamePause = false;
        ui.ResumeGame();
    }

	public void HideProp() {
		// Hides the held prop, if any; Global.propsType is left unchanged.
		if(propsMap.ContainsKey(Global.propsType)){
            GameObject gameObject = null;
            propsMap.TryGetValue(Global.propsType, out gameObject);
			gameObject.SetActiveRecursively(false);
		}
	}
	
    // 触发
    public void Pause()
    {
        // Update returns early while this is set, so the game loop freezes, but FixedUpdate keeps
        // adding to runTime.
        Global.m_gamePause = true;
    }

    private void OnApplicationFocus(bool value) {
        if (!Global.m_gamePause && value) {
        }
    }

    public int state
    {
        get { return _curState; }
        set
        {
            // Side effects run before the value is stored, and assigning the current value runs
            // them again.
            switch (value)
            {
                case ST_RUN:
                    // Clears the follow point; its x then eases in from 0 through ReviseCameraX.
                    camera_move = Vector3.zero;
                    break;
                case ST_START:
                case ST_COUNTDOWN:
                    Global.m_gamePause = false;
                    // The intro starts at half the start speed, and ShowMyCar raises it.
                    _moveSpeed = Global.START_CAR_SPEED * 0.5f;
                    break;
                case ST_DEMO:
                	Global.m_gamePause = false;
                    _moveSpeed = Global.START_CAR_SPEED;
                    camera_move = Vector3.zero;
                    break;
                case ST_OVER:
                    // Pauses, resets the speed state and stops the run sound, hides the game UI
                    // and sends the game-over notification.
                    Global.m_gamePause = true;
                    curSpeedState = SPEED_STATE.NORMAL;
                    _curState = -1;
                    ui.SetActiveRecursively(false);
                    Facade.Instance.SendNotification("gameOver");
                    break;
                case ST_AFTER_COLLIDE:
                    Facade.Instance.SendNotification("playSound", "car-collision");
                    speed_after_collide = 0.5f;
        			// Starts the slowdown at half the start speed with a 0.5 per-frame decrease.
        			_moveSpeed = Global.START_CAR_SPEED * 0.5f;
					break;
            }
            // Runs after the switch, so for ST_OVER the -1 set above is replaced by ST_OVER, for
            // which Update has no case.
            this._curState = value;
        }
    }

    /// <summary>
    /// Boost seconds = (base rank + upgrade rank) * per-rank time + base time; for example, ranks 2
    /// and 1 with 2 per rank and base 5 give 11.
    /// </summary>
    public int NitrogenTimeCap {
    	get {
    		int selectCar = LocalDB.selectCar;
    		return (Global.CAR_NITROGEN_RANK[selectCar] + LocalDB.getReinforcedNitrogenRank(selectCar)) * Global.CAR_NITROGENTIME_CAP_PER_RANK + Global.CAR_BASE_NITROGENTIME_CAP;
    	}
    }
    
    public int ScoreCap {
    	get {
    		int selectCar = LocalDB.selectCar;
    		// Adds 50 per combo step above 1; _combosTimes starts at -1, so until the first combo
    		// reset the bonus is -100.
    		return (Global.CAR_SCORE_RANK[selectCar] + LocalDB.getReinforcedScoreRank(selectCar)) * Global.CAR_SCORE_CAP_PER_RANK + Global.CAR_BASE_SCORE_CAP + (CombosTimes-1) * 50;
    	}
    }
    
	public int CoinCap {
    	get {
    		int selectCar = LocalDB.selectCar;
    		// Same pattern as ScoreCap but adds one coin per combo step above 1.
    		return (Global.CAR_COIN_RANK[selectCar] + LocalDB.getReinforcedCoinRank(selectCar)) * Global.CAR_COIN_CAP_PER_RANK + Global.CAR_BASE_COIN_CAP + (CombosTimes-1);
    	}
    }

    /// <summary>
    /// Static, so the combo timer and count carry over between runs; InitGame does not reset them.
    /// </summary>
    private static float _combosTimer = 0f;
    private static int _combosTimes = -1;
    public int CombosTimes
    {
        get { return _combosTimes; }
        set
        {
            if (_combosTimes != value)
            {
                _combosTimes = value;
            }
        }
    }

    public void ShowBanner(){
        // Requests a banner through the ad singleton with the argument 8.
        TaltetixAd.Instance.ShowBannerAd(8);
    }

    /// <summary>
    /// Static flags list, refilled with five false entries by InitGame.
    /// </summary>
    private static List<bool> hasShowedAchieSignList = new List<bool>();
}
