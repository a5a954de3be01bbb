/*
 * Runs the on-screen driving and shooting controls. Awake hooks press and drag events and finds
 * the player car manager, which Start needs to fetch the player's gun and car info. The press
 * handlers mirror their button state into public flags. Dragging the steering wheel turns its
 * graphic and sets carSteer between -1 and 1, and Update eases the wheel back to centre once it is
 * released. Each frame, Update also drives the fire button's reload ring from the gun state and
 * lets the Z key start looping fire. setCarControlKind chooses which controls are visible, and the
 * tutorial methods show or hide the pointing fingers.
 */
using UnityEngine;
using UI.Speed;
using UI.GPS;
using UI.Task;
using UI.BloodUI;

/*游戏界面右下角的汽车控制按钮：射击按键和方向盘
 *方向盘控制汽车转向
 *坦克的射击按键
 *当坦克在无弹药的状态下，会开始自动装弹，自动装弹中坦克的雷达图显示装弹进度
 *坦克有多发炮弹齐射的装置，按下按键后开始向射击方向连续发射炮弹，再次按下停止
 */
//游戏界面右下角的汽车控制按钮和装弹控制

public class GameScreenCarCtrlManager : MonoBehaviour
{
  public UISprite tutorFinger;
  public UITweener tutorAction;
  public UISprite tutorFingerAcc;
  public UITweener tutorActionAcc;
  public GameObject fireButton;
  GunFire gun;
  EscapeCarInfo carInfo;
  private PlayerCarObjectManager PlayerCarManager;


  //坦克射击按键的装弹状态指示
  public UISprite gunCircle;
  public UISprite gunHandle;
  //汽车的控制方案：
  //方向盘控制
  //按键操作时的加速、减速和左右转弯
  public GameObject SpeedUpButton;
  public GameObject SpeedDownButton;
  public GameObject LeftTurnButton;
  public GameObject RightTurnButton;
  //方向盘
  public GameObject SteerWheel;
  //主角汽车的血量显示
  public GameObject CarBlood;
  //汽车控制状态标志
  public bool isSpeedUp;
  public bool isSpeedDown;
  public bool isLeftTurn;
  public bool isRightTurn;
  public float carSteer;


  //坦克射击的装弹进度UI状态
  private Color gunCircleColor;
  //是否按住方向盘
  private bool isPressWheel;
  //装弹开始后已过去的时间
  private float reLoadPassTime;
  //坦克成功完成一次装弹需要的倒计时时长
  private float ReloadDeltaTime;
  /// <summary>
  /// Makes ReloadBegin run once per empty-magazine period; it is reset when the gun has bullets
  /// again.
  /// </summary>
  private bool isRelaodInited;
  /// <summary>
  /// Once the player has pressed fire, addFireButtonTutor stops showing the finger.
  /// </summary>
  private bool isPressedFireButton;
  #region "初始化设置界面各显示对象初始状态，初始化控制变量，获取主角操作对象的各控制脚本"

  //所有初始化工作
  void Awake()
  {
    // The fire handler is assigned with = and replaces any earlier one, while the other handlers
    // are added with +=.
    UIEventListener.SpecialGet(fireButton).onPress = FireButtonClick;
    UIEventListener.SpecialGet(SpeedUpButton).onPress += SpeedUpButtonClick;
    UIEventListener.SpecialGet(SpeedDownButton).onPress += SpeedDownButtonClick;
    UIEventListener.SpecialGet(LeftTurnButton).onPress += LeftTurnButtonClick;
    UIEventListener.SpecialGet(RightTurnButton).onPress += RightTurnButtonClick;
    UIEventListener eSteerWheel = UIEventListener.SpecialGet(SteerWheel);
    eSteerWheel.onPress += steerWheelButtonClick;
    eSteerWheel.onDrag += steerWheelButtonDrag;
    PlayerCarManager = GameObject.FindGameObjectWithTag("UserControlInput").GetComponent<PlayerCarObjectManager>();


  }

  void Start()
  {

    gunCircleColor = gunCircle.color;
    carSteer = 0;
    isPressWheel = false;
    // Start depends on Awake having found PlayerCarManager to reach the Player object.
    gun = PlayerCarManager.Player.GetComponent<GunFire>();
    gun.setButton(fireButton.transform);
    carInfo = PlayerCarManager.Player.GetComponent<EscapeCarInfo>();
    initGameModelShow();
  }

