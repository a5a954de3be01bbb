/*
 * Car controller whose ground detection defers entirely to CarControlBase.
 */
using UnityEngine;

public class CarControl : CarControlBase {



	public override bool DetectGround ()
	{	

		return base.DetectGround ();
	

	}


}
