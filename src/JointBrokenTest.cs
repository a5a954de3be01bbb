using UnityEngine;

/// <summary>
/// The flagpole of the destroy-flags task (AimPolice prefab): each hit takes one of the flag's blood (FlagBlood) on its missionSignPosition, and it breaks when none is left.
/// </summary>
public class JointBrokenTest : JointBrokenBasic {
	private missionSignPosition signPosition;

	void Awake () {
		signPosition = transform.root.GetComponent<missionSignPosition>();
	}

	protected override void Update () {
		base.Update();
		// Blood may also be taken by other hits (addBlood), so the flag's state is read every frame.
		isBroken = signPosition.getIsBroken();
	}

	protected override void addHit()
	{
		signPosition.addBlood(-1);
	}
}
