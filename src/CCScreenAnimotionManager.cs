/*
 * Plays the entry tweens of the upgrade screen's car page or weapon page. Awake caches the
 * TweenPosition components. Each Play method first sets which page's objects are active through
 * setVisibel, then restarts the chosen tweens from their start. setUpgradeBgUIVisible toggles the
 * shared background pieces and, when hiding them, parks DownUI at y -400.
 */
using UnityEngine;

public class CCScreenAnimotionManager : MonoBehaviour
{
		public GameObject carLevel;
		public GameObject CarBody0,CarBody1,CarBody2;
		public GameObject weaponButton,carButton;
		
		//以下是UpGradeScreen的动画
		private TweenPosition DownUIT;
		private TweenPosition CarBody0T,CarBody1T,CarBody2T;
		private TweenPosition weaponButtonT,carButtonT;
	
		public GameObject RightUI;	
		public GameObject DownUI,DataGroup;
	
	
		void Awake ()
		{	
			DownUIT = DownUI.GetComponent<TweenPosition> ();
			CarBody0T = CarBody0.GetComponent<TweenPosition>();
			CarBody1T = CarBody1.GetComponent<TweenPosition>();
			CarBody2T = CarBody2.GetComponent<TweenPosition>();
			
			weaponButtonT = weaponButton.GetComponent<TweenPosition> ();
			carButtonT = carButton.GetComponent<TweenPosition> ();
			
		}
	
		// Use this for initialization
		void Start ()
		{			
		}
	
		// Update is called once per frame
		void Update ()
		{	
		}
	
		public void setUpgradeBgUIVisible(bool ok){
		carLevel.SetActiveRecursively(ok);
		RightUI.SetActiveRecursively(ok);
		DataGroup.SetActiveRecursively(ok);
		if(!ok){
			DownUI.transform.localPosition = new Vector3(0,-400,0);
		}	
		}
	
		/// <summary>
		/// Enabling and resetting replays the tween from its start; only the action argument is
		/// used.
		/// </summary>
		private void startItem(GameObject gameObject,TweenPosition action,int groupKind){
		action.enabled =  true;
		action.ResetToBeginning();
		}
	
		public void  PlayWeaponAnimotion(int groupKind){
		// The weapon page hides the car objects first, then animates only the car button and the
		// bottom bar.
		setVisibel(PageKind.car,false);
		setVisibel(PageKind.weapon,true);
			
		startItem(carButton,carButtonT,groupKind);
		startItem(DownUI,DownUIT,groupKind);
	}
	///播放upgrade界面动画
	public void PlayUpgradeAnimotion(int groupKind){
		// The car page shows carLevel and the weapon button, hides the car button, then animates
		// the bottom bar, the three car bodies and the weapon button.
		setVisibel(PageKind.car,true);
		setVisibel(PageKind.weapon,false);
			
		startItem (DownUI,DownUIT,groupKind);
		startItem (CarBody0,CarBody0T,groupKind);
		startItem (CarBody1,CarBody1T,groupKind);
		startItem( CarBody2,CarBody2T,groupKind);
		startItem (weaponButton, weaponButtonT, groupKind);
	 }
	
		/// <summary>
		/// 设置界面是否可见
		/// </summary>
		/// <param name="pageKind">Page kind.</param>
		/// <param name="isVisibel">If set to <c>true</c> is visibel.</param>
		private void setVisibel (PageKind pageKind, bool isVisibel)
		{
			if (pageKind == PageKind.car) {
					carLevel.SetActiveRecursively (isVisibel);
					if (!isVisibel) {
						// The car bodies are not deactivated here, so they are moved 1000 units
						// away on every axis to keep them out of view.
						CarBody0.transform.localPosition = Vector3.one * 1000;
						CarBody1.transform.localPosition = Vector3.one * 1000;
						CarBody2.transform.localPosition = Vector3.one * 1000;
					}
					weaponButton.SetActiveRecursively (isVisibel);
				}
			else {
				// The weapon page only switches the car button; the other branch handles every
				// car-page object.
				carButton.SetActiveRecursively (isVisibel);
				}
		}
}
