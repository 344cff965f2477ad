using System;
using UnityEngine;

[Serializable]
// represents just the position of the mouth and eyes on a grocery
public class FaceState
{
    public string name;
    public Vector2 eyeOffset = Vector2.zero;
    public Vector2 mouthOffset = Vector2.zero;
}
