/*
 * Dragging turns target, or this object if target is unset, about the Y axis. A release without
 * any drag since the press calls CWManager.startCameraAction.
 */
using UnityEngine;

public class CarSprinWithTouch : MonoBehaviour {

public float speed=1.0f;
private bool isOnDrag;
public Transform target;
private Transform mTrans;
public CarWeaponManager CWManager;
void Start ()
{
mTrans = transform;
isOnDrag=false;
}
///<description>
///cameraSwith
///旋转的是一个挂载视角控制脚本的空物体
///没有直接控制相机
///<description>
void OnDrag(Vector2 delta)
{
	// Clearing the click notification keeps a drag from also counting as a click.
	UICamera.currentTouch.clickNotification=UICamera.ClickNotification.None;
	isOnDrag=true;
if (target != null)
	 {
		// Example: delta.x of 10 at speed 1 turns -5 degrees, applied in the parent's space.
		target.localRotation = Quaternion.Euler(0, -0.5f * delta.x * speed, 0) * target.localRotation;
	}
else
{
mTrans.localRotation = Quaternion.Euler(0, -0.5f * delta.x * speed, 0) * mTrans.localRotation;
}
}
void OnPress(bool isDown){
	if(!isDown)
	{
		if(!isOnDrag)
		{
			CWManager.startCameraAction();
		}
	}else
	{
		isOnDrag=false;
	}
	
}
}
