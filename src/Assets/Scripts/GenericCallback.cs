/*
 * Declares a parameterless void delegate type for general callbacks.
 */
using UnityEngine;

public delegate void GenericCallback();
