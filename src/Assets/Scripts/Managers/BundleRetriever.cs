/*
 * Loads an asset bundle by name through WWW, reading a copy cached under the app's persistent data
 * path when one exists and otherwise fetching it from the server address in the debug settings. A
 * successful load is written into the cache, so later requests read it locally.
 * RetrieveAssetBundle must run as a coroutine, and the caller reads the public bundle field after
 * it finishes; null there means the load failed.
 */
using UnityEngine;
using System.Collections;

public class BundleRetriever
{

    public AssetBundle bundle = null;

    private static readonly string localBundleLocation = Application.persistentDataPath + "/Bundles/";
    /// <summary>
    /// Built on each access, so a change to the server URL applies to the next download.
    /// </summary>
    private static string remoteBundleLocation { get { return Settings.Debug.serverURL + "test/"; } }

    private static BundleRetriever instance = null;

    public static BundleRetriever inst
    {
        get
        {
            // The constructor stores itself as the instance, so the object created here becomes
            // the shared one.
            if (instance == null)
            {
                new BundleRetriever();
            }
            return instance;
        }
    }

    public BundleRetriever()
    {
        // A second construction only logs; the existing instance stays registered.
        if (instance != null)
        {
            Util.Log("BundleRetriever instance is not null");
            return;
        }
        instance = this;
    }

    // Destructor
    ~BundleRetriever()
    {
        instance = null;
    }

    public IEnumerator RetrieveAssetBundle(string bundleName)
    {
        WWW download = null;
        string downloadPath = string.Empty;
        // The name is put in platform form first, so the cache lookup and the server request use
        // the same file name.
        bundleName = AddPlatformToBundleName(bundleName);
        
        if (IsBundleStoredLocally(bundleName))
        {
            Util.Log("Bundle is stored locally.");
            downloadPath = "file://" + localBundleLocation + bundleName;
        }
        else
        {
            Util.Log("Bundle is stored remotely.");
            downloadPath = remoteBundleLocation + bundleName;
        }

        Util.Log("Downloading " + downloadPath);
        download = new WWW(downloadPath);
        // Suspends the coroutine until the request completes or fails.
        yield return download;
        Util.Log("Download finished.");

        if (download.assetBundle != null)
        {
            Util.Log("Asset bundle downloaded successfully.");
            bundle = download.assetBundle;

            // If Bundles directory doesn't exist, create it.
            if (!System.IO.Directory.Exists(localBundleLocation))
            {
                System.IO.Directory.CreateDirectory(localBundleLocation);
            }
            // FileMode.Create overwrites any existing file, so a bundle read from the cache is
            // written back over itself.
            System.IO.FileStream saveStream = new System.IO.FileStream(localBundleLocation + bundleName, System.IO.FileMode.Create);
            saveStream.Write(download.bytes, 0, download.bytes.Length);
            saveStream.Close();
        }
        else
        {
            bundle = null;
        }
        download.Dispose();
    }

    private bool IsBundleStoredLocally(string bundleName)
    {
        string localBundle = localBundleLocation + bundleName;
        if (System.IO.File.Exists(localBundle))
        {
            Util.Log("File exists at " + localBundle);
            return true;
        }
        else
        {
            return false;
        }
    }

    /**
     * Call this with the base file name, it will add the platform suffix and append a .unity3d extension.
     */
    public string AddPlatformToBundleName(string bundleName)
    {
        // Everything from the first dot is cut: on Android, menu.unity3d becomes
        // menu_android.unity3d.
        int startOfPluginExtension = bundleName.IndexOf(".");
        string tempBundleName = bundleName;
        if (startOfPluginExtension != -1)
        {
            tempBundleName = bundleName.Substring(0,startOfPluginExtension);
        }

        // Windows editor and player builds get the same suffix as iPhone; platforms not listed get
        // no suffix.
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXEditor || 
            Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            tempBundleName += "_apple";
        }
		
		if (Application.platform == RuntimePlatform.Android) {
			tempBundleName += "_android";
		}
        tempBundleName += ".unity3d";

        return tempBundleName;
    }
}
