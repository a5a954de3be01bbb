// Small stand-in for the NGUI UI plug-in: grid layout, scroll view and bar, and the text input.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;

	// Places the active children, in child order, one cell apart; maxPerLine 0 keeps one line.
	public void Reposition()
	{
		int slot = 0;
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) PlaceAt(child, slot++);
	}

	// Slot 0 is at the grid's origin; lines run right (Horizontal) or down (Vertical). Keeps z.
	public void PlaceAt(Transform t, int slot)
	{
		int along = maxPerLine > 0 ? slot % maxPerLine : slot;
		int line = maxPerLine > 0 ? slot / maxPerLine : 0;
		int column = arrangement == Arrangement.Horizontal ? along : line;
		int row = arrangement == Arrangement.Horizontal ? line : along;
		t.localPosition = new Vector3(column * cellWidth, -row * cellHeight, t.localPosition.z);
	}
}

public class UIScrollView : MonoBehaviour
{
	// Dragging content is rendering-side; a press changes nothing here.
	public void Press(bool pressed) { }
}

public class UIScrollBar : MonoBehaviour { }

public class UIInput : MonoBehaviour
{
	public string value = "";
}
