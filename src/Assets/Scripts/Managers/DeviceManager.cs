/*
 * Static helper polled each frame through Update: it forwards the Android back and menu keys to
 * the active callbacks and follows the physical orientation, turning the screen to portrait or
 * upside-down portrait and notifying AdvertManager. One set of callbacks is active at a time; Save
 * pushes it onto three parallel stacks and Restore pops it back, so nested screens can install
 * their own set and hand control back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeviceManager {

    public delegate void AndroidButtonEvent();

    /// <summary>
    /// Last portrait orientation applied; Init sets Unknown, so the first portrait reading counts
    /// as a change.
    /// </summary>
    public static DeviceOrientation orientation = DeviceOrientation.Unknown;
    /// <summary>
    /// While true, Input_Update skips every key check.
    /// </summary>
    public static bool androidButtonsLocked = false;

    /// <summary>
    /// The three stacks are pushed and popped together so they stay in step; Restore on empty
    /// stacks throws InvalidOperationException from Stack.Pop.
    /// </summary>
    private static Stack<AndroidButtonEvent> savedBackCallbacks = new Stack<AndroidButtonEvent>();
    private static Stack<AndroidButtonEvent> savedSearchCallbacks = new Stack<AndroidButtonEvent>();
    private static Stack<AndroidButtonEvent> savedMenuCallbacks = new Stack<AndroidButtonEvent>();

    private static AndroidButtonEvent __back;
    private static AndroidButtonEvent __search;
    private static AndroidButtonEvent __menu;

    public static DeviceOrientation ScreenDirection
    {
        get
        {
            // Any orientation other than upside-down portrait, landscape included, is reported as
            // Portrait.
            switch (Screen.orientation)
            {
                case ScreenOrientation.Portrait:
                    return DeviceOrientation.Portrait;
                case ScreenOrientation.PortraitUpsideDown:
                    return DeviceOrientation.PortraitUpsideDown;
            }
            return DeviceOrientation.Portrait;
        }
    }

    public static void Init()
    {
        orientation = DeviceOrientation.Unknown;
    }

    public static void Dispose()
    {
    }

    public static void Update()
    {
        Input_Update();

        if (orientation != Input.deviceOrientation)
        {
            // Landscape, face-up and similar readings are ignored without updating the stored
            // orientation, so the screen keeps its last portrait setting.
            if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
            {
                if (Input.deviceOrientation == DeviceOrientation.Portrait)
                {
                    Screen.orientation = ScreenOrientation.Portrait;
                }
                else if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
                {
                    Screen.orientation = ScreenOrientation.PortraitUpsideDown;
                }

                orientation = Input.deviceOrientation;
                Event_Orientation_Change();

            }
        }
    }

    public static void Android_Buttons_Flush()
    {
        // Drops the active callbacks and every saved set.
        __back = null;
        __search = null;
        __menu = null;

        savedBackCallbacks.Clear();
        savedMenuCallbacks.Clear();
        savedSearchCallbacks.Clear();
    }

    public static void Android_Buttons_Set(AndroidButtonEvent pBackCallback, AndroidButtonEvent pSearchCallback, AndroidButtonEvent pMenuCallback)
    {
        // Replaces the active set without saving it; call Android_Buttons_Save first to keep the
        // old set.
        __back = pBackCallback;
        __search = pSearchCallback;
        __menu = pMenuCallback;
    }

    public static void Android_Buttons_Save()
    {
        savedBackCallbacks.Push(__back);
        savedSearchCallbacks.Push(__search);
        savedMenuCallbacks.Push(__menu);
    }

    public static void Android_Buttons_Restore()
    {
        __back = savedBackCallbacks.Pop();
        __search = savedSearchCallbacks.Pop();
        __menu = savedMenuCallbacks.Pop();
    }

    private static void Input_Update()
    {
        if (androidButtonsLocked)
            return;

        // Unity reports the Android back key as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
            Event_Button_Android_Back();

        if (Input.GetKeyDown(KeyCode.Menu))
            Event_Button_Android_Menu();
    }

    private static void Input_Scan()
    {
        // Logs the name of each KeyCode from 0 to 511 pressed this frame.
        for (int i = 0; i < 512; i++)
        {
            if (Input.GetKeyDown((KeyCode)i))
            {
                Util.Log(">>> " + ((KeyCode)i).ToString());
            }
        }
    }

	private static void Event_Button_Android_Back()
		{
			if (__back != null)
				__back();
		}

	private static void Event_Button_Android_Search()
		{
			if (__search != null)
				__search();
		}

	private static void Event_Button_Android_Menu()
		{
			if (__menu != null)
				__menu();
		}

	private static void Event_Orientation_Change()
		{
			AdvertManager.Event_Orientation_Change();
		}
}
