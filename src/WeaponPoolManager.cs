/*
 * Creates object pools for the effects of the weapon chosen in GameState and ticks them every
 * frame. Awake builds the pools in init and then fetches the sibling ChaseAICarsManager and
 * BgCarManager. The weapon kind is folded into a family in Gunkind, and only that family's pools
 * are created, so Update checks the same value to skip pools that are null. getWeapon and
 * readWeapon load weapon prefabs from Resources by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponPoolManager : MonoBehaviour {

	//武器对象池
	[HideInInspector]
	public PoolManager bulletPool;
	[HideInInspector]
	public PoolManager bulletShootGroundEffectPool;
	[HideInInspector]
	public PoolManager bulletShootCarEffectPool;
	[HideInInspector]
	public PoolManager carCollisionEffectPool;
	[HideInInspector]
	public PoolManager missileFireEffectPool;
	[HideInInspector]
	public PoolManager bulletFireEffectPool;
	[HideInInspector]
	public PoolManager guideMissileFireEffectPool;
	[HideInInspector]
	public PoolManager missileBoomEffectPool;
	[HideInInspector]
	public PoolManager trackMissileBoomEffectPool;
	[HideInInspector]
	public PoolManager CarBoomEffectPool;

	List<GameObject> Weapons;
	List<GameObject> Bullets;

	public GameObject bulletShootGroundEffect;
	public GameObject bulletShootCarEffect;
	public GameObject carCollisionEffect;
	public GameObject bulletFireEffect;
	public GameObject missileFireEffect;
	public GameObject TrackMissileFireEffect;
	public GameObject TrackMissileBoomEffect;
	public GameObject missileBoomEffect;
	public GameObject CarBoomEffect;

	[HideInInspector]
	public ChaseAICarsManager chaseAICarManager;
	[HideInInspector]
	public BgCarManager bgCarManager;

	string[] weaponNames = new string[]
	{
		"danguanjiqiang",
		"shuangguanjiqiang",
		"danhuojian",
		"shuanghuojian",
		"danguandaodan",
		"shuangguandaodan"
	};

	string[] bulletNames = new string[]
	{
		"selfZidan",
		"selfMissile",
		"selfDaodan"
	};

	/// <summary>
	/// -1 means no weapon family; 0, 1 and 2 select the machine-gun, rocket and track-missile
	/// pools.
	/// </summary>
	int Gunkind = -1;

	// Use this for initialization
	void Start () {
		

	
	}

	void Awake()
	{
		init ();
		chaseAICarManager = GetComponent<ChaseAICarsManager>();
		bgCarManager = GetComponent<BgCarManager>();
	}

	void init()
	{
		int Index = (int)GameState.Instance.weaponKind;
		// Index / 2 picks the bullet prefab, so weapon value 3 maps to bulletNames[1]; each bullet
		// serves two consecutive GunKind values.
		bulletPool = new PoolManager (readWeapon ("WeaponEffectLoad", bulletNames [Index / 2]));

		// Skipped on small phones, which is why Update null-checks this pool.
		if (!MobileLayer.isSamllPhone ()) {
		
			carCollisionEffectPool = new PoolManager (carCollisionEffect, true);
			carCollisionEffectPool.setMaxPoolItemCnt (10);
		}
		
		CarBoomEffectPool = new PoolManager (CarBoomEffect, true);
		
		GunKind weaponKind = GameState.Instance.weaponKind;
		
		if (weaponKind == GunKind.doubleMachineGun || weaponKind == GunKind.singleMachineGun) {
			Gunkind = 0;
		} else if (weaponKind == GunKind.singleRocket || weaponKind == GunKind.doubleRocket) {
			Gunkind = 1;
		} else if (weaponKind == GunKind.doubleTrackMissile || weaponKind == GunKind.singleTrackMissile) {
			Gunkind = 2;
		}else {
			// Any other kind, including None, creates no weapon pools.
			Gunkind = -1;
		}
		
		if (Gunkind == 0) {
			bulletShootGroundEffectPool = new PoolManager(bulletShootGroundEffect,true);
			bulletShootCarEffectPool = new PoolManager(bulletShootCarEffect,true);
			// This pool is created here but not ticked in Update.
			bulletFireEffectPool = new PoolManager (bulletFireEffect);
		} else if (Gunkind == 1) {
		
			missileFireEffectPool = new PoolManager (missileFireEffect, true);
			missileBoomEffectPool = new PoolManager (missileBoomEffect, true);
			
		} else if (Gunkind == 2) {
			
			guideMissileFireEffectPool = new PoolManager (TrackMissileFireEffect, true);
			trackMissileBoomEffectPool = new PoolManager (TrackMissileBoomEffect, true);
			
		}	
	}


	GameObject readWeapon(string HeadName ,  string fileName){

		// Resources.Load returns null when nothing is at the path, and the as cast keeps that
		// null.
		return Resources.Load(HeadName+"/"+fileName,typeof( GameObject)) as GameObject;
	}

	public  GameObject getWeapon(){

		int index = (int)GameState.Instance.weaponKind;
		// Returns null for None before weaponNames is indexed, so every other kind must map to 0
		// to 5.
		if(GameState.Instance.weaponKind==GunKind.None)
			return null;

		return readWeapon ("WeaponLoad", weaponNames [index]);
	}

	// Update is called once per frame
	void Update () {
	
		if (carCollisionEffectPool != null) {
			
			carCollisionEffectPool.update ();
		}
		
		// init always creates this pool, so no null check is needed.
		CarBoomEffectPool.update ();

		if (Gunkind == 0) {

			bulletShootGroundEffectPool.update ();
			bulletShootCarEffectPool.update ();
		} else if (Gunkind == 1) {
		
			missileFireEffectPool.update ();
			missileBoomEffectPool.update ();
		}  else if (Gunkind == 2) {
			
			guideMissileFireEffectPool.update ();
			trackMissileBoomEffectPool.update ();
		}
	
	}
	
}
