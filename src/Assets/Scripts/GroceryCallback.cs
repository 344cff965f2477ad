/*
 * Declares a void delegate type that receives one BAG_Grocery.
 */
using UnityEngine;

public delegate void GroceryCallback(BAG_Grocery grocery);
