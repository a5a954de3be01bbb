using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stack of the open menu windows: a screen pushes its kind when it opens and pops it when it closes.
/// </summary>
public class UIScreenManager : MonoBehaviour {
	List<WindowKind> winStack = new List<WindowKind>();
	/// <summary>
	/// The frame in which a window last opened or closed. Every Escape handler asks getIsLocked(),
	/// so one Escape closes one window whatever order the screens update in.
	/// </summary>
	int lockedFrame = -1;
	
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
		return lockedFrame == Time.frameCount;
	}
	
	public void addWinStatk(WindowKind kind){
		winStack.Add(kind);
		lockedFrame = Time.frameCount;
	}
	
	/// <summary>
	/// Removes the topmost entry of that kind; callers close the windows above it first.
	/// </summary>
	public void PopStack(WindowKind kind){
		int index = winStack.LastIndexOf(kind);
		if(index >= 0){
			winStack.RemoveAt(index);
			lockedFrame = Time.frameCount;
		}
	}
}
