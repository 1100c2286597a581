// The scene Game_Kitty, screens: the property widgets, the resume countdown, the stats list's
// scroll bar.
using UnityEngine;
using E = GuiEvents.GuiEventType;

public static partial class Game_Kitty
{
	static partial void ScreensScene()
	{
		GameObject title = _views[UIViewType.Title];
		// The empty sprite name is left for UIPropertySprite, which is bound to the
		// CurrentCharacter property.
		Sprite(title, "CharacterIcon", "").gameObject.AddComponent<UIPropertySprite>().property = UIPropertyType.CurrentCharacter;
		// Each bar is given a value property and a divisor property: Stamina over MaxStamina here,
		// and coins to the next star segment over the combo requirement below.
		PropertySlider(_views[UIViewType.Playing], "StaminaBar", UIPropertyType.Stamina, UIPropertyType.MaxStamina);
		PropertySlider(_views[UIViewType.Playing], "StarBar", UIPropertyType.CoinsToNextStarSegment, UIPropertyType.ComboBonusRequirement);

		GameObject resume = _views[UIViewType.ResumeCountDown];
		// The tween starts disabled so it plays only when the resume view runs it. On finishing,
		// it calls dupOnClick on the Unpause button's object.
		TweenScale countdown = Object(resume, "Countdown").AddComponent<TweenScale>();
		countdown.duration = 0.25f;
		countdown.enabled = false;
		countdown.eventReceiver = Button(resume, E.Unpause, null).gameObject;
		countdown.callWhenFinished = "dupOnClick";
		UIViewComponent resumeView = resume.GetComponent<UIViewComponent>();
		// The tweens are rebuilt from the first existing entry plus the countdown. This needs at
		// least one entry already there, and it drops any entries past the first.
		resumeView.onTweens = new TweenPlayer[] { resumeView.onTweens[0], new TweenPlayer { tween = countdown } };
		_gc.d_resumeTween = countdown;

		GameObject stats = _views[UIViewType.Stats];
		GameObject statsCamera = Object(stats, "StatsCamera");
		statsCamera.AddComponent<Camera>();
		GameObject scrollBar = Object(stats, "StatsScrollBar");
		CameraSlider slider = scrollBar.AddComponent<CameraSlider>();
		slider.scrollBar = scrollBar.AddComponent<UIScrollBar>();
		slider.draggableCamera = statsCamera.AddComponent<UIDraggableCamera>();
		// A momentum of zero stops the stats camera as soon as a drag ends.
		slider.draggableCamera.momentumAmount = 0f;
	}

	static void PropertySlider(GameObject parent, string name, UIPropertyType value, UIPropertyType divisor)
	{
		GameObject go = Object(parent, name);
		go.AddComponent<UISlider>();
		UIPropertySilder s = go.AddComponent<UIPropertySilder>();
		s.valueProperty = value;
		s.divisorProperty = divisor;
	}
}
