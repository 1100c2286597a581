/*
 * Receives Muneris SDK callbacks for takeover ads, app events and text messages, and passes them
 * on to the game. The takeover handlers keep MunerisController's isShowingAD flag in step with the
 * ad: it is set on load and cleared on dismiss, fail or request end. Text messages are shown as a
 * pop-up through MenuController.
 */
using UnityEngine;
using Muneris;
using Muneris.Takeover;
using Muneris.VirtualStore;
using System.Collections;
using System.Linq;

using System;

public class MunerisCallback : Muneris.AppEvent.IAppEventCallback, IMunerisCallback, ITextMessageCallback, ITakeoverCallback
{

    public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent)
    {
    }

    // Show Takeover
    public void OnTakeoverLoaded(TakeoverEvent takeoverEvent)
    {
        MunerisController.GetInstance().isShowingAD = true;
    }

    // catch close on add
    public void OnTakeoverDismiss(TakeoverEvent takeoverEvent)
    {
        MunerisController.GetInstance().isShowingAD = false;
    }

    public void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception)
    {
        MunerisController.GetInstance().isShowingAD = false;
        LogController.Log("OnTakeoverFail: \n " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);
    }

    public void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent)
    {
        MunerisController.GetInstance().isShowingAD = false;
    }

    public void OnEvent(string eventName, Hashtable args)
    {
        Debug.Log("OnEvent " + eventName + " : " + args.toJson());
        // Matching uses Contains, so any event name holding this text takes the branch, which only
        // logs.
        if (eventName.Contains("purchaseCanceled"))
        {
            Debug.Log("Here add should come");
        }
    }

    public void OnTextMessageReceive(TextMessage textMessage)
    {
        MenuController.ShowPopUP(textMessage.GetText("<o>  <o>"));
    }
}
