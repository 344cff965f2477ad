/*
 * Holds prefab, material, physics-material and timing values as fields of one component that are
 * set in the Unity inspector. Settings.Setup reads this component from the loaded settings_global
 * prefab, and Settings.Gameplay hands it out.
 */
using UnityEngine;

// Can edit these any time in the BAG_GlobalSettings
public class BAG_GameplaySettings : MonoBehaviour
{
    public GameObject ezguiManagerPrefab;
    public GameObject guiManagerPrefab;
    public GameObject dragManagerPrefab;
    public GameObject groupingManagerPrefab;
    public GameObject cameraPrefab;
    
    public GameObject baseEnvironmentPrefab;
    public GameObject conveyorPrefab;
    public GameObject bagPrefab;
    public GameObject fragilityTimerPrefab;
    public GameObject scoreParticleSystem;
    public GameObject textEffectPrefab;
    public Material glowEffectMaterial;
    public PhysicMaterial groceryColliderMaterial;

    public GameObject achievementManager;

    /// <summary>
    /// These initializers are only defaults, and values serialized on the prefab take precedence.
    /// </summary>
    public float pauseBeforeFailScreen = 0.5f;
    public float grocerySettleTime = 0.5f;
    public float delayBeforeStoppingTimer = 0.5f;
    public float stressTimerValue = 4f;
    public float stressTimerValueBagging = 2f;
}
