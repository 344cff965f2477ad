/*
 * Brings in its assigned UI panel once, when the object starts.
 */
using UnityEngine;

public class BAG_Laser : MonoBehaviour 
{
	public UIPanel laserPanel;

	
	void Start () 
	{
        laserPanel.BringIn();		
	}

}
