/*
 * Shows the sprite named by a string property from MenuController on this object's UISprite. The
 * name is set from the current value at Start and again whenever a change event for that property
 * arrives.
 */
using UnityEngine;

public class UIPropertySprite : MonoBehaviour {
	
	public UIPropertyType property;
	
	private UISprite _sprite;
	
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
		_sprite = GetComponent<UISprite>();
		
		object val = MenuController.GetInstance().GetProperty(property);
		
		
		if (!(val is string))
		{
			Debug.LogError("Properties are not strings");
			return;
		}
		
		_sprite.spriteName = val as string;
		
	}
	
	private void onPropertyChanged(UIPropertyType type, object val)
	{
		if (type != property)
			return;
		
		if (!(val is string))
		{
			Debug.LogError("value mismatch for type: " + type.ToString() + ", expecting string");
		}
		
		// "as string" yields null for a non-string value, so after the mismatch log spriteName is
		// given null.
		_sprite.spriteName = val as string;
	}

}
