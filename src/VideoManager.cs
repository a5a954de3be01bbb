/*
 * Drives a video-ad button. Each frame it mirrors static flags set by outside code into the on/off
 * sprites, and it opens the reward popup once whenever the reward flag is raised. A click asks the
 * platform to show a video.
 */
using UnityEngine;

public class VideoManager : MonoBehaviour {
	
	/// <summary>
	/// These flags are static, so the static setters change them for every instance, and Update
	/// polls them on each frame.
	/// </summary>
	private static bool isShowVideoRevardGroup = false;
	private static bool isVideoAdsNone = false;
	
	public UISprite VideoOn;
	
	public UISprite VideoOff;
	
	public GameObject VideoRewardGroup;
	
	VideoGroupManager videoGroupManager;
	
	public UILabel moneyLabel;
	
	MoneyActionManager moneyAction;
	
	static bool isCanVideoShow = false;
	
	public static void setVideoAdsNone(){
		
		isVideoAdsNone = true;
	}
	
	public static void setVedioShowState( bool isCanShow ){
		
		isCanVideoShow = isCanShow;
	}
	
	public static void setVedioShowRewardGroup( bool isShow ){
		
		isShowVideoRevardGroup = isShow;
	}
	
	void Awake (){
		
		// The click handler is attached only when tutorial part one is not needed, and this is
		// checked only in Awake.
		if( !Settings.isNeedTutuorPartOne() ){

			UIEventListener.Get(gameObject).onClick = ShowButtonClick;
		}
		
		videoGroupManager = VideoRewardGroup.GetComponent<VideoGroupManager>();
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		updateShowVedioState();
		
		// 创建金币飞的效果　money effect of flying
		if( moneyAction != null ){
			
			moneyAction.partUpdate();
		}
	}

	void updateShowVedioState()
	{
		// 去掉广告　no ads
		if( isVideoAdsNone ){
			
			if(VideoOn.enabled){
				
				VideoOn.enabled = false;
			}
			
			if(VideoOff.enabled){
				
				VideoOff.enabled = false;
			}
		}else{
			
			// VideoOn.enabled serves as the shown state, so sprites change only on a flip. For
			// example, with isCanVideoShow true and VideoOn off, On is shown and Off is hidden.
			if( isCanVideoShow && !VideoOn.enabled ){
				
				VideoOn.enabled = true;
				
				VideoOff.enabled = false;
				
			}else if( !isCanVideoShow && VideoOn.enabled ){
				
				VideoOn.enabled = false;
				
				VideoOff.enabled = true;
			}
			
			if( isShowVideoRevardGroup ){
				
				addVideoRewardGroup();
				
				// The flag is cleared here, so each set opens the popup once.
				isShowVideoRevardGroup = false;
			}
		}
	}

	void  addVideoRewardGroup()
	{
		// The manager is created once and reused, but its label and init are applied again on
		// every opening.
		if( moneyAction == null ){
			
			moneyAction = new MoneyActionManager(null);
		}
		moneyAction.setMoneyLabel(moneyLabel);
		moneyAction.init();
		videoGroupManager.setMoneyActionLabel( moneyAction );
		VideoRewardGroup.SetActiveRecursively(true);
	}
	void ShowButtonClick (GameObject button){
		
		// Clicks are dropped under the same conditions that hide or grey out the button.
		if( isVideoAdsNone ){
			
			return;
		}
		
		if( !isCanVideoShow ){
			
			return;
		}
		
		Platform.Instance.setVideoShow();
	}
}
