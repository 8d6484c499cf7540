/*
 * Base for one step in a chain of scene states linked by previousState and nextState. gameData is
 * supplied from outside before InitState. Subclasses set stateFinished in UpdateState, and
 * FinishState drops the gameData reference.
 */
using UnityEngine;

[System.Serializable]
public class SceneStateBase : MonoBehaviour {

	public string stateId;
	public bool stateFinished = false;
	public object gameData;

	[SerializeField()] public SceneStateBase previousState;
	[SerializeField()] public SceneStateBase nextState;

	// Use this for initialization
	virtual public void InitState () {
		this.stateFinished = false;
	}
	
	virtual public void UpdateState () {

	}

	virtual public bool IsFinishedState() {
		return this.stateFinished;
	}

	virtual public void FinishState () {
		this.gameData = null;
	}

	virtual public void RestartState () {
		this.stateFinished = false;
	}
}
