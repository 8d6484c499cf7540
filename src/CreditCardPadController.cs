/*
 * A four-step keypad minigame for paying by card. On scene init it builds a four-digit sequence
 * from the digits 1 to 9. Each key touch parses the key's name as a digit and checks it against
 * the next expected digit. A correct touch stops that key's shine, shows the digit on the screen
 * slot and highlights the next key. After the fourth correct touch the keys are disabled, the card
 * swipe animation plays and the scene moves to its next customer state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class CreditCardPadController : com.CYNORIX.GameManagerFramework.Base.ScenePlug 
{
	CustomersScene _scene = null;
	public bool isCreditCardInsert = false;
	public GameObject card;
	public Sprite star;
	int cardRandonNumber = 0;
	public ActionZone actionZone;
	int correctNumbers = 0;
	public List<int> numbersSequence = new List<int>();
	public List<int> numbersTouch = new List<int>();
	public List<GameObject> numbers = new List<GameObject>();
	public List<Image> numbersScreen = new List<Image>();
	public List<Sprite> numbersImages = new List<Sprite>();



	protected override void OnSceneInit(com.CYNORIX.GameManagerFramework.Base.BaseScene scene)
	{
		base.OnSceneInit (scene);

		
		if(_scene == null)
		{
			_scene = (CustomersScene)currentScene;
		}


		// Random.Range with ints excludes the upper bound, so digits run 1 to 9; each later digit
		// is rerolled until it differs from the one before it, so 3,7,3,5 can occur but 3,3,…
		// cannot.
		numbersSequence.Add(UnityEngine.Random.Range(1, 10));
		for(int i = 1; i < 4; i++)
		{
			do
			{
				cardRandonNumber = UnityEngine.Random.Range(1, 10);
			}
			while(cardRandonNumber == numbersSequence[i-1]);
			numbersSequence.Add(cardRandonNumber);
		}
	}

	void Update () 
	{
	}



	bool helpEnabled = true;

	public void touchNumber(string name)
	{
		if (helpEnabled && actionZone != null) {
			actionZone.DeactivateHelp ();
			helpEnabled = false;
		}
	
		int touch;
		bool sequenceCorrect = false;

		// The key's name must be a plain integer string, as int.Parse throws on anything else.
		touch = int.Parse (name);
		if (touch == numbersSequence [correctNumbers])
		{
			sequenceCorrect = true;
		}
		checkSequence (sequenceCorrect, touch);

		if (sequenceCorrect)
			AnalyticsManager.GetInstance ().TrackCashRegister (correctNumbers);
	}





	public void checkSequence(bool sequenceCorrect, int number)
	{

		if(sequenceCorrect)
		{
			_scene.PlayAudio("Card_Ok");

			// Keys and digit sprites are indexed by digit minus one, so digit 1 maps to numbers[0]
			// and numbersImages[0].
			numbers[numbersSequence[correctNumbers]-1].GetComponent<Animator>().Play("shineOff", 0);
			numbersScreen[correctNumbers].sprite = numbersImages[number-1];
			correctNumbers = correctNumbers + 1;

			// correctNumbers counts matched digits, so reaching 4 means the whole sequence was
			// entered.
			if(correctNumbers == 4)
			{
				deactivateButtons();
				StartCoroutine("swipeCard");
			}

			else
			{
				startSequence();
			}
		}
		else
		{
			_scene.PlayAudio("Card_Error");
		}
	}


	public void startSequence()
	{
		_scene.PlayAudio("ShineNumber");
		StartCoroutine("sequenceOfNumbers");
	}


	public IEnumerator swipeCard()
	{

		_scene.PlayAudio("Card_Succes");

		Animator cardAnimator = null;
		
		cardAnimator = card.gameObject.GetComponent<Animator>();
		cardAnimator.enabled = true;
		cardAnimator.Play("swipe", 0);	
		
		// Waits for the swipe animation to end so the state change does not cut it off.
		yield return StartCoroutine(cardAnimator.WhilePlaying("swipe", 0));


		_scene.ChangeSceneState((_scene.currentState as CustomersBaseState).nextStateCustomers);

		//change scene state
	}




	public IEnumerator sequenceOfNumbers()
	{

		// Lights the key for the digit now expected, using the same digit-minus-one indexing as
		// checkSequence.
		GameObject key = numbers[numbersSequence[correctNumbers]-1];
		Animator numberAnimator = null;
		
		numberAnimator = key.gameObject.GetComponent<Animator>();
		
		numberAnimator.Play("shine", 0);	
		
		yield return new WaitForEndOfFrame();
	}




	public void setStarsImages()
	{
		foreach (Image image in numbersScreen) 
		{
			image.sprite = star;
		}
	}



	public void deactivateButtons()
	{
		foreach (GameObject keyPad in numbers) 
		{
			keyPad.GetComponent<ButtonAudioBase>().enabled = false;
		}
	}


	public void activateButtons()
	{
		foreach (GameObject keyPad in numbers) 
		{
			keyPad.GetComponent<ButtonAudioBase>().enabled = true;
		}
	}
}
