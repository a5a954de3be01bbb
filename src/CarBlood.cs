/*
 * Shows a name label and a texture whose width is scaled against its width at Awake, so a scale of
 * 0.5 halves it; the panel starts transparent.
 */
using UnityEngine;

public class CarBlood : MonoBehaviour {

	public UILabel txtName;
	public UITexture blood;
	UIPanel uiPanel;
	float Width;

	void Awake()
	{
		uiPanel = GetComponent<UIPanel>();
		Width = blood.width;
		uiPanel.alpha = 0;
	}

	public void setScale(float Scale)
	{
		blood.width = (int)(Width * Scale);
	}

	public float getScale()
	{
		return blood.width / Width;
	}

	public void setText(string str)
	{
		txtName.text = str;
	}
	
	public void ChangeDepth(int depth)
	{
		uiPanel.depth = depth;
	}
}
