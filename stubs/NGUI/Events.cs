// Small stand-in for the NGUI UI plug-in: the event listener that turns touch messages into
// delegates, and the camera's current touch.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	// The project's own variants differ from Get only in press scaling and click sound, which are
	// rendering and audio; here they all hand out the object's one listener.
	public static UIEventListener SpecialGet(GameObject go) { return Get(go); }
	public static UIEventListener GetNoChangeScale(GameObject go) { return Get(go); }
	public static UIEventListener GetNoClickSound(GameObject go) { return Get(go); }
	public static UIEventListener GetLittleScale(GameObject go) { return Get(go); }
}

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	// Never null, so handlers can reach it outside a real touch.
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}
