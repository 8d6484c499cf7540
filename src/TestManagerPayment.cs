/*
 * Singleton that holds payment states and lock configuration values set in the inspector, with
 * lookups by id and a Purchase call that marks a state and raises OnPurchase. The getters that
 * take a scene name ignore it and return one shared value.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;
using com.CYNORIX.GameManagerFramework.Base;

[System.Serializable]
public class PaymentState
{
	public bool purchased;
	public string id = string.Empty;
}

public class TestManagerPayment : SingletonGameObject<TestManagerPayment>
{
	public List<PaymentState> payments;
	public int purchaseModeExpirationHours;

	public LockConfigItem lockConfigItem;
	public SceneBehaviourLockConfig lockBehaviourAfterPurchaseExpiration;

	public int backgroundTimeForResetVideoLock = 10;

	public override void Initialize ()
	{
		// Gives GetLockConfig a default object when none was assigned in the inspector.
		if(lockConfigItem == null)
			lockConfigItem = new LockConfigItem();
	}
	
	public int GetBackgroundTimeForResetVideoLock(string scene)
	{
		return this.backgroundTimeForResetVideoLock;
	}
	
	public int GetPurchaseModeExpirationTime()
	{
		return this.purchaseModeExpirationHours;
	}


	public SceneBehaviourLockConfig GetConfigAfterPurchaseExpire()
	{
		return this.lockBehaviourAfterPurchaseExpiration;
	}
	
	public LockConfigItem GetLockConfig(string scene)
	{
		return lockConfigItem;
	}
	
	public bool ExistPurchaseId(string id)
	{
		for(int i = 0, count = payments.Count; i < count; i++)
		{
			if(payments[i].id == id)
				return true;
		}
		
		return false;
	}
	
	public PaymentState GetPaymentState(string id)
	{
		// Linear search; with duplicate ids the first entry wins.
		for(int i = 0, count = payments.Count; i < count; i++)
		{
			if(payments[i].id == id)
				return payments[i];
		}
		
		return null;
	}
	
	public bool IsPurchased(string id)
	{
		// An id missing from payments counts as purchased, so only listed ids whose purchased flag
		// is false read as unpurchased.
		PaymentState ps = GetPaymentState(id);
		if(ps != null)
		{
			Debug.Log(string.Format("[TestmanagerPayment] {0} es {1}", id, ps.purchased.ToString()));
			return ps.purchased ;
		}
		else
			return true;

	}
	
	public void Purchase(string id)
	{
		// An unknown id changes no state, but the purchase event is still raised.
		PaymentState ps = GetPaymentState(id);
		if(ps != null)
		{
			ps.purchased = true;
		}
		SimulatePurchaseEvent();
	}
	
	public void SimulatePurchaseEvent()
	{
		Debug.Log("<color=orange>Simulate Purchase</color>");
		if(OnPurchase != null) OnPurchase();
	}

	public event Action OnPurchase;
}
