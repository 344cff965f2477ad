/*
 * Forwards animation events to the PackSelectIconFizzyPop on the parent object. Hide and show look
 * it up each time, while idle uses the stored field.
 */
using UnityEngine;
 
public class FizzyPopAnim : MonoBehaviour
{
	public PackSelectIconFizzyPop parent;

    public void Event_Hide_Complete()
    {        
        parent = transform.parent.GetComponent<PackSelectIconFizzyPop>();
        parent.Event_Hide_Complete();
    }

    public void Event_Show_Complete()
    {      
        parent = transform.parent.GetComponent<PackSelectIconFizzyPop>();  
        parent.Event_Show_Complete();
    }

    public void Event_Idle_Complete()
    {
    	parent.Event_Idle_Complete();
    }
}
