/*
 * Names four relative directions, RIGHT, LEFT, ABOVE and BELOW, from zero.
 */
using UnityEngine;

public enum Direction
{
    RIGHT = 0,
    LEFT,
    ABOVE,
    BELOW
}
