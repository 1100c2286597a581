/*
 * Keeps a UISlider at valueProperty divided by divisorProperty, both float properties from
 * MenuController. init reads both values and sets the slider. Each change event for either
 * property replaces that value and recomputes the ratio, so 30 over 120 gives 0.25.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class UIPropertySilder : MonoBehaviour {
	
	public UIPropertyType valueProperty;
	public UIPropertyType divisorProperty;
	
	private float _val;
	private float _divisorVal;
	
	private UISlider _slider;
	
	private void Start()
	{
		init();
		addListener();
	}
	
	private void OnDestroy()
	{
		removeListener();
	}
	
	private void addListener()
	{
		MenuController.OnPropertyChanged += onPropertyChanged;
	}
	
	private void removeListener()
	{
		MenuController.OnPropertyChanged -= onPropertyChanged;
	}
	
	private void init()
	{
		object val = MenuController.GetInstance().GetProperty(valueProperty);
		object divisorVal = MenuController.GetInstance().GetProperty(divisorProperty);
		
		if (!(val is float) || !(divisorVal is float))
		{
			Debug.LogError("Properties are not floats");
			return;
		}
		
		_val = (float)val;
		_divisorVal = (float)divisorVal;
		
		_slider = GetComponent<UISlider>();
		// A divisor of 0 gives an infinite or NaN float here rather than an exception.
		_slider.sliderValue = _val / _divisorVal;
		
	}
	
	private void onPropertyChanged(UIPropertyType type, object val)
	{
		if (type != valueProperty && type != divisorProperty)
			return;
		
		if (!(val is float))
		{
			Debug.LogError("value mismatch for type: " + type.ToString() + ", expecting float");
		}
		
		// Each event carries only one property, so the other operand keeps its last known value.
		if (type == valueProperty)
			_val = (float)val;
		
		if (type == divisorProperty)
			_divisorVal = (float)val;
		
		_slider.sliderValue = _val / _divisorVal;
	}
}
