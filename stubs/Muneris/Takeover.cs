// Stand-in for the Muneris SDK (store, ads, Facebook, push): takeovers (Muneris.Takeover); no ads are available. Not the real SDK.
using System;

namespace Muneris.Takeover
{
	public interface ITakeoverCallback
	{
		void OnTakeoverRequestStart(TakeoverEvent takeoverEvent);
		void OnTakeoverLoaded(TakeoverEvent takeoverEvent);
		void OnTakeoverDismiss(TakeoverEvent takeoverEvent);
		void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception);
		void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent);
	}

	public static class Takeovers
	{
		public static bool ShowBuiltinUI;

		// No ads: nothing is ever available.
		public static TakeoverAvailability CheckAvailability(string eventName)
		{
			return new TakeoverAvailability(0);
		}
	}

	public class TakeoverAvailability
	{
		public int AvailableCount { get; private set; }

		internal TakeoverAvailability(int availableCount)
		{
			AvailableCount = availableCount;
		}
	}

	public class TakeoverEvent
	{
		string eventName;

		internal TakeoverEvent(string eventName)
		{
			this.eventName = eventName;
		}

		public override string ToString()
		{
			return "TakeoverEvent: " + eventName;
		}
	}

	public class TakeoverException : Exception
	{
	}
}
