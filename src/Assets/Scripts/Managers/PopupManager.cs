/*
 * Shows popups one at a time through a single first-in-first-out queue of PopupData, with a dimmed
 * overlay behind them while any are pending. Each public show method packs its arguments into a
 * PopupData and queues it. The first entry into an empty queue fades the overlay in and is shown
 * at once, while later entries wait. Every shown popup is handed OnPopupDequeued as its dequeued
 * callback, which drops the head and shows the next entry, or, once the queue is empty, fires a
 * one-shot empty callback and fades the overlay out. Popup views are created from prefabs on first
 * use and cached per type, and a separate loading panel is handled outside the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupManager
{
	#region Variables...
	/// <summary>
	/// Fade time used both when the overlay appears and when it is hidden; the color (black at 0.8
	/// alpha) is only needed for showing.
	/// </summary>
	private const float POPUP_OVERLAY_DURATION = 0.5f;
	private static readonly Color POPUP_OVERLAY_COLOR = new Color(0.0f, 0.0f, 0.0f, 0.8f);
	
	/// <summary>
	/// One cached view per popup type, created on first request and reused afterwards; one instance
	/// is enough because the queue never shows two popups at once.
	/// </summary>
	private static GenericPopup genericPopup = null;
	private static RewardPopup rewardPopup = null;
	private static IAPPopup iapPopup = null;
	private static CoinPopup coinPopup = null;
	private static TutorialPopup tutorialPopup = null;
	
	/// <summary>
	/// The head entry is the popup currently on screen; it stays queued until that popup's dequeued
	/// callback runs.
	/// </summary>
	private static Queue<PopupData> queuedPopupData = new Queue<PopupData>();
	/// <summary>
	/// One-shot: it is cleared before being invoked, so it runs at most once per registration.
	/// </summary>
	private static System.Action EventQueueIsEmpty;
	
	private static UIPanel loadingPopup = null;
	
	/// <summary>
	/// Only reset here, by Event_App_Suspend.
	/// </summary>
	public static bool popupIAPPackSelectShown = false;
	#endregion
	#region LIST MANAGEMENT
	/// <summary>
	/// A count of 1 right after enqueueing means the queue was empty and nothing is on screen, so
	/// this entry is shown now. Three calls in a row show the first and start the overlay, and the
	/// other two wait for OnPopupDequeued.
	/// </summary>
	private static void QueuePopup(PopupData popupData)
	{
		queuedPopupData.Enqueue(popupData);
		if (queuedPopupData.Count == 1)
		{
			Managers.Gui.StartCoroutine(Managers.Gui.ShowPopupOverlay(POPUP_OVERLAY_DURATION,POPUP_OVERLAY_COLOR));
			ShowPopup(queuedPopupData.Peek());
		}
	}
	
	private static void OnPopupDequeued(Popup popup)
	{
		// Guarded because Queue.Dequeue throws on an empty queue, which happens if ClearPopupQueue
		// ran while a popup was still open.
		if (queuedPopupData.Count > 0)
		{
			queuedPopupData.Dequeue();
		}
		if (queuedPopupData.Count > 0)
		{
			ShowPopup(queuedPopupData.Peek());
		}
		else
		{
			if (EventQueueIsEmpty != null)
			{
				// Cleared before the call so that a callback which registers a new empty callback
				// keeps it instead of having it wiped.
				System.Action queueIsEmpty = EventQueueIsEmpty;
				EventQueueIsEmpty = null;
				queueIsEmpty();
			}
			// Reached whenever the queue ends up empty, including after ClearPopupQueue, so the
			// overlay is removed by the last open popup.
			Managers.Gui.StartCoroutine(Managers.Gui.HidePopupOverlay(POPUP_OVERLAY_DURATION));
		}
	}
	#endregion
	
	#region SHOWING POPUPS
	/// <summary>
	/// Overwrites any dequeuedCallback already in the data, so the queue always regains control
	/// when the popup finishes.
	/// </summary>
	private static void ShowPopup(PopupData popupData)
	{
		Popup popup = GetAppropriatePopup(popupData);
		popupData.dequeuedCallback = OnPopupDequeued;
		popup.SetPopupData(popupData);
		popup.Show();
	}
	
	/// <summary>
	/// For an unlisted type it logs and returns null.
	/// </summary>
	private static Popup GetAppropriatePopup(PopupData popupData)
	{
		GameObject go = null;
		Popup popup = null;
		switch (popupData.popupType)
		{
            case PopupType.Generic:
                if (genericPopup == null)
				{
					go = (GameObject)GameObject.Instantiate(Resources.Load("Common/Prefabs/ui_popup_generic"));
					genericPopup = go.GetComponent<GenericPopup>();
				}
				popup = genericPopup;
                break;
            case PopupType.IAP:
                if (iapPopup == null)
				{
					go = (GameObject)GameObject.Instantiate(Resources.Load("Common/Prefabs/ui_popup_iap"));
					iapPopup = go.GetComponent<IAPPopup>();
				}
				popup = iapPopup;
                break;
            case PopupType.Reward:
                if (rewardPopup == null)
				{
					go = (GameObject)GameObject.Instantiate(Resources.Load("Common/Prefabs/ui_popup_reward"));
					rewardPopup = go.GetComponent<RewardPopup>();
				}
				popup = rewardPopup;
                break;
            case PopupType.Coin:
                if (coinPopup == null)
				{
					go = (GameObject)GameObject.Instantiate(Resources.Load("Common/Prefabs/ui_popup_coin"));
					coinPopup = go.GetComponent<CoinPopup>();
				}
				popup = coinPopup;
                break;
            case PopupType.Tutorial:
				if (tutorialPopup == null)
				{
					go = (GameObject)Object.Instantiate(Resources.Load("Common/Prefabs/ui_popup_tutorial"));
					tutorialPopup = go.GetComponent<TutorialPopup>();
				}
				popup = tutorialPopup;
                break;
            default:
                Debug.Log("Unsupported popup type: " + popupData.popupType);
                break;
		}
		
		// go is set only when a view was just instantiated, so the z of -20 is applied once, at
		// creation; reused views keep their position.
		if (go != null)
		{
			Vector3 position = go.transform.position;
			position.z = -20f;
			go.transform.position = position;
		}
		return popup;
	}
	#endregion
	
	#region SHOW POPUP CALLS...
	/// <summary>
	/// pRewardValue is stored in additionalData. The right-button arguments come before the left
	/// ones here, the reverse of Popup_Show_IAP.
	/// </summary>
	public static void PopUp_Show_Reward(RewardType pRewardType, 
										 string pRewardValue,
										 string pTitle, 
										 GameObject pIcon,
										 Vector3 pIconScale, 
										 string pMessage, 
										 string pRightButtonText, 
										 string pLeftButtonText, 
										 System.Action<Popup> pOpenedCallback, 
										 System.Action<Popup> pClosedCallback, 
										 System.Action<Popup> pRightButtonCallback, 
										 System.Action<Popup> pLeftButtonCallback )
	{
		PopupData popupData = new PopupData();
		popupData.popupType = PopupType.Reward;
		popupData.rewardType = pRewardType;
		popupData.additionalData = pRewardValue;
		popupData.title = pTitle;
		popupData.graphic = pIcon;
		popupData.graphicScale = pIconScale;
		popupData.message = pMessage;
		popupData.leftButtonText = pLeftButtonText;
		popupData.rightButtonText = pRightButtonText;
		popupData.openedCallback = pOpenedCallback;
		popupData.closedCallback = pClosedCallback;
		popupData.leftButtonCallback = pLeftButtonCallback;
		popupData.rightButtonCallback = pRightButtonCallback;
        QueuePopup(popupData);
	}
	
	/// <summary>
	/// Okay maps to the right button and Cancel to the left, in both the text and the callback.
	/// </summary>
	public static void PopUp_Show_Generic(string pTitle, 
										  GameObject pIconPrefab,
										  Vector3 pIconScale, 
										  Vector3 pIconOffset, 
										  string pMessage, 
										  string pOkayButtonText, 
										  string pCancelButtonText, 
										  AudioClip pSound, 
										  System.Action<Popup> pOnReveal, 
										  System.Action<Popup> pOnHide, 
										  System.Action<Popup> pOkayCallback, 
										  System.Action<Popup> pCancelCallback)
	{
		PopupData popupData = new PopupData();
		popupData.popupType = PopupType.Generic;
		popupData.title = pTitle;
		popupData.graphic = pIconPrefab;
		popupData.graphicScale = pIconScale;
		popupData.graphicOffset = pIconOffset;
		popupData.message = pMessage;
		popupData.leftButtonText = pCancelButtonText;
		popupData.rightButtonText = pOkayButtonText;
		popupData.audioClip = pSound;
		popupData.openedCallback = pOnReveal;
		popupData.closedCallback = pOnHide;
		popupData.leftButtonCallback = pCancelCallback;
		popupData.rightButtonCallback = pOkayCallback;
		QueuePopup(popupData);
	}
	
	public static void Popup_Show_IAP(string pTitle,
										 string pMessage,
										 string pLeftButtonText,
										 string pRightButtonText,
										 System.Action<Popup> pOpenedCallback,
										 System.Action<Popup> pClosedCallback,
										 System.Action<Popup> pLeftButtonCallback,
										 System.Action<Popup> pRightButtonCallback)
	{
		PopupData popupData = new PopupData();
		popupData.popupType = PopupType.IAP;
		popupData.title = pTitle;
		popupData.message = pMessage;
		popupData.leftButtonText = pLeftButtonText;
		popupData.rightButtonText = pRightButtonText;
		popupData.openedCallback = pOpenedCallback;
		popupData.closedCallback = pClosedCallback;
		popupData.leftButtonCallback = pLeftButtonCallback;
		popupData.rightButtonCallback = pRightButtonCallback;
        QueuePopup(popupData);
	}
	
	/// <summary>
	/// The single button occupies the left-button slots; the right-button fields stay unset.
	/// </summary>
	public static void Popup_Show_Coin(string pTitle,
                                       string pMessage,
                                       string pButtonText,
                                       GameObject pIcon,
                                       Vector3 pIconScale,
                                       Vector3 pIconOffset,
                                       System.Action<Popup> pOpenedCallback,
                                       System.Action<Popup> pClosedCallback,
                                       System.Action<Popup> pButtonCallback )
	{
		PopupData popupData = new PopupData();
		popupData.popupType = PopupType.Coin;
		popupData.title = pTitle;
		popupData.message = pMessage;
		popupData.leftButtonText = pButtonText;
		popupData.graphic = pIcon;
		popupData.graphicScale = pIconScale;
		popupData.graphicOffset = pIconOffset;
		popupData.openedCallback = pOpenedCallback;
		popupData.closedCallback = pClosedCallback;
		popupData.leftButtonCallback = pButtonCallback;
		QueuePopup(popupData);
	}
	
	/// <summary>
	/// Like the coin popup, but with no message; the one button uses the left slots.
	/// </summary>
	public static void Popup_Show_Tutorial(string pTitle,
                                           string pButtonText,
                                           GameObject pIcon,
                                           Vector3 pIconScale,
                                           Vector3 pIconOffset,
                                           System.Action<Popup> pOpenedCallback,
                                           System.Action<Popup> pClosedCallback,
                                           System.Action<Popup> pButtonCallback )
	{
		PopupData popupData = new PopupData();
		popupData.popupType = PopupType.Tutorial;
		popupData.title = pTitle;
		popupData.leftButtonText = pButtonText;
		popupData.graphic = pIcon;
		popupData.graphicScale = pIconScale;
		popupData.graphicOffset = pIconOffset;
		popupData.openedCallback = pOpenedCallback;
		popupData.closedCallback = pClosedCallback;
		popupData.leftButtonCallback = pButtonCallback;
		QueuePopup(popupData);
	}
	
	/// <summary>
	/// A null argument is ignored and leaves any pending callback in place. With an empty queue the
	/// callback runs immediately; otherwise it replaces any earlier pending one and waits for the
	/// queue to drain.
	/// </summary>
	public static void SetQueueEmptyCallback(System.Action queueEmptyCallback)
	{
		if (queueEmptyCallback != null)
		{
			EventQueueIsEmpty = queueEmptyCallback;
			
			if (queuedPopupData.Count == 0)
			{
				EventQueueIsEmpty = null;
				queueEmptyCallback();
			}
		}
	}
	
	public static void ClearPopupQueue()
	{
		// Only the pending data is removed: a popup already on screen stays up, and the overlay
		// and empty callback are handled when it reports it is finished.
		queuedPopupData.Clear();
	}
	#endregion
	
	#region LOADING POPUP
	/// <summary>
	/// Turns game input off, then brings in a single loading panel that is created once, kept
	/// across scene loads and reused. pCallback is registered as a temporary transition delegate so
	/// it runs on BringIn's transition rather than immediately.
	/// </summary>
	public static void Popup_Show_Loading(System.Action pCallback)
	{
		Managers.Game.inputActive = false;
		
		// Centered in the main camera's viewport, at a z of -24.5, which differs from the -20 used
		// for queued popups.
		Vector3 spawnLocation = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
		spawnLocation.z = -24.5f;

		if (loadingPopup == null)
		{
			GameObject loadingPopupObject = (GameObject)GameObject.Instantiate(Settings.Gui.loadingPanelPrefab, spawnLocation, Quaternion.identity);
			GameObject.DontDestroyOnLoad(loadingPopupObject);
			loadingPopup = loadingPopupObject.GetComponent<UIPanel>();
		}
		loadingPopup.gameObject.SetActiveRecursively(true);
		loadingPopup.AddTempTransitionDelegate((UIPanelBase panel,EZTransition transition) =>
        {
            if (pCallback != null)
            {
                pCallback();
            }
        });
		loadingPopup.BringIn();
	}
	
	/// <summary>
	/// Does nothing if the panel was never created; otherwise the panel is deactivated from the
	/// Dismiss transition delegate, not immediately.
	/// </summary>
	public static void Popup_Hide_Loading()
	{
		if (loadingPopup != null)
		{
			loadingPopup.AddTempTransitionDelegate((UIPanelBase panel, EZTransition transition) =>
			{
				loadingPopup.gameObject.SetActiveRecursively(false);
			});
			loadingPopup.Dismiss();
		}
	}
	#endregion
	
	/// <summary>
	/// The count includes the popup currently on screen.
	/// </summary>
	public static int GetPopupQueueLength()
	{
		return queuedPopupData.Count;
	}
	
	#region Events...
	public static void Event_App_Suspend()
	{
		PopupManager.popupIAPPackSelectShown = false;
	}
	#endregion
}
