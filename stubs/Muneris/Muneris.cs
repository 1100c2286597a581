// Stand-in for the Muneris SDK (store, ads, Facebook, push): the Muneris class (callback registry, device id, cargo, test deliveries) and its messages. Not the real SDK.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Muneris
{
	// Every object handed to Muneris.AddCallback lists this interface.
	public interface IMunerisCallback
	{
	}

	public interface ITextMessageCallback
	{
		void OnTextMessageReceive(TextMessage textMessage);
	}

	public interface IUntypedMessagecallback
	{
		void OnUntypedMessageReceive(Message message);
	}

	public class Message
	{
	}

	public class TextMessage : Message
	{
		string text;

		public TextMessage(string text)
		{
			this.text = text;
		}

		// The message's text; the argument is what to answer when the message has none.
		public string GetText(string defaultText)
		{
			return string.IsNullOrEmpty(text) ? defaultText : text;
		}

		public override string ToString()
		{
			return "TextMessage: " + text;
		}
	}

	public class DeviceId
	{
		public string InstallId { get; private set; }

		internal DeviceId(string installId)
		{
			InstallId = installId;
		}
	}

	public static class Muneris
	{
		const string InstallIdFile = "muneris_install_id.txt";

		static readonly List<IMunerisCallback> callbacks = new List<IMunerisCallback>();
		static string installId;
		static string installIdFolder;

		public static void AddCallback(IMunerisCallback callback)
		{
			if (callback != null && !callbacks.Contains(callback))
				callbacks.Add(callback);
		}

		public static void RemoveCallback(IMunerisCallback callback)
		{
			callbacks.Remove(callback);
		}

		// The install id: 32 hex digits, made on first use and kept in the data folder.
		public static DeviceId GetDeviceId()
		{
			string folder = UnityEngine.Application.persistentDataPath;
			if (installId == null || installIdFolder != folder)
			{
				installIdFolder = folder;
				installId = null;
				string path = string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, InstallIdFile);
				if (path != null && File.Exists(path))
				{
					string kept = File.ReadAllText(path).Trim();
					if (IsHex(kept))
						installId = kept;
				}
				if (installId == null)
				{
					installId = Guid.NewGuid().ToString("N");
					if (path != null)
					{
						Directory.CreateDirectory(folder);
						File.WriteAllText(path, installId);
					}
				}
			}
			return new DeviceId(installId);
		}

		// The server's cargo for this app: this stand-in has no server, so it is empty.
		public static Hashtable GetCargo()
		{
			return new Hashtable();
		}

		// Calls each registered callback object that implements T (objects destroyed by the engine are skipped).
		// An exception in one callback is logged as an error, as Unity does, and the others are still called.
		internal static void Dispatch<T>(Action<T> call) where T : class
		{
			foreach (IMunerisCallback registered in callbacks.ToArray())
			{
				T callback = registered as T;
				if (callback == null)
					continue;
				UnityEngine.Object engineObject = registered as UnityEngine.Object;
				if (engineObject != null && engineObject == null)
					continue;
				try
				{
					call(callback);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogError(e.ToString());
				}
			}
		}

		internal static void Print(string line)
		{
			if (UnityEngine.Engine.Output != null)
				UnityEngine.Engine.Output(line);
		}

		#region Test deliveries (what the Muneris server would send)
		public static void DeliverTextMessage(string text)
		{
			Dispatch<ITextMessageCallback>(c => c.OnTextMessageReceive(new TextMessage(text)));
		}

		public static void DeliverTakeoverLoaded(string eventName)
		{
			Takeover.TakeoverEvent takeoverEvent = new Takeover.TakeoverEvent(eventName);
			Dispatch<Takeover.ITakeoverCallback>(c => c.OnTakeoverRequestStart(takeoverEvent));
			Dispatch<Takeover.ITakeoverCallback>(c => c.OnTakeoverLoaded(takeoverEvent));
		}

		public static void DeliverTakeoverDismissed(string eventName)
		{
			Takeover.TakeoverEvent takeoverEvent = new Takeover.TakeoverEvent(eventName);
			Dispatch<Takeover.ITakeoverCallback>(c => c.OnTakeoverDismiss(takeoverEvent));
			Dispatch<Takeover.ITakeoverCallback>(c => c.OnTakeoveRequestEnd(takeoverEvent));
		}

		public static void DeliverTakeoverFailed(string eventName)
		{
			Takeover.TakeoverEvent takeoverEvent = new Takeover.TakeoverEvent(eventName);
			Dispatch<Takeover.ITakeoverCallback>(c => c.OnTakeoverFail(takeoverEvent, new Takeover.TakeoverException()));
		}

		public static void DeliverNewAppVersion(string storeUrl)
		{
			AppVersionCheck.NewAppVersion newAppVersion = new AppVersionCheck.NewAppVersion(storeUrl);
			Dispatch<AppVersionCheck.IAppVersionCheckCallback>(c => c.OnNewVersionAvailable(newAppVersion));
		}

		// A Facebook Graph answer with one friend's score: {"data": [{"user": {"id", "name"}, "score"}]}; cargo empty.
		public static void DeliverFacebookScore(string friendId, string friendName, int score)
		{
			Dispatch<Facebook.IFacebookApiCallback>(c =>
			{
				Hashtable user = new Hashtable();
				user["id"] = friendId;
				user["name"] = friendName;
				Hashtable entry = new Hashtable();
				entry["user"] = user;
				entry["score"] = score;
				ArrayList data = new ArrayList();
				data.Add(entry);
				Hashtable graphObject = new Hashtable();
				graphObject["data"] = data;
				c.OnFacebookApiRespond(graphObject, new Hashtable(), null);
			});
		}

		// Forgets the registered callbacks, the reported events and the pay switch (between tests).
		public static void ResetStandIn()
		{
			callbacks.Clear();
			AppEvent.AppEvents.Reported.Clear();
			VirtualStore.VirtualStore.TestPaysNext = false;
			installId = null;
			installIdFolder = null;
		}
		#endregion

		static bool IsHex(string s)
		{
			if (s.Length == 0)
				return false;
			foreach (char c in s)
				if (!Uri.IsHexDigit(c))
					return false;
			return true;
		}
	}
}
