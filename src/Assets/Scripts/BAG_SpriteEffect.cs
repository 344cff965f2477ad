/*
 * After startDelay, adds a translate to targetPos to the panel's "Bring In Forward" transition,
 * brings the panel in, and destroys the object when the transition finishes.
 */
using UnityEngine;
using System.Collections;

public class BAG_SpriteEffect : MonoBehaviour {
	public Vector3 targetPos;
	public float startDelay = 0f;
	
	// Use this for initialization
	IEnumerator  Start () {
		yield return new WaitForSeconds(startDelay);
		
		EZTransition trans = GetComponent<UIPanel>().GetTransition("Bring In Forward");
		AnimParams p = trans.AddElement(EZAnimation.ANIM_TYPE.Translate);
		p.delay = 0.6f;
		p.duration = 0.5f;
		p.vec = targetPos;
		
		GetComponent<UIPanel>().AddTempTransitionDelegate(EffectFinishedDelegate);
		GetComponent<UIPanel>().BringIn();
	}
	
	public void EffectFinishedDelegate(UIPanelBase panel, EZTransition transition)
	{		
		Destroy(gameObject);
	}
}
