/*
 * Central sound player for the game: Awake publishes the component as the static instance, Start
 * picks the music clip and starts it, and callers then request sounds by passing an AUDIO_TYPE to
 * play. Each type maps to a fixed clip and one of a few preassigned GameObjects whose AudioSource
 * is reused, so sounds routed to the same object cut each other off. Several gameplay sounds are
 * throttled by per-channel timestamps, and distance-based volumes come from getAudio. The sound
 * and music switches in Settings gate all playback, while stopBGM, stopSound and the gun pause
 * pair let callers silence or resume channels.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {
	
	/// <summary>
	/// Distance band for getAudio: at or below the minimum a sound plays at its loudest, and at or
	/// beyond the maximum it is silent.
	/// </summary>
	private const float EXPLOSION_MIN_DISTANCE = 100;
	private const float EXPLOSION_MAX_DISTANCE = 300;
	//声音类型
	public enum AUDIO_TYPE{
		//背景
		BGM,
		
		//UI
		UI_button,
		UI_changecar,
		UI_changeweapon,
		UI_equipweapon,
		UI_unlock,
		UI_success,
		UI_lose,
		UI_up,
		UI_fix,
		UI_getmoney,
		UI_changescene,
		
		//关卡内
		gameplay_engine,
		gameplay_brake,
		gameplay_crashCar,
		gameplay_friction,
		gameplay_crashGround,
		gameplay_bomb,
		gameplay_alert,
		gameplay_clamor,
		
		gameplay_taskprop,
		gameplay_weaponGun,
		gameplay_weaponGunEnd,
		gameplay_weaponqRocket,
		gameplay_weaponMissile,
		gameplay_bloodbag,
		gameplay_start,
		gameplay_end,
		gameplay_hit,
		gameplay_task,
	}
	
	/// <summary>
	/// Set by Awake and cleared by Dispose; GameState.Update checks it against null to decide
	/// whether to tick the upgrade timer manager. If several AudioManagers wake, the last one wins.
	/// </summary>
	public static AudioManager instance = null;

	void Awake(){
		instance = this;
	}
	
	//=======预置的声音======
	public GameObject BGM;						//背景音乐
	/// <summary>
	/// Only UI_button plays here; most other UI cues and one-shot gameplay cues share SoundTwo, so
	/// a new cue there replaces the previous one.
	/// </summary>
	public GameObject SoundOne;					//主要
	public GameObject SoundTwo;					//次要
	public GameObject SoundCrashCar;			//撞击-车
	public GameObject SoundCrashGround;			//撞击-光滑地面
	public GameObject SoundFriction;			//摩擦
	public GameObject SoundBoom;					//爆炸
	/// <summary>
	/// Sources used in rotation by the alert and clamor sounds; the list needs at least one entry,
	/// since play indexes it and takes the next index modulo its Count.
	/// </summary>
	public List<GameObject> SoundAlert;			//报警
	/// <summary>
	/// Shared by engine and brake, so starting one replaces the other.
	/// </summary>
	public GameObject Soundengine;				//引擎
	/// <summary>
	/// Shared by the looping gun sound, its end sound, and rocket and missile launches; each case
	/// sets loop explicitly so a launch sound does not inherit looping from the gun.
	/// </summary>
	public GameObject SoundGun;					//枪声
	public GameObject SoundHit;					//受击
	
	/// <summary>
	/// Time.time of the last explosion; together with the other StartTime fields it limits a
	/// channel to one start per SoundDeltaTime (0.1 s), or per FrictionDeltaTime (0.3 s) for
	/// friction.
	/// </summary>
	private float BoomStartTime;
	private float SoundDeltaTime = 0.1f;		//声音播放间隔
	private float CrashCarStartTime;
	private float CrashGroundStartTime;
	private float FrictionStartTime;
	private float FrictionDeltaTime = 0.3f;
	private float HitStartTime;
	
	//报警播放序列
	private int curAlertIndex = 0;
	
	private bool isSmallPhone;
	private float startTimeY;
	private float deltaTimeY = 0.2f;
	
	//======播放目标声音使用的clip======
	//背景音乐
	public AudioClip bgm;
	public AudioClip nightBgm;
	//UI
	public AudioClip UI_button;
	public AudioClip UI_changecar;
	public AudioClip UI_changeweapon;
	public AudioClip UI_equipweapon;
	public AudioClip UI_unlock;
	public AudioClip UI_success;
	public AudioClip UI_lose;
	public AudioClip UI_up;
	public AudioClip UI_fix;
	public AudioClip UI_getmoney;
	public AudioClip UI_changescene;
	
	//关卡
	public AudioClip gameplay_engine;
	public AudioClip gameplay_brake;
	public AudioClip gameplay_crash1;
	public AudioClip gameplay_friction;
	public AudioClip gameplay_crash2;
	public AudioClip gameplay_bomb;
	public AudioClip gameplay_alert;
	public AudioClip gameplay_clamor;
	public AudioClip gameplay_taskprop;
	public AudioClip gameplay_weapon1;           	// GunStartRight 普通手枪射击
	public AudioClip gameplay_weaponGunEnd;
	public AudioClip gameplay_weapon3;				//火箭筒发射
	public AudioClip gameplay_weapon5;				//炸弹发射飞行
	public AudioClip gameplay_bloodbag;
	public AudioClip gameplay_start;
	public AudioClip gameplay_end;
	public AudioClip gameplay_hit;
	public AudioClip gameplay_task;
	
	//爆炸
	private float rocketMin = 0.3f;
	private float rocketMax = 1f;
	//导弹
	private float missileMin = 0.2f;
	/// <summary>
	/// The missile pair sets the getAudio range for bomb and hit, and the car-distance pair sets it
	/// for alert.
	/// </summary>
	private float missileMax = 0.8f;
	//车辆距离
	private float carDistanceMin = 0.2f;
	private float carDistanceMax = 1f;
	
	// Use this for initialization
	void Start () {
		// Scene kinds 2 and 4 swap in the night music, but only when a night clip is assigned;
		// otherwise the default bgm stays.
		if(GameState.Instance.changjingKind == 2 || GameState.Instance.changjingKind == 4)
		{
			if(nightBgm != null)
			{
				bgm = nightBgm;
			}
		}
		isSmallPhone = MobileLayer.isSamllPhone();
		// Music starts here only if Settings.isMusicOpen is already true; turning music on later
		// needs another PlayBgm call.
		PlayBgm();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Shortcut with dis = 1, so the volume depends on the type: the gun plays at volume 1,
	/// crashCar at full soundVolume, and bomb, hit and alert clamp 1 up to EXPLOSION_MIN_DISTANCE
	/// and so play at their loudest.
	/// </summary>
	public void play(AUDIO_TYPE typ){
		play(typ, 1f);
	}
	
	/// <summary>
	/// Maps distance linearly from maxAduio at EXPLOSION_MIN_DISTANCE to minAudio at
	/// EXPLOSION_MAX_DISTANCE, then multiplies by scale. Example with 0.2 and 0.8, dis 200 and
	/// scale 1: (0.2 − 0.8) · (200 − 100) / 200 + 0.8 = 0.5. A scale of 0.05 or less, or a distance
	/// of 300 or more, gives 0, and distances below 100 count as 100.
	/// </summary>
	private float getAudio(float minAudio, float maxAduio,float dis, float scale){
		if(scale <= 0.05f) return 0;
		if(dis >= EXPLOSION_MAX_DISTANCE) return 0;
		if(dis <= EXPLOSION_MIN_DISTANCE) dis = EXPLOSION_MIN_DISTANCE;
		float res = 0;
		//距离EXPLOSION_MIN_DISTANCE音量为maxAduio
		//距离EXPLOSION_MAX_DISTANCE音量为minAudio
		res = (minAudio - maxAduio) * (dis - EXPLOSION_MIN_DISTANCE)/(EXPLOSION_MAX_DISTANCE - EXPLOSION_MIN_DISTANCE)+maxAduio;
		return res*scale;
	}
	
	/// <summary>
	/// Does nothing while music is switched off; otherwise restarts BGM's source with the current
	/// bgm clip at GlobalDefine.musicVolume.
	/// </summary>
	public void PlayBgm(){
		if(!Settings.isMusicOpen){
			return;
		}
		BGM.audio.volume = GlobalDefine.musicVolume;
		BGM.audio.clip = bgm;
		BGM.audio.Play();
	}
	
	/// <summary>
	/// What dis means depends on the type: a volume factor for crashCar, the raw volume for the gun
	/// sounds, a distance for bomb, hit and alert, and nothing for the rest. Nothing plays while
	/// Settings.isSoundOpen is false, and throttled channels then keep their old timestamps.
	/// </summary>
	public void play(AUDIO_TYPE type, float dis){
		if(!Settings.isSoundOpen){
			return;
		}
		switch (type) {
		// Music goes through PlayBgm, so this type plays nothing here.
		case AUDIO_TYPE.BGM:
		{
			break;
		}

		//=======UI======
		case AUDIO_TYPE.UI_button:
		{
			SoundOne.audio.volume = GlobalDefine.soundVolume;
			SoundOne.audio.clip = UI_button;
			SoundOne.audio.Play();
			break;
		}
		case AUDIO_TYPE.UI_changecar:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = UI_changecar;
			SoundTwo.audio.Play();
			break;
		}
		case AUDIO_TYPE.UI_changeweapon:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = UI_changeweapon;
			SoundTwo.audio.Play();
			break;
		}
		case AUDIO_TYPE.UI_equipweapon:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = UI_equipweapon;
			SoundTwo.audio.Play();
			break;
		}
		case AUDIO_TYPE.UI_unlock:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = UI_unlock;
			SoundTwo.audio.Play();
			break;
		}
		case AUDIO_TYPE.UI_success:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = UI_success;
			SoundTwo.audio.Play();
			break;
		}
		case AUDIO_TYPE.UI_lose:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = UI_lose;
			SoundTwo.audio.Play();
			break;
		}
		case AUDIO_TYPE.UI_up:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = UI_up;
			SoundTwo.audio.Play();
			break;
		}
		case AUDIO_TYPE.UI_fix:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = UI_fix;
			SoundTwo.audio.Play();
			break;
		}
		case AUDIO_TYPE.UI_getmoney:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = UI_getmoney;
			SoundTwo.audio.Play();
			break;
		}
		case AUDIO_TYPE.UI_changescene:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = UI_changescene;
			SoundTwo.audio.Play();
			break;
		}

		//=====关卡======
		case AUDIO_TYPE.gameplay_engine:
		{
			Soundengine.audio.volume = GlobalDefine.soundVolume;
			Soundengine.audio.clip = gameplay_engine;
			Soundengine.audio.Play();
			break;
		}
		case AUDIO_TYPE.gameplay_brake:
		{
			Soundengine.audio.volume = GlobalDefine.soundVolume;
			Soundengine.audio.clip = gameplay_brake;
			Soundengine.audio.Play();
			break;
		}		
		case AUDIO_TYPE.gameplay_crashCar:
		{
			// Also moves FrictionStartTime forward, so no friction sound can start within 0.3 s
			// after a car crash; crashGround does the same.
			if((Time.time - CrashCarStartTime) > SoundDeltaTime){
				SoundCrashCar.audio.volume = GlobalDefine.soundVolume * dis;
				SoundCrashCar.audio.clip = gameplay_crash1;
				SoundCrashCar.audio.Play();
				CrashCarStartTime = Time.time;
				FrictionStartTime = Time.time;
			}
			break;
		}
		case AUDIO_TYPE.gameplay_crashGround:
		{
			if((Time.time - CrashGroundStartTime) > SoundDeltaTime){
				SoundCrashGround.audio.volume = GlobalDefine.soundVolume;
				SoundCrashGround.audio.clip = gameplay_crash2;
				SoundCrashGround.audio.Play();
				CrashGroundStartTime = Time.time;
				FrictionStartTime = Time.time;
			}
			break;
		}		
		case AUDIO_TYPE.gameplay_friction:
		{
			if((Time.time - FrictionStartTime) > FrictionDeltaTime){
				// Friction always plays at 30% of the sound volume, at most once per 0.3 s.
				SoundFriction.audio.volume = GlobalDefine.soundVolume * 0.3f;
				SoundFriction.audio.clip = gameplay_friction;
				SoundFriction.audio.Play();
				FrictionStartTime = Time.time;
			}
			break;
		}		
		case AUDIO_TYPE.gameplay_bomb:
		{
			//防止冗余地播放爆炸声音
			if((Time.time - BoomStartTime) > SoundDeltaTime){
				// Bomb volume uses the missile range scaled by GlobalDefine.BoomVolume rather than
				// soundVolume; at dis 300 or more it plays at volume 0 but still restarts the
				// throttle.
				SoundBoom.audio.volume = getAudio(missileMin, missileMax, dis, GlobalDefine.BoomVolume);
				SoundBoom.audio.clip = gameplay_bomb;
				SoundBoom.audio.Play();
				BoomStartTime = Time.time;
			}
			break;
		}		
		case AUDIO_TYPE.gameplay_alert:
		{
			// Each alert goes to the next source in SoundAlert, so consecutive alerts land on
			// different sources when the list holds more than one; the volume uses the
			// car-distance range scaled by BoomVolume.
			SoundAlert[curAlertIndex].audio.volume = getAudio(carDistanceMin, carDistanceMax, dis, GlobalDefine.BoomVolume);
			SoundAlert[curAlertIndex].audio.clip = gameplay_alert;
			SoundAlert[curAlertIndex].audio.Play();
			//设置播放下一个
			curAlertIndex = (curAlertIndex+1)%SoundAlert.Count;
			break;
		}	
		case AUDIO_TYPE.gameplay_clamor:
		{
			// Clamor shares the alert rotation and its index, at plain soundVolume.
			SoundAlert[curAlertIndex].audio.volume = GlobalDefine.soundVolume;
			SoundAlert[curAlertIndex].audio.clip = gameplay_clamor;
			SoundAlert[curAlertIndex].audio.Play();
			//设置播放下一个
			curAlertIndex = (curAlertIndex+1)%SoundAlert.Count;
			break;
		}		
		case AUDIO_TYPE.gameplay_taskprop:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = gameplay_taskprop;
			SoundTwo.audio.Play();
			break;
		}
		case AUDIO_TYPE.gameplay_weaponGun:
		{
			// Volume is dis itself, not scaled by soundVolume; looping keeps the shot sound going
			// until gameplay_weaponGunEnd or another SoundGun cue replaces the clip.
			SoundGun.audio.volume = dis;
			SoundGun.audio.clip = gameplay_weapon1;
			SoundGun.audio.loop = true;
			SoundGun.audio.Play();
			break;
		}
		case AUDIO_TYPE.gameplay_weaponGunEnd:
		{
			SoundGun.audio.volume = dis;
			SoundGun.audio.clip = gameplay_weaponGunEnd;
			SoundGun.audio.loop = false;
			SoundGun.audio.Play();
			break;
		}
		case AUDIO_TYPE.gameplay_weaponqRocket:
		{
			SoundGun.audio.volume = GlobalDefine.soundVolume;
			SoundGun.audio.clip = gameplay_weapon3;
			SoundGun.audio.loop = false;
			SoundGun.audio.Play();
			break;
		}		
		case AUDIO_TYPE.gameplay_weaponMissile:
		{
			SoundGun.audio.volume = GlobalDefine.soundVolume;
			SoundGun.audio.loop = false;
			SoundGun.audio.clip = gameplay_weapon5;
			SoundGun.audio.Play();
			break;
		}		
		case AUDIO_TYPE.gameplay_bloodbag:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = gameplay_bloodbag;
			SoundTwo.audio.Play();
			break;
		}
		case AUDIO_TYPE.gameplay_start:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = gameplay_start;
			SoundTwo.audio.Play();
			break;
		}
		case AUDIO_TYPE.gameplay_end:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = gameplay_end;
			SoundTwo.audio.Play();
			break;
		}		
		case AUDIO_TYPE.gameplay_hit:
		{
			if((Time.time - HitStartTime) > SoundDeltaTime){
				// Hits are limited to one per 0.1 s and use the same distance curve as bombs.
				SoundHit.audio.volume = getAudio(missileMin, missileMax, dis, GlobalDefine.BoomVolume);
				SoundHit.audio.clip = gameplay_hit;
				SoundHit.audio.Play();
				HitStartTime = Time.time;
			}
			break;
		}		
		case AUDIO_TYPE.gameplay_task:
		{
			SoundTwo.audio.volume = GlobalDefine.soundVolume;
			SoundTwo.audio.clip = gameplay_task;
			SoundTwo.audio.Play();
			break;
		}
		default:
		{
			break;
		}
		}
	}
	
	/// <summary>
	/// Records whether GunFireOnPause interrupted the looping shot sound, so GunFireOnResume
	/// restarts only what it paused.
	/// </summary>
	private bool isFiring = false;
	//暂停射击声音
	public void GunFireOnPause()
	{
		// Pauses only while the looping shot clip is playing; any other SoundGun clip is left
		// alone and clears the flag.
		if(SoundGun.audio.clip == gameplay_weapon1 && SoundGun.audio.isPlaying)
		{
			isFiring = true;
			SoundGun.audio.Pause();
		}
		else
		{
			isFiring = false;
		}
	}
	public void GunFireOnResume()
	{
		if(isFiring)
		{
			// Restarts SoundGun via Play with whatever clip it currently holds.
			SoundGun.audio.Play();
		}
	}
	
	public void stopBGM(){
		// Pauses rather than stops the music source.
		BGM.audio.Pause();
	}
	
	public void stopSound(){
		// Pauses each assigned channel and every SoundAlert entry; unlike GunFireOnPause it keeps
		// no record of what was playing, so later play calls restart sounds.
		if(SoundOne != null)
		{
			SoundOne.audio.Pause();
		}
		if(SoundTwo != null)
		{
			SoundTwo.audio.Pause();
		}
		if(SoundCrashCar != null)
		{
			SoundCrashCar.audio.Pause();
		}
		if(SoundCrashGround != null)
		{
			SoundCrashGround.audio.Pause();
		}
		if(SoundFriction != null)
		{
			SoundFriction.audio.Pause();
		}
		if(SoundBoom != null)
		{
			SoundBoom.audio.Pause();
		}
		for(int i = 0, length = SoundAlert.Count; i < length; i ++)
		{
			SoundAlert[i].audio.Pause();
		}
		if(Soundengine != null)
		{
			Soundengine.audio.Pause();
		}
		if(SoundGun != null)
		{
			SoundGun.audio.Pause();
		}
		if(SoundHit != null)
		{
			SoundHit.audio.Pause();
		}
	}
	
	public void Dispose()
	{
		// Clearing instance makes AudioManager.instance null at once, even though Destroy takes
		// effect later, which stops GameState from ticking the upgrade timer manager.
		MonoBehaviour.Destroy(gameObject);
		instance = null;
	}
}
