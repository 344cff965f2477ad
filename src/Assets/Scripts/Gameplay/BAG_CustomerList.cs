/*
 * Holds an inspector-assigned array of customer game objects.
 */
using UnityEngine;

public class BAG_CustomerList : MonoBehaviour
{
    public GameObject[]      customers;
}
