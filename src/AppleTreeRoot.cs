/*
 * A root that is never saved and refuses every villager, giving them a "needs tool" thought.
 */
using UnityEngine;

public class AppleTreeRoot : InteractiveObject {
	
	#region Overrides
	
	public override string ObjectType {
		get { return "AppleTreeRoot"; }
	}
	
	public override bool Savable() {
		return false;
	}
	
	public override bool MeetsRequirement(Villager villager, out string failure, bool defaultTrue=true) {
		villager.SetCurrentThought("eSayNeedsTool", villager.Identifier);
		failure = "noTool";
		return false;
	}
	
	#endregion
}
