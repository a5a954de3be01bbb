using UnityEngine;

/// <summary>
/// The badge of the collect task (AimRobber prefab): collected the first time the player reaches it.
/// </summary>
public class JointBrokenPoliceAim : JointBrokenBasic {
}
