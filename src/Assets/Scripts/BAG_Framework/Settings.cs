/*
 * Gives static access to settings components on two prefabs loaded from Resources. Each getter
 * returns its cached static field and first calls Managers.CreateManagers when that field is null.
 * Only Setup fills the fields, so a getter returns null unless that call leads to Setup running.
 * Setup reads the audio, gameplay and GUI settings from one prefab and the debug settings from
 * another.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
    static BAG_AudioSettings audioSettings = null;
    static BAG_GameplaySettings gameplaySettings = null;
    static BAG_GUISettings guiSettings = null;
    static BAG_DebugSettings debugSettings = null;

    public static BAG_AudioSettings Audio
    {
        get 
        {
            if(audioSettings == null)
                Managers.CreateManagers();

            return audioSettings;
        }
    }
    public static BAG_GameplaySettings Gameplay
    {
        get
        {
            if(gameplaySettings == null)
                Managers.CreateManagers();

            return gameplaySettings;
        }
    }
    public static BAG_GUISettings Gui
    {
        get
        {
            if(guiSettings == null)
                Managers.CreateManagers();

            return guiSettings;
        }
    }    
    
    public static BAG_DebugSettings Debug
    {
        get
        {
            if(debugSettings == null)
                Managers.CreateManagers();

            return debugSettings;
        }
    }
    
    public void Setup()
    {
        // Components are read from the loaded prefab asset itself, with no instantiated copy. A
        // missing resource gives null, and GetComponent then throws.
        GameObject settingsGo = Resources.Load("settings_global", typeof(GameObject)) as GameObject;
        audioSettings = settingsGo.GetComponent<BAG_AudioSettings>();
        gameplaySettings = settingsGo.GetComponent<BAG_GameplaySettings>();
        guiSettings = settingsGo.GetComponent<BAG_GUISettings>();

        GameObject debugSettingsGo = Resources.Load("settings_debug", typeof(GameObject)) as GameObject;
        debugSettings = debugSettingsGo.GetComponent<BAG_DebugSettings>();
        
        DontDestroyOnLoad(gameObject);
    }
}
