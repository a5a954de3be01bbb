using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stack of the open menu windows: a screen pushes its kind when it opens and pops it when it closes.
/// </summary>
public class UIScreenManager : MonoBehaviour {
	List<WindowKind> winStack = new List<WindowKind>();
	/// <summary>
	/// Every Escape handler reads it; nothing in the menus sets it.
	/// </summary>
	bool isLocked;
	
	/// <summary>
	/// With no window open (the main screen) it returns a value no window kind has.
	/// </summary>
	public WindowKind winStackPeek(){
		if(winStack.Count == 0){
			return (WindowKind)(-1);
		}
		return winStack[winStack.Count - 1];
	}
	
	public bool getIsLocked(){
		return isLocked;
	}
	
	public void addWinStatk(WindowKind kind){
		winStack.Add(kind);
	}
	
	/// <summary>
	/// Removes the topmost entry of that kind; callers close the windows above it first.
	/// </summary>
	public void PopStack(WindowKind kind){
		int index = winStack.LastIndexOf(kind);
		if(index >= 0){
			winStack.RemoveAt(index);
		}
	}
}
