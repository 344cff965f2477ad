/*
 * Lists the grocery kinds: NONE as zero, then ten item types.
 */
using UnityEngine;

public enum GroceryType
{
    NONE = 0,
    MILK,
    CEREAL,
    BANANA_L,
    BANANA_R,
    OJ,
    CHIPS,
    WATERMELON,
    BAGUETTE,
    EGGS,
    SODA
}
