/*
 * Shows a countdown bar that drains and shifts from green to red over about 6.6 seconds (200 steps
 * of 0.033 s), then hides this object. A no-thanks button appears 2.2 seconds after enabling and
 * is hidden again on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using DG.Tweening;

public class RewardVideo : MonoBehaviour {
	
	int fullTimer = 200;
	int timer = 200;
	public GameObject slider;
	public GameObject nothanks;
	void Start () {
			
	}
	
		   

	IEnumerator ShowNoThanks()
	{
		yield return new WaitForSeconds (2.2f);
		
		nothanks.SetActive(true);
		nothanks.GetComponent<DOTweenAnimation>().DORestart(false);
	}

	IEnumerator StartSlider ()
	{
		while(timer > 0) 
		{
			timer--;
			// Fill is timer over 200, so at timer 100 the bar is half full and its colour is
			// halfway between red and green.
			slider.GetComponent<Image>().fillAmount = (float) timer/fullTimer;
			slider.GetComponent<Image>().color = Color.Lerp(Color.red, Color.green, (float) timer/fullTimer);
			yield return new WaitForSeconds(.033f);
		}
		gameObject.SetActive (false);
	}

	public GameObject continueBT;
	public void ContinueButton ()
	{
		Debug.Log ("Call Reward Video");
	}	

	public void RewardButton ()
	{
		Debug.Log ("Call Reward Video");
	}
	public void GiveReward () 
	{
	}

	void OnEnable () 
	{
		timer = fullTimer;
		StartCoroutine(StartSlider());
		slider.GetComponent<Image>().fillAmount = 1;
		continueBT.GetComponent<DOTweenAnimation>().DORestart(false);
		StartCoroutine(ShowNoThanks());
	}

	void OnDisable()
	{
		nothanks.SetActive (false);
	}
}
