/*
 * Assigns the player to one of two test groups on first request and stores that choice in
 * persistent storage, so later calls and later sessions read the same group back. GetABTypeSuffix
 * reads the group through GetABType and turns it into a string suffix.
 */
using UnityEngine;

public static class ABTestManager {
	
	private static readonly string	ABTEST_TYPE			= "AB_TYPE";
	private static readonly string	AB_SUFFIX_A			= "_A";
	private static readonly string	AB_SUFFIX_B			= "_B";
	
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so this yields 0 or 1, cast to
	/// ABType.
	/// </summary>
	private static ABType GenerateRandomABType() {
		return (ABType)UnityEngine.Random.Range(0,2);
	}
	
	public static bool IsABTypeSet() {
		if(PersistenceManager.ExistKey(ABTEST_TYPE)) {
			return true;
		}
		return false;
	}
	
	public static ABType GetABType() {
		ABType abType;
		
		if(PersistenceManager.ExistKey(ABTEST_TYPE)) {
			abType = (ABType)PersistenceManager.GetInt(ABTEST_TYPE);
			Debug.Log(string.Format("[ABTestManager] Read ABType {0}", abType.ToString()));
		}else{
			abType = GenerateRandomABType();
			PersistenceManager.SaveInt(ABTEST_TYPE, (int)abType);
			Debug.Log(string.Format("[ABTestManager] Generated ABType {0}", abType.ToString()));
		}
		
		return abType;
	}
	
	public static string GetABTypeSuffix() {
		ABType abType = ABTestManager.GetABType();
		if(abType == ABType.A) {
			return AB_SUFFIX_A;
		}else if(abType == ABType.B) {
			return AB_SUFFIX_B;
		}else{
			// Reached when the stored int matches neither A nor B, for example an out-of-range
			// value; callers then get an empty suffix.
			Debug.LogWarning(string.Format("[ABTestManager] Something is wrong!! {0} ABType does not exists", abType.ToString()));
			return string.Empty;
		}
	}
}
