using UnityEngine;

/// <summary>
/// Keeps the racing minimap sign of one car on the map plane, converted like MapDrawPath.
/// </summary>
public class RacingSmallMapInfo : MonoBehaviour {
	private Transform car;
	private Transform sign;
	//map axis
	private float centerX, centerY, scaleX, scaleY;

	public void setPlayerAndMap(Transform car, Transform map, GameObject signPrefab)
	{
		int changjingkind = GameState.Instance.changjingKind - 1;
		centerX = Util.RacingMapCenterX[changjingkind];
		centerY = Util.RacingMapCenterY[changjingkind];
		scaleX = Util.RacingMapScaleX[changjingkind];
		scaleY = Util.RacingMapScaleY[changjingkind];

		this.car = car;
		sign = ((GameObject)Instantiate(signPrefab)).transform;
		sign.parent = map;
		sign.localScale = signPrefab.transform.localScale;
		Update();
	}

	// The car on the map plane: x and y from world x and z, z the height of the signs (5).
	public Vector3 getPlayerPosition()
	{
		Vector3 position = car.position;
		return new Vector3((position.x - centerX) / scaleX, (position.z - centerY) / scaleY, 5.0f);
	}

	// The car's heading as a turn of the sign about the map's z axis.
	public Vector3 getPlayerRotation()
	{
		return new Vector3(0, 0, car.eulerAngles.y);
	}

	void Update()
	{
		sign.localPosition = getPlayerPosition();
		sign.localEulerAngles = getPlayerRotation();
	}
}
