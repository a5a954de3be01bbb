using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's weapon: loop fire empties the clip one bullet per attackDeltaTime; bullets fly to
/// the nearest car or flag in front and hurt everything within the weapon's damage range.
/// </summary>
public class GunFire : MonoBehaviour {
	private const float BulletSpeed = 100;
	// A bullet hits what lies this close to where it lands, plus the damage range.
	private const float HitRadius = 3;

	private WeaponInfo weaponInfo;
	private WeaponPoolManager weaponPool;
	private Transform fireButton;
	private Transform muzzle;
	private int bulletLeft;
	private bool isLoopFiring;
	private float fireTime;
	private List<Transform> bullets = new List<Transform>();
	private List<Transform> bulletAims = new List<Transform>();
	private List<Vector3> bulletEnds = new List<Vector3>();

	void Awake()
	{
		weaponInfo = GameData.getWeaponInfo((int)GameState.Instance.weaponKind);
		muzzle = transform;
		reLoad();
	}

	/// <summary>
	/// The weapon model from WeaponPoolManager is mounted on the car; bullets leave from it.
	/// </summary>
	void Start()
	{
		weaponPool = GameObject.FindWithTag("UserControlInput").GetComponent<WeaponPoolManager>();
		GameObject weapon = weaponPool.getWeapon();
		if (weapon != null)
		{
			muzzle = ((GameObject)Instantiate(weapon)).transform;
			muzzle.parent = transform;
			muzzle.localPosition = weapon.transform.position;
			muzzle.localRotation = weapon.transform.rotation;
		}
	}

	void Update()
	{
		updateBullets();
		if (!isLoopFiring || !GameState.Instance.isGameStart || GameState.Instance.isGameOver)
		{
			return;
		}
		fireTime += Time.deltaTime;
		if (fireTime >= weaponInfo.attackDeltaTime)
		{
			fireTime -= weaponInfo.attackDeltaTime;
			// An empty clip waits for the HUD's reload; loop fire goes on afterwards.
			if (bulletLeft > 0)
			{
				bulletLeft--;
				fire();
			}
		}
	}

	private void fire()
	{
		Transform aim = findTarget();
		Transform bullet = weaponPool.bulletPool.getObject().transform;
		bullet.position = muzzle.position;
		bullets.Add(bullet);
		bulletAims.Add(aim);
		bulletEnds.Add(aim != null ? aim.position : transform.position - transform.forward * weaponInfo.shootDistance);
	}

	private void updateBullets()
	{
		for (int i = bullets.Count - 1; i >= 0; i--)
		{
			if (bulletAims[i] != null)
			{
				bulletEnds[i] = bulletAims[i].position;
			}
			bullets[i].LookAt(bulletEnds[i]);
			bullets[i].position = Vector3.MoveTowards(bullets[i].position, bulletEnds[i], BulletSpeed * Time.deltaTime);
			if (bullets[i].position == bulletEnds[i])
			{
				hit(bulletEnds[i]);
				bullets[i].gameObject.SetActiveRecursively(false);
				bullets.RemoveAt(i);
				bulletAims.RemoveAt(i);
				bulletEnds.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// The nearest living car or unbroken flagpole (the signs a hit can break, with a
	/// JointBrokenTest) within shootDistance and AUTO_SHOT_CENTER degrees of the heading (the car
	/// model faces -Z), or null.
	/// </summary>
	private Transform findTarget()
	{
		Transform target = null;
		float minDis = weaponInfo.shootDistance;
		foreach (CarControlBase car in FindObjectsOfType(typeof(CarControlBase)))
		{
			if (car.gameObject != gameObject && !car.isDie)
			{
				checkTarget(car.transform, ref target, ref minDis);
			}
		}
		foreach (missionSignPosition sign in FindObjectsOfType(typeof(missionSignPosition)))
		{
			if (!sign.getIsBroken() && sign.GetComponentInChildren<JointBrokenTest>() != null)
			{
				checkTarget(sign.transform, ref target, ref minDis);
			}
		}
		return target;
	}

	private void checkTarget(Transform candidate, ref Transform target, ref float minDis)
	{
		Vector3 direction = candidate.position - transform.position;
		if (direction.magnitude < minDis && Vector3.Angle(-transform.forward, direction) < GlobalDefine.AUTO_SHOT_CENTER)
		{
			target = candidate;
			minDis = direction.magnitude;
		}
	}

	private void hit(Vector3 point)
	{
		float range = weaponInfo.damageRange + HitRadius;
		foreach (CarControlBase car in FindObjectsOfType(typeof(CarControlBase)))
		{
			if (car.gameObject != gameObject && Vector3.Distance(car.transform.position, point) <= range)
			{
				car.addBlood(-weaponInfo.attackDamage);
			}
		}
		foreach (missionSignPosition sign in FindObjectsOfType(typeof(missionSignPosition)))
		{
			if (Vector3.Distance(sign.transform.position, point) <= range)
			{
				sign.addBlood(-weaponInfo.attackDamage);
			}
		}
	}

	public void setButton(Transform button)
	{
		fireButton = button;
	}

	public float getFillingTime()
	{
		return weaponInfo.fillingTime;
	}

	public void reLoad()
	{
		bulletLeft = weaponInfo.clipCnt;
	}

	public bool isLoopShooting()
	{
		return isLoopFiring;
	}

	/// <summary>
	/// The fire button looks pressed while loop firing.
	/// </summary>
	public void loopFireBegin()
	{
		isLoopFiring = true;
		fireTime = weaponInfo.attackDeltaTime;
		fireButton.localScale = new Vector3(0.93f, 0.93f, 0.93f);
	}

	public void endLoopFiring()
	{
		isLoopFiring = false;
		fireButton.localScale = Vector3.one;
	}

	public float getBulletLeftPersent()
	{
		return bulletLeft * 1.0f / weaponInfo.clipCnt;
	}

	public bool isNoBullet()
	{
		return bulletLeft <= 0;
	}
}
