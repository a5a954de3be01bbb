/*
 * Runs the stage-selection screen. It shows a row of stage buttons, locks the stages past the
 * unlocked count, and shrinks and greys every stage except the one in focus. OnEnable recomputes
 * the unlocked count from Settings and restores the focus. A tap on another stage moves the focus
 * with scale and line-fill tweens, and a tap on the focused, unlocked stage hands it to the
 * game-mode screen through the window stack. Update drives the line fill, the Escape key and the
 * money counter. During the first tutorial only the first stage button gets handlers, and the back
 * and money buttons get none.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILevelSelectScreenManager : MonoBehaviour {
	public UISprite TutorBg;
	public UISprite tuturSign;
	public GameObject BackButton;
	public GameObject MoneyPanel;
	public GameObject MoneyButton;
	public List<GameObject> levelButtons;
	public List<GameObject> LevelLock;
	public List<GameObject> Points;
	public List<UISprite> Lines;
	public List<GameObject> kuosan;
	public List<UILabel> stageMedalNum;
	public Material ShiningShaderM;
	public Material NormalShaderM;
	public GameObject mainScreen;
	public GameObject gameModelSelectScreen;
	public List<UITweener> jumpAction;
		
	/// <summary>
	/// Number of unlocked stages, counted from 1. initState overwrites this value every time the
	/// screen is enabled.
	/// </summary>
	private int currentLockLevel = 2;//auto get
	public int currentLockBigLevel = 1;
	/// <summary>
	/// A value of -1 means no stage has been focused yet, so initState focuses the last unlocked
	/// stage. Any other value is kept across re-enables.
	/// </summary>
	private int currentShowLevel = -1;
	private UIModelScreenManager modelSelectScreenManager;
	public UIScreenManager screenManager;
	public UILabel moneyLabel;
	public UILabel medalLabel;
	
	private int touchLevel;	
	
	private UISprite uiSprite;
	private UISprite picUiSprite;
	
	private MoneyActionManager moneyAction;
	#region line action
	/// <summary>
	/// State of the single line-fill animation, which addLineAction sets up and updateLineAction
	/// advances each frame.
	/// </summary>
	private bool isAddLineAction;
	
	private float lineActionStartTime;
	private float lineActionTotleTime;
	private int lineActionIndex;
	#endregion	
	/// <summary>
	/// Holds the sprite colour from before a press so the release can restore it. There is one
	/// field shared by all buttons.
	/// </summary>
	private Color preColor;
	#region Interface
	void Awake () {
		if(!Settings.isNeedTutuorPartOne()){
			UIEventListener.Get(BackButton).onClick = BackButtonClick;
			UIEventListener.Get(MoneyButton).onClick = MoneyButtonClick;
		}
		else{
			tuturSign.enabled = true;
			// Only the first stage is highlighted during the tutorial, and the loop below wires
			// only that button.
			addTutorBg(levelButtons[0]);
		}
		
		for(int i=0;i<levelButtons.Count;i++){
			UIEventListener listener = UIEventListener.SpecialGet(levelButtons[i]);
			listener.onPress = ButtonPress;
			listener.onClick = LevelSelectButtonClick;
			if(Settings.isNeedTutuorPartOne())
				break;
		}
		modelSelectScreenManager = gameModelSelectScreen.GetComponent<UIModelScreenManager>();
		moneyAction = new MoneyActionManager(moneyLabel,medalLabel);
	}
	
	private void addTutorBg(GameObject button){
		TutorBg.enabled = true;
		UIWidget[] wds = button.GetComponentsInChildren<UIWidget>();
		for(int i=0,j=wds.Length;i<j;i++){
			// Raising the depth by 200 draws the button above the tutorial background so it
			// remains visible and clickable.
			wds[i].depth += 200;
		}
	}
	private void OnEnable() {
		initState();
		moneyAction.init();
	}
	
	void Start () {
		// A return from a level reopens the stage of that level (jumpScreenKind 1) or of the next
		// one (3); the level screen takes the request from there.
		int jump = GameState.Instance.jumpScreenKind;
		if(jump == 1 || jump == 3){
			// Integer division turns the mission level into a stage index, capped at the last
			// button. For example, with 6 levels per stage, mission 11 and kind 3 give (11+1)/6 =
			// 2.
			showCurrentLevel(Mathf.Min((GameState.Instance.missionLevel + (jump == 3 ? 1 : 0))/Settings.EachChangjingLevelCnt, levelButtons.Count-1));
			// The stage was just focused, so this call takes the focused-tap path and opens the
			// mode screen, if the stage is unlocked.
			LevelSelectButtonClick(levelButtons[currentShowLevel]);
		}
	}
	
	void Update () {
		updateLineAction();
		updateTouchBack();
		moneyAction.partUpdate();
	}
	
	private void updateTouchBack(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(Settings.isNeedTutuorPartOne()){
				return;
			}
			WindowKind kind = screenManager.winStackPeek();
			// Back only acts when this screen is on top of the window stack and the screen manager
			// is not locked.
			if(kind == WindowKind.levelSelectScreen&&!screenManager.getIsLocked()){
				BackButtonClick(BackButton);
			}
		}
	}
	#endregion
	
	
	#region level select part
	
	public void initState(){
		currentLockLevel = 1;
		// Stage i+1 counts as unlocked when stage i has more than half of its levels unlocked. The
		// last index that passes wins. For example, with 6 levels per stage, curUnlockLevel
		// {4,0,...} gives 4*2 = 8 > 6, so the count is 2.
		for(int i=1;i<Settings.curUnlockLevel.Length;i++){
			if(Settings.curUnlockLevel[i-1]*2>Settings.EachChangjingLevelCnt){
				currentLockLevel = i+1;	
			}
		}
		for(int i=0;i<stageMedalNum.Count;i++)
			stageMedalNum[i].text = Settings.ChangjingTotleMedal[i]+"/36";
		if(currentShowLevel == -1){
			showCurrentLevel(currentLockLevel-1);
		}
		else{
			showCurrentLevel(currentShowLevel);
		}
		
		// Restarts the entrance tweens each time the screen is enabled.
		for(int i=0,j=jumpAction.Count;i<j;i++)
		{
			jumpAction[i].enabled= true;
			jumpAction[i].ResetToBeginning();
		}
	}
	
	private void initData(){
	}
	
	/// <summary>
	/// Sets the full layout at once. Stages with index at or above currentLockLevel show their
	/// lock. The focused stage is full size, white, shining, with its line and kuosan shown, and
	/// the others are half size and grey.
	/// </summary>
	private void showCurrentLevel(int level){
		currentShowLevel = level;
		
		for(int i=0;i<levelButtons.Count;i++){
			if(i <currentLockLevel){
				LevelLock[i].SetActiveRecursively(false);
			}
			else{
				LevelLock[i].SetActiveRecursively(true);
			}
			if(i != level){
				levelButtons[i].transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				setStageColor(levelButtons[i],Color.gray,false);
				Points[i].GetComponent<UISprite>().color = Color.gray;
				Lines[i].enabled = false;
				kuosan[i].SetActiveRecursively(false);
			}
			else{
				Lines[i].enabled = true;
				levelButtons[i].transform.localScale = Vector3.one;
				setStageColor(levelButtons[i],Color.white,true);
				TweenColor.Begin(Points[i],0.2f,Color.white);
				kuosan[i].SetActiveRecursively(true);
			}
		}
	}
	
	/// <summary>
	/// Recolours the stages like showCurrentLevel but leaves scale, lines and locks alone, because
	/// the click handler tweens the scale itself.
	/// </summary>
	private void showCurrentLevelState(){			
		for(int i=0;i<levelButtons.Count;i++){
			if(i != currentShowLevel){
				setStageColor(levelButtons[i],Color.gray,false);
				kuosan[i].SetActiveRecursively(false);
				Points[i].GetComponent<UISprite>().color = Color.gray;
			}
			else{
				TweenColor.Begin(Points[i],0.2f,Color.white);
				setStageColor(levelButtons[i],Color.white,true);
				kuosan[i].SetActiveRecursively(true);
			}
		}
		
	}
	
	/// <summary>
	/// Tints every child sprite and the first child UITexture. The shining material is used only
	/// for the focused stage on phones that are not small.
	/// </summary>
	private void setStageColor(GameObject stage,Color color,bool isShiningShader){
		UISprite[] sprs = stage.GetComponentsInChildren<UISprite>();
		for(int i=0;i<sprs.Length;i++){
			sprs[i].color = color;
		}
		UITexture taxture = stage.GetComponentInChildren<UITexture>();
		taxture.color = color;
		
		if(isShiningShader && !MobileLayer.isSamllPhone())
			taxture.material = ShiningShaderM;
		else
			taxture.material = NormalShaderM;
	}
	
	//---动画s
	private void addLineAction(int index,float time){
		lineActionIndex = index;
		// The index is stored before the range check, so an out-of-range call leaves it set but
		// does not start the animation.
		if(lineActionIndex <0 || lineActionIndex >=Lines.Count)
			return;
		lineActionStartTime = Time.time;
		isAddLineAction = true;
		lineActionTotleTime = time;
		Lines[lineActionIndex].fillAmount = 0;
		Lines[lineActionIndex].enabled= true;
	}
	
	private void updateLineAction(){
		if(!isAddLineAction)
			return;
		// Fill rises from 0 to 1 over the total time. For example, 0.15 s into a 0.3 s action
		// gives 0.5, and Clamp01 holds it at 1 afterwards.
		Lines[lineActionIndex].fillAmount = Mathf.Clamp01((Time.time - lineActionStartTime)/lineActionTotleTime);		
		if(lineActionStartTime + lineActionTotleTime >Time.time){
			isAddLineAction = true;
		}
			
	}
	
	
	private void addShowAction(int index){
		// Grows the newly focused button from half size to full size over 0.3 s.
		TweenScale tween = TweenScale.Begin(levelButtons[index],0.3f,Vector3.one);
		tween.from = new Vector3(0.5f,0.5f,1);
		tween.ResetToBeginning();
	}
	//---动画end
	#endregion
	
	
	#region event
	private void ButtonPress(GameObject button,bool isPress){
		if(isPress){
			UISprite uiSprite = button.GetComponent<UISprite>();
			
			if(uiSprite != null){
				preColor = uiSprite.color;	
				// While the button is held, its sprite is darkened to one-third grey.
				uiSprite.color = new Color(0.33333334f,0.33333334f,0.33333334f,1);
				
			}
		}else{
			UISprite uiSprite = button.GetComponent<UISprite>();
			
			if(uiSprite != null){
				uiSprite.color = preColor;
			}
		}
	}
	
	private void MoneyButtonClick(GameObject button){
		Platform.Instance.HideFeatureView();
		screenManager.addWinStatk(WindowKind.moneyWindow);
		MoneyPanel.SetActiveRecursively(true);
	}
	private void BackButtonClick(GameObject button){
		Platform.Instance.HideFeatureView();
		screenManager.PopStack(WindowKind.levelSelectScreen);
		gameObject.SetActiveRecursively(false);
		mainScreen.SetActiveRecursively(true);
	}
	
	private void LevelSelectButtonClick(GameObject button){
		// The stage number comes from the last character of the button's name, so only names
		// ending in a single digit work. For example, a name ending in "3" gives touchLevel 2
		// after the decrement.
		if(int.TryParse(button.name[button.name.Length-1]+string.Empty,out touchLevel)){
			touchLevel--;
			
			if(touchLevel<0||touchLevel>=levelButtons.Count){
				return;
			}
			if(currentShowLevel == touchLevel){
				//进入下一个界面
				if(currentShowLevel<currentLockLevel||Settings.isTestModel){
					// changjingKind is 1-based while the indices here are 0-based.
					GameState.Instance.changjingKind = (currentShowLevel+1);
					screenManager.addWinStatk(WindowKind.gameModelSelectScreen);
					Platform.Instance.HideFeatureView();
					gameObject.SetActiveRecursively(false);
					gameModelSelectScreen.SetActiveRecursively(true);
					if(modelSelectScreenManager!=null){
						modelSelectScreenManager.initData(currentShowLevel);
					}
				}
				AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);
				return;
			}
			// Shrinks the previously focused button back to half size before the focus moves.
			TweenScale tween = TweenScale.Begin(levelButtons[currentShowLevel],0.1f,new Vector3(0.5f,0.5f,1));
			tween.from = Vector3.one;
			tween.ResetToBeginning();
			Lines[currentShowLevel].enabled = false;
			currentShowLevel = touchLevel;		
			showCurrentLevelState();

			AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);
			
			//add Line Action
			addShowAction(currentShowLevel);
			addLineAction(currentShowLevel,0.3f);
		}
	}
	#endregion
}
