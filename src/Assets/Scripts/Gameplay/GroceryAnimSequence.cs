using System;
using UnityEngine;

[Serializable]
// For each row of the anim xml on each grocery.
public class GroceryAnimSequence
{
    [HideInInspector]
    public int facePriority; // priority of the sequence, higher numbers = higher priority

    [HideInInspector]
    public ReactionType reactionType; // the reaction this sequence is playing

    public GroceryType groceryType; // apple, eggs, etc.

    public string eyeName; // name of the eyes to play with this anim

    public string mouthName; // name of the mouth to play with this anim

    public AnimationClip animClip;

    public bool loop; // should this anim loop

    public float duration = -1; // length of anim, override this if > -1
}
