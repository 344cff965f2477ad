/*
 * Groups Resources paths into bundles that are loaded and released as a unit, and switches the
 * scene-specific ones on scene changes. Init must run first: it builds the six bundles, of which
 * only commonBundle is of type System, and the bundles array that Unload walks. Swap unloads every
 * Scene bundle and then loads the requested ones. A loaded System bundle stays through Swap and is
 * released only by Unload(true). Callers read assets by name through RetrieveAsset on a loaded
 * bundle.
 */
using UnityEngine;

/***********************************************************************
 * Resource Bundle class. Holds a list of paths that point to resources.
 * Assets are not loaded until the Load function is called, and are not
 * freed in memory until the Unload function is called. When done using
 * the assets contained in the bundle, make sure to call the Unload function
 * to un-attach the game object references and free them up to the GC
 ***********************************************************************/
public class ResourceBundle
{
    /// <summary>
    /// Paths are kept for the bundle's lifetime; assets is null whenever the bundle is unloaded,
    /// and that null is how Load, Unload and RetrieveAsset tell the state.
    /// </summary>
    private string[] paths;
    private UnityEngine.Object[] assets;
    public ResourceManager.BundleType type;

    public ResourceBundle(ResourceManager.BundleType pBundleType, string[] assetList)
    {
        type = pBundleType;
        paths = assetList;
    }

    /// <summary>
    /// Loads every path on the first call only, and later calls do nothing while assets is set. A
    /// path that Resources.Load cannot find leaves a null slot, which RetrieveAsset skips.
    /// </summary>
    public void Load()
    {
        if (assets == null)
        {
            assets = new UnityEngine.Object[paths.Length];

            for (int i = 0; i < assets.Length; i++)
            {
                assets[i] = Resources.Load(paths[i]);
            }
        }
    }

