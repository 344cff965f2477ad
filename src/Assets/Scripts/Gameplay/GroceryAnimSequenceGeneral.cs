using System;
using UnityEngine;

[Serializable]
// For each row of the anim xml on each grocery.
public class GroceryAnimSequenceGeneral : GroceryAnimSequence
{
    public string animName; // name of the anim in the animclip
}
