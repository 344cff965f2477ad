using UnityEngine;

public enum GameplayState
{
    INTRO = 0,
    PLACEMENT,
    BAGCHECK,
    RESULTS,
}
