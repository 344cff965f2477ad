/*
 * Enumerates four gameplay outcomes, from autobagging to ending the shift or no effect.
 */
using UnityEngine;

public enum GameplayResult
{
    Autobag = 0,
    Autobag_And_EndShift,
    EndShift_Immediate,
    No_Effect
}
