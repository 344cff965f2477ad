using UnityEngine;

// Can edit these any time in the BAG_GlobalSettings
public class BAG_AudioSettings : MonoBehaviour
{	
	public bool musicEnabled = true;
	public bool sfxEnabled = true;

    [HideInInspector]
    public float sfxVolume = 1f;
    [HideInInspector]
    public float musicVolume = 1f;
}
