using UnityEngine;
using System;

// Energy: a run takes one (consumeEnergy); below the full five, energy comes back one at a time, one every
// secondsPerEnergy, counted from PlayerData.energyChargeStartTime (so it also comes back while the game is off).
public class EnergyController : MonoBehaviour {
	
	public const int MaxEnergy = 5;
	
	private static EnergyController _Instance;
	
	public float secondsPerEnergy = 600f;
	
	public UILabel uiLabel_Energy;
	public UILabel uiLabel_NextEnergyTime;
	
	private float _checkTimer;
	
	static public EnergyController GetInstance()
	{
		return _Instance;
	}
	
	void Awake()
	{
		_Instance = this;
	}
	
	void OnDestroy()
	{
		if (_Instance == this) _Instance = null;
	}
	
	void Start()
	{
		updateRecharge();
	}
	
	void Update()
	{
		_checkTimer -= Time.deltaTime;
		if (_checkTimer <= 0f)
		{
			_checkTimer = 1f;
			updateRecharge();
		}
	}
	
	public void consumeEnergy()
	{
		updateRecharge();
		
		int energy = PlayerData.energy;
		if (energy <= 0)
			return;
		
		PlayerData.energy = energy - 1;
		
		if (energy - 1 < MaxEnergy && string.IsNullOrEmpty(PlayerData.energyChargeStartTime))
			PlayerData.energyChargeStartTime = TimeManager.GetCurrentDateTime().ToString("o");
		
		updateLabels();
	}
	
	// The AddEnergy view's buy button: five energy for a gem, then the view closes.
	public void buyEnergy()
	{
		if (PurchaseController.GetInstance().tryBuyEnergy())
		{
			if (PlayerData.energy >= MaxEnergy)
				PlayerData.energyChargeStartTime = string.Empty;
			
			if (MenuController.GetInstance() != null && MenuController.GetInstance().ContainsView(UIViewType.AddEnergy))
				MenuController.GetInstance().RemoveView(UIViewType.AddEnergy);
			
			updateLabels();
		}
	}
	
	// Gives back the energy earned since the charge started.
	void updateRecharge()
	{
		int energy = PlayerData.energy;
		
		if (energy >= MaxEnergy)
		{
			if (!string.IsNullOrEmpty(PlayerData.energyChargeStartTime))
				PlayerData.energyChargeStartTime = string.Empty;
			updateLabels();
			return;
		}
		
		DateTime now = TimeManager.GetCurrentDateTime();
		DateTime start;
		if (string.IsNullOrEmpty(PlayerData.energyChargeStartTime) || !DateTime.TryParse(PlayerData.energyChargeStartTime, null, System.Globalization.DateTimeStyles.RoundtripKind, out start) || start > now)
		{
			PlayerData.energyChargeStartTime = now.ToString("o");
			updateLabels();
			return;
		}
		
		int earned = (int)((now - start).TotalSeconds / secondsPerEnergy);
		if (earned > 0)
		{
			int newEnergy = Mathf.Min(MaxEnergy, energy + earned);
			PlayerData.energy = newEnergy;
			
			if (newEnergy >= MaxEnergy)
				PlayerData.energyChargeStartTime = string.Empty;
			else
				PlayerData.energyChargeStartTime = start.AddSeconds(earned * secondsPerEnergy).ToString("o");
		}
		
		updateLabels();
	}
	
	// Seconds until the next energy comes back (0 when full).
	float getSecondsToNextEnergy()
	{
		DateTime start;
		if (PlayerData.energy >= MaxEnergy || !DateTime.TryParse(PlayerData.energyChargeStartTime, null, System.Globalization.DateTimeStyles.RoundtripKind, out start))
			return 0f;
		
		return Mathf.Max(0f, secondsPerEnergy - (float)(TimeManager.GetCurrentDateTime() - start).TotalSeconds);
	}
	
	void updateLabels()
	{
		if (uiLabel_Energy != null)
			uiLabel_Energy.text = PlayerData.energy.ToString();
		
		if (uiLabel_NextEnergyTime != null)
		{
			int seconds = Mathf.CeilToInt(getSecondsToNextEnergy());
			uiLabel_NextEnergyTime.text = seconds > 0 ? (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00") : string.Empty;
		}
	}
}
