/*
 * Serializable record of the bags a customer finished, hidden in the inspector.
 */
using System.Collections.Generic;

[System.Serializable]
public class CustomerData
{
    [UnityEngine.HideInInspector]
    public List<BagData> bags;
}
