using UnityEngine;

// Can edit these any time in the BAG_GlobalSettings
public class BAG_DebugSettings : MonoBehaviour
{
    public string versionNumber;
    public int versionInteger;
    public string bundleID;
    public string serverURL;    // the game's server (save files, prices, push tokens, DLC)

    public bool showFPS = false;
    public bool showWeight = false;
    public bool showFizziness = false;
    public bool displayGridVisualization = false;
}
