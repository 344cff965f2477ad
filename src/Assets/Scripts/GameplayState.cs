using UnityEngine;

public enum GameplayState
{
    INTRO = 0,
    PLACEMENT,
    BAGCHECK,
    RESULTS,
    START,
    PAUSED,
    INACTIVE = INTRO,	// before the shift starts nothing is active yet
    NONE = INACTIVE,
}
