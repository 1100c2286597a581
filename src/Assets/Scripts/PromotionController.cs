/*
 * Keeps a PromotionClass instance and uses UnityEngine.Random.Range to pick one branch out of
 * several per promotion category. promoteCharType instead compares the player's stored
 * next-collect time with the current time.
 */
using UnityEngine;
using System;

public class PromotionController : MonoBehaviour{

	public PromotionClass PromotionClassList = new PromotionClass();
	
	void genPromotion(){
		// The int overload of Random.Range excludes its upper bound, so this yields 0, 1 or 2.
		int randomPromotion = UnityEngine.Random.Range(0,3);

	if(randomPromotion ==0)
		{
		}
	else if(randomPromotion ==1)
		{
		
		}
	else if(randomPromotion ==2)
		{

		}
	}

	void promoteCharType(){
		// The result is negative once the stored next-collect moment is in the past.
		TimeSpan timeDifference = DateTime.Parse(PlayerData.nextCollectStampTime) - TimeManager.GetCurrentDateTime();
		float seconds = (float)timeDifference.TotalSeconds;

		if (seconds < 0.0f)
		{

		}
	}

	void promotePowerUpType(){
		// The result is 0 or 1.
		int randomPromotePowerup = UnityEngine.Random.Range(0,2);
		if(randomPromotePowerup ==0)
		{
		}
		else if(randomPromotePowerup ==1)
		{
		}

	}

	void promoteIAPType(){
		// The result is 0 through 4.
		int randomPromoteIAP = UnityEngine.Random.Range(0,5);
		if(randomPromoteIAP ==0)
		{	
		}
		else if(randomPromoteIAP ==1)
		{
		}
		else if(randomPromoteIAP ==2)
		{
		}
		else if(randomPromoteIAP ==3)
		{
		}
		else if(randomPromoteIAP ==4)
		{
		}
		
	}
}
