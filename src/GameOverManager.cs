/*
 * Win or lose panel: setIsWin sets the label text and shows the panel, Continue hides it again,
 * and Exit loads the loading scene with jumpScreenKind 0. Both buttons are wired in Awake, so they
 * must be assigned before then.
 */
using UnityEngine;

public class GameOverManager : MonoBehaviour {
	private bool isWin;
	public UILabel words;
	
	public GameObject Continue;
	public GameObject Exit;
	
	void Awake() 
	{
		UIEventListener.Get(Continue).onClick = gameContinue;
		UIEventListener.Get(Exit).onClick = gameExit;
	}

	void gameContinue(GameObject button)
	{
		button.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
		gameObject.SetActiveRecursively(false);
	}
	
	void gameExit(GameObject button)
	{
		button.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
		UILoadingScreenManager.jumpScreenKind = 0;
		Application.LoadLevel( UILoadingScreenManager.LoadingName );
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void setIsWin(bool isWin){
		this.isWin = isWin;
		if(isWin)
		{
			words.text = "you win !";
		}else
		{
			words.text = "you lose !";
		}
		gameObject.SetActiveRecursively(true);
	}
	
	public void showExit(){
	}
	
}
