/*
 * Lock visual that connects its Button's click to DoAction on Start and removes the same listener
 * on OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockUIButton : LockBase 
{
	public Button _button;
	
	protected override void Start()
	{
		base.Start();
		
		if(_button == null)
			_button = this.GetComponent<Button>();

		_button.onClick.AddListener(this.DoAction);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		_button.onClick.RemoveListener(this.DoAction);
	}
	
}
