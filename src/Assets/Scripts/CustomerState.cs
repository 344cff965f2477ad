/*
 * Lists customer moods from HAPPY to FURIOUS, with NONE as zero.
 */
using UnityEngine;

public enum CustomerState
{
    NONE = 0,
    HAPPY,
    NEUTRAL,
    IRRITATED,
    ANGRY,
    FURIOUS
}
