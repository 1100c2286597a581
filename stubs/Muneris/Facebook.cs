// Stand-in for the Muneris SDK (store, ads, Facebook, push): Facebook (Muneris.Facebook); a dialog completes with nothing posted. Not the real SDK.
using System;
using System.Collections;

namespace Muneris.Facebook
{
	public interface IFacebookApiCallback
	{
		void OnFacebookApiRespond(Hashtable graphObject, Hashtable cargo, FacebookApiException exception);
	}

	public interface IFacebookDialogCallback
	{
		void OnFacebookDialogRespond(Hashtable response, Hashtable cargo, FacebookDialogException exception);
	}

	public interface IFacebookSessionCallback
	{
		void OnFacebookLogin(FacebookSessionException exception);
		void OnFacebookLogout(FacebookSessionException exception);
	}

	public static class Facebook
	{
		// Prints the dialog ("facebook dialog: NAME"); it completes with no post: an empty response and cargo, no exception.
		public static void ShowDialog(string dialog, Hashtable parameters)
		{
			global::Muneris.Muneris.Print("facebook dialog: " + dialog);
			global::Muneris.Muneris.Dispatch<IFacebookDialogCallback>(c =>
				c.OnFacebookDialogRespond(new Hashtable(), new Hashtable(), null));
		}

		// Nobody is signed in to Facebook here: a graph request answers with a FacebookApiException.
		public static void CallApi(string graphPath, Hashtable parameters)
		{
			global::Muneris.Muneris.Print("facebook api: " + graphPath);
			global::Muneris.Muneris.Dispatch<IFacebookApiCallback>(c =>
				c.OnFacebookApiRespond(null, new Hashtable(), new FacebookApiException()));
		}
	}

	public class FacebookApiException : Exception
	{
	}

	public class FacebookSessionException : Exception
	{
	}

	public class FacebookDialogException : Exception
	{
	}

	public class FacebookDialogCancelledException : FacebookDialogException
	{
	}
}
