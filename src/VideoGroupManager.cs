/*
 * Runs a reward popup that pushes itself onto the screen manager's window stack when enabled.
 * Pressing Yes, or Escape while it is on top and the screen is unlocked, pops it, hides it and
 * plays a coin reward.
 */
using UnityEngine;

public class VideoGroupManager : MonoBehaviour {
	
	public GameObject YesButton ;
	
	public Transform MoneySign;
	
	MoneyActionManager moneyAction;
		
	public UIScreenManager screenManager;
	
	void Awake(){
		
		UIEventListener.Get(YesButton).onClick = YesButtonClick;
	}
	
	// Use this for initialization
	void Start ()
	{
	}

	void  OnEnable()
	{
		screenManager.addWinStatk(WindowKind.VideoGroup);
	}
	public  void  setMoneyActionLabel( MoneyActionManager _moneyAction ){
		
		moneyAction = _moneyAction;
	}
	
	// Update is called once per frame
	void Update ()
	{
		updateTouchBack();
	}

	void  updateTouchBack()
	{
		if(Input.GetKeyDown(KeyCode.Escape)){
			
			WindowKind touchWinKind = screenManager.winStackPeek();
			
			// Escape acts only when this popup is the top window, so a back press meant for a
			// window above it is ignored.
			if (!screenManager.getIsLocked() && touchWinKind == WindowKind.VideoGroup ){
   				
				YesButtonClick(YesButton);
   			}
		}
	}
	

	void YesButtonClick( GameObject root )
	{
		screenManager.PopStack(WindowKind.VideoGroup);
		gameObject.SetActiveRecursively(false);
		
		// moneyAction is set by setMoneyActionLabel before the popup opens; without it the popup
		// closes with no reward.
		if( moneyAction != null ){
			
			moneyAction.addCoin(200,MoneySign.position,20f,true);	
		}
	}
}