  public void addFireButtonTutor()
  {
    if (isPressedFireButton)
    {
      return;
    }
    tutorFinger.enabled = true;
    tutorAction.enabled = true;
    tutorAction.ResetToBeginning();
  }


  void hideTutor()
  {
    // Acts only while the finger is visible: it hides the finger, records the fire tutorial as
    // done and sets the time scale back to 1.
    if (tutorFinger.enabled)
    {
      tutorFinger.enabled = false;
      tutorAction.enabled = false;
      Settings.isFireTutored = true;
      Time.timeScale = 1;
    }
  }
  public void addAccButtonTutor()
  {
    tutorFingerAcc.enabled = true;
    tutorActionAcc.enabled = true;
    tutorActionAcc.ResetToBeginning();
  }

  public void hideAccTutor()
  {
    if (tutorFingerAcc.enabled)
    {
      tutorFingerAcc.enabled = false;
      tutorActionAcc.enabled = false;
    }
  }

  void initGameModelShow()
  {
    setShowGunAndBlood(GameState.Instance.isShowBloodModle());
  }

  void setShowGunAndBlood(bool isShow)
  {
    CarBlood.SetActiveRecursively(isShow);
    fireButton.SetActiveRecursively(isShow);
    if (isShow)
    {
      // weaponKind is halved, so kinds 0–1 show gun1, 2–3 show gun2 and 4–5 show gun3; any other
      // result leaves the sprite unchanged.
      int gunKind = (int)GameState.Instance.weaponKind / 2;
      if (gunKind >= 0 && gunKind < 3)
      {
        gunHandle.spriteName = "gun" + (++gunKind);
      }
    }
  }
  #endregion

  #region "响应方向盘按键回调函数，控制汽车的转向"
  //方向盘按钮的按下回调函数
  void steerWheelButtonClick(GameObject root, bool isPress)
  {
    if (isPress) {
    }
    else {
      // Releasing the wheel zeroes the steering at once, while the graphic eases back in Update.
      carSteer = 0;
    }
    isPressWheel = isPress;
  }

  //方向盘按钮的拖拽回调函数，控制方向盘和汽车的转向
  void steerWheelButtonDrag(GameObject root, Vector2 delta)
  {
    // The horizontal drag is scaled so 80 pixels maps to 90 degrees and is clamped to ±90; for
    // example, delta.x 40 gives -45, applied per second of frame time.
    float angel = Mathf.Clamp(-delta.x / 80.0f * 90, -90, 90);
    SteerWheel.transform.RotateAround(Vector3.forward, angel * Time.deltaTime);
    // Euler z reads back as 0 to 360, so it is wrapped to -180 to 180; for example, 300 becomes
    // -60.
    angel = SteerWheel.transform.localEulerAngles.z;
    if (angel >= 360 || angel <= -360) {
      angel %= 360;
    }
    if (angel > 180) {
      angel -= 360;
    }
    else if (angel < -180) {
      angel += 360;
    }
    SteerWheel.transform.localEulerAngles = new Vector3(0, 0, Mathf.Clamp(angel, -90, 90));
    // A wheel angle of -60 gives carSteer 0.667, and ±90 gives ∓1, so steering stays within -1 to
    // 1.
    carSteer = -Mathf.Clamp(angel, -90, 90) / 90.0f;
  }
  #endregion

  #region "响应装弹和射击

  //开始装弹
  void ReloadBegin()
  {
    reLoadPassTime = 0;
    // The countdown length comes from the gun, and the ring turns grey while filling.
    ReloadDeltaTime = gun.getFillingTime();
    isRelaodInited = true;
    gunCircle.color = Color.gray;
  }

  void ReloadFinished()
  {
    //重置射击按键的装弹状态指示
    gunCircle.color = gunCircleColor;
    gun.reLoad();
  }

  #endregion

  #region "处理UI和其他脚本的交互接口"

