using UnityEngine;

/// <summary>
/// A mission target that breaks when the player car reaches it; PlayerCarObjectManager counts and removes it once isBroken.
/// </summary>
public class JointBrokenBasic : MonoBehaviour {
	public bool isBroken;
	//玩家车子与目标的距离(x+z)小于它时算撞到
	public float hitDistance = 4.0f;
	private Transform player;
	private bool isPlayerNear;

	public void init(Transform player)
	{
		this.player = player;
		isBroken = false;
		isPlayerNear = false;
	}

	protected virtual void Update () {
		if (isBroken) {
			return;
		}
		// A hit counts when the player comes within hitDistance; the next one needs it to leave first.
		bool isNear = MyMathf.HuffDis(player.position, transform.position) < hitDistance;
		if (isNear && !isPlayerNear) {
			addHit();
		}
		isPlayerNear = isNear;
	}

	protected virtual void addHit()
	{
		isBroken = true;
	}
}