    /// <summary>
    /// Drops the references and asks Unity to unload unused assets, so a later Load reads from
    /// Resources again. Each bundle unloaded triggers its own UnloadUnusedAssets call.
    /// </summary>
    public void Unload()
    {
        if (assets != null)
        {
            for (int i = 0; i < assets.Length; i++)
            {
                assets[i] = null;
            }

            assets = null;
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Searches linearly for the first loaded asset whose name equals the argument under
    /// case-sensitive string.Compare. The name is the asset's name, not its path, so
    /// Frontend/Music/mus_frontend is found as mus_frontend. Returns null with a warning if the
    /// bundle is not loaded or nothing matches.
    /// </summary>
    public UnityEngine.Object RetrieveAsset(string name)
    {
        if (assets == null)
        {
            Debug.LogWarning("Trying to retrieve asset " + name + " from bundle, but the bundle isn't loaded!");
            return null;
        }

        Object foundAsset = null;

        for (int i = 0; i < assets.Length; i++)
        {
            if (assets[i] != null && string.Compare(name, assets[i].name) == 0)
            {
                foundAsset = assets[i];
                break;
            }
        }

        if (foundAsset == null)
        {
            Debug.LogWarning("Asset called " + name + " was not found in the loaded bundle!");
        }

        return foundAsset;
    }
}

public class ResourceManager
{
    /***********************************************************************
     * Data
     ***********************************************************************/

    //bundles
    public static ResourceBundle commonBundle;
    public static ResourceBundle frontendBundle;
    public static ResourceBundle gameplayBundle;
    public static ResourceBundle standardBundle;
    public static ResourceBundle rampageBundle;
    public static ResourceBundle puzzleBundle;

    /// <summary>
    /// Every bundle Unload iterates; it is null until Init fills it.
    /// </summary>
    public static ResourceBundle[] bundles;

    public enum BundleType
    {
        System,   //always loaded
        Scene     //load/unload with scene changes
    }

    public static void Init()
    {
        commonBundle = new ResourceBundle(
            BundleType.System,
            new string[]
            {    //Common
                "Common/SFX/sfx_ui_click_forward",
                "Common/SFX/sfx_ui_click_backward",
                "Common/SFX/sfx_packs_swipe",
                "Common/SFX/sfx_popup_appear",
                "Common/SFX/sfx_popup_reward_ribbon",
                "Common/SFX/sfx_popup_reward_unwrap",
                "Common/SFX/sfx_popup_reward_newContent"
            }
        );

        frontendBundle = new ResourceBundle(
            BundleType.Scene,
            new string[]
            {//Frontend
                "Frontend/Music/mus_frontend",
                "Frontend/Music/mus_frontend_intro",
                "Frontend/SFX/sfx_frontend_freezerOpen",
                "Frontend/SFX/sfx_frontend_doorsOpen",
                "Frontend/Textures/ui_frontend_door",
                "Frontend/Textures/ui_pack_comingSoon",
                "Frontend/Textures/ui_pack_powerSurge",
                "Frontend/Textures/ui_pack_endlessRampage",
                "Frontend/Textures/ui_pack_ultimateBagger",
                "Frontend/Textures/ui_pack_puzzle",
                "Frontend/Textures/ui_pack_rampage",
                "Frontend/Textures/ui_pack_standard",
                "Frontend/Textures/ui_pack_frankenfizzy",
                "Frontend/Textures/ui_pack_balancedBreakfast",
            }
        );

        gameplayBundle = new ResourceBundle(
            BundleType.Scene,
            new string[]
            {   // Gameplay
                "Gameplay/SFX/sfx_bag_exit",
                "Gameplay/SFX/sfx_baggingMode",
                "Gameplay/SFX/sfx_laser_kill",
                "Gameplay/SFX/sfx_grocery_pickup",
                "Gameplay/SFX/sfx_grocery_drop",
                "Gameplay/SFX/sfx_grocery_rotate",
                "Gameplay/SFX/sfx_grocery_worried",
                "Gameplay/SFX/sfx_ui_star_appear",
                "Gameplay/SFX/sfx_ui_star_arrive",
                "Gameplay/SFX/sfx_fragilityTimer_countdown",
                "Gameplay/SFX/sfx_ui_score_tally",
                "Gameplay/SFX/sfx_level_complete",
                "Gameplay/SFX/sfx_level_fail",
                "Gameplay/SFX/sfx_ui_results_star1",
                "Gameplay/SFX/sfx_ui_results_star2",
                "Gameplay/SFX/sfx_ui_results_star3",
                "Gameplay/SFX/sfx_ui_medal_unlock",
                "Gameplay/SFX/sfx_ui_results_medal1",
                "Gameplay/SFX/sfx_ui_results_medal2",
                "Gameplay/SFX/sfx_ui_score_stamp"
            }
        );

        standardBundle = new ResourceBundle(
            BundleType.Scene,
            new string[]
            {   // Normal
                "Standard/Music/mus_standard1",
                "Standard/Music/mus_standard2"
            }
        );

        rampageBundle = new ResourceBundle(
            BundleType.Scene,
            new string[]
            {   // Normal
                "Rampage/Music/mus_rampage"
            }
        );

        puzzleBundle = new ResourceBundle(
            BundleType.Scene,
            new string[]
            {   // Normal
                "Puzzle/Music/mus_puzzle"
            }
        );

        bundles = new ResourceBundle[] { commonBundle, frontendBundle, gameplayBundle, standardBundle, rampageBundle, puzzleBundle };
    }

    /// <summary>
    /// Because unloading comes first, a requested Scene bundle that was already loaded is released
    /// and read again. A System bundle in the list loads once and then stays loaded.
    /// </summary>
    public static void Swap(ResourceBundle[] aBundlesToLoad)
    {
        Unload();

        // then load the bundles that we need
        for (int i = 0; i < aBundlesToLoad.Length; ++i)
        {
            aBundlesToLoad[i].Load();
        }
    }

    public static void Unload()
    {
        ResourceManager.Unload(false);
    }

    public static void Unload(bool xAll)
    {
        // unload only bundles that we need to unload
        for (int i = 0; i < bundles.Length; i++)
        {
            // True for every Scene bundle, and for System bundles only when xAll is true.
            if (bundles[i].type != BundleType.System || (bundles[i].type == BundleType.System && xAll))
            {
                bundles[i].Unload();
            }
        }
    }
}