  public void setCarControlKind(CarControlKind carCtrlKind)
  {
    // SteerWheelButtons shows the wheel and accelerator, AutoAccButtons shows only the turn
    // buttons, Buttons shows the turn buttons and accelerator, Gravity shows only the accelerator,
    // and every other kind hides them all. SpeedDownButton is not touched here.
    if (carCtrlKind == CarControlKind.SteerWheelButtons)
    {
      showCarCtrState(false, true);
    }
    else if (carCtrlKind == CarControlKind.AutoAccButtons)
    {
      showCarCtrState(true, false);
    }
    else if (carCtrlKind == CarControlKind.AutoAccGravity)
    {
      showCarCtrState(false, false, false);
    }
    else if (carCtrlKind == CarControlKind.Buttons)
    {
      showCarCtrState(true, true);
    }
    else if (carCtrlKind == CarControlKind.Gravity)
    {
      showCarCtrState(false, false, true);
    }
    else
    {
      showCarCtrState(false, false, false);
    }
  }

  void showCarCtrState(bool isLeftRightShow, bool isWheelShow, bool isAccShow)
  {
    SpeedUpButton.SetActiveRecursively(isAccShow);
    LeftTurnButton.SetActiveRecursively(isLeftRightShow);
    RightTurnButton.SetActiveRecursively(isLeftRightShow);
    SteerWheel.SetActiveRecursively(isWheelShow);
  }

  void showCarCtrState(bool isLeftRightShow, bool isAccShow)
  {
    // With this overload, the wheel is shown exactly when the turn buttons are hidden.
    showCarCtrState(isLeftRightShow, !isLeftRightShow, isAccShow);
  }
  #endregion

  void Update()
  {
    //调试
    if (Application.platform == RuntimePlatform.WindowsEditor
      || Application.platform == RuntimePlatform.WindowsPlayer)
    {
      if (Input.GetKeyDown(KeyCode.Alpha3))
      {
        // Key 3 resets the car position, but only in the Windows editor or player.
        carInfo.resetCarPosition();
      }
    }
    if (!isPressWheel)
    {
      // While the wheel is not held, it moves a fraction of deltaTime*5 toward zero rotation each
      // frame.
      SteerWheel.transform.localRotation = Quaternion.Lerp(SteerWheel.transform.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 5);
    }
    updateGunFireCtr();
    FireControl();
  }

  //键盘射击控制
  void FireControl()
  {
    if (null == gun)
    {
      return;
    }
    // Holding Z starts looping fire only when the gun is not already looping.
    if (!gun.isLoopShooting() && Input.GetKey(KeyCode.Z))
    {
      gun.loopFireBegin();
    }
  }

  #region "坦克射击按键的装弹状态指示图形动态更新"

  void updateGunFireCtr()
  {
    if (gun.isLoopShooting()) {
      // While looping, the ring shows the fraction of bullets left.
      gunCircle.fillAmount = gun.getBulletLeftPersent();
    }

    if (gun.isNoBullet()) {
      if (!isRelaodInited) {
        ReloadBegin();
      }
      reLoadPassTime += Time.deltaTime;
      // With a 2-second filling time, the ring is half full after 1 second.
      gunCircle.fillAmount = Mathf.Clamp01(reLoadPassTime / ReloadDeltaTime);
      // The reload happens once the time is reached, and isRelaodInited stays true until
      // isNoBullet reports false.
      if (reLoadPassTime >= ReloadDeltaTime) {
        ReloadFinished();
      }
    }
    else {
      isRelaodInited = false;
    }
  }
  #endregion

  void SpeedUpButtonClick(GameObject root, bool isPressed)
  {
    // Each flag is true while its button is held and false once it is released.
    isSpeedUp = isPressed;
  }

  void SpeedDownButtonClick(GameObject root, bool isPressed)
  {
    isSpeedDown = isPressed;
  }

  void LeftTurnButtonClick(GameObject root, bool isPressed)
  {
    isLeftTurn = isPressed;
  }

  void RightTurnButtonClick(GameObject root, bool isPressed)
  {
    isRightTurn = isPressed;
  }

  void FireButtonClick(GameObject root, bool isPressed)
  {
    if (isPressed) {
        // Fire presses are ignored until the collision tutorial is done.
        if (!Settings.isCollisionTutored)
        {
          return;
        }
        
        isPressedFireButton = true;
        hideTutor();
      // Each press toggles looping fire on or off, and releasing the button does nothing.
      if (gun.isLoopShooting()) {
        gun.endLoopFiring();
      }
      else {
        gun.loopFireBegin();
      }
    }
    else {
    }
  }
}
