/*
 * Subscribes to game-state changes while alive and calls Init each time the new state is IAP,
 * unsubscribing again on destroy.
 */
using UnityEngine;

public class IAPViewController : MonoBehaviour
{
	public void Init()
	{
		initFreeBtn();
	}

	void initFreeBtn()
	{
		
	}
	
	void Awake()
	{
		addListeners();
	}
	
	void OnDestroy()
	{
		removeListeners();
	}
	
	void addListeners()
	{
		GameController.OnGameStateChanged	+= onGameStateChanged;
	}
	
	void removeListeners()
	{
		GameController.OnGameStateChanged 	-= onGameStateChanged;
	}
		
	void onGameStateChanged(GameController.gameState oldState, GameController.gameState newState)
	{
		// Only the new state is checked; the old one is ignored.
		switch(newState)
		{
		case GameController.gameState.IAP:
			Init();
			break;
		}
	}
}
