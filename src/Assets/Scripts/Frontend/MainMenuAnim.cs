/*
 * Plays a looping menu gag: a milk carton bounces up and smiles, then a soda rises and fizzes
 * until it bursts while the milk turns nervous and sinks out of view. PlayAnim and StopAnim switch
 * between two coroutines started by name, and isPlaying keeps either one from being restarted. The
 * soda is destroyed every cycle and respawned by CreateGroceries.
 */
using UnityEngine;
using System.Collections;
 
public class MainMenuAnim : MonoBehaviour
{
	public GameObject sodaPrefab;
	public GameObject milkPrefab;
	
	/// <summary>
	/// Positions are local to this object. Both groceries spawn here, offset sideways and 18 down;
	/// with an unrotated, unscaled parent, the soda's hidden y is -18 and its visible y is -9.8.
	/// </summary>
	private Vector3 SPAWN_POSITION				= new Vector3(0.0f,0.0f,5.0f);
	private const float SPAWN_XOFFSET_MILK		= 2.5f;
	private const float SPAWN_XOFFSET_SODA		= 2.8f;
	private const float SPAWN_YOFFSET			= 18.0f;
	private const float ENTRANCE_OFFSET_MILK	= 7.7f;
	private const float ENTRANCE_OFFSET_SODA	= 8.2f;
    private const float SCALE_MULTIPLIER        = 1.3f;
    private const float FIZZINESS_RATE          = 15.0f;

	private bool isPlaying;
    private SodaBottle soda;
    private BAG_Grocery milk;
	
	private Vector3 milkHiddenPos;
	private Vector3 milkVisiblePos;
	private Vector3 sodaHiddenPos;
	private Vector3 sodaVisiblePos;
	
	private AnimatePosition milkMove;
	private AnimatePosition sodaMove;
	// Use this for initialization
	void Awake () 
	{
        CreateGroceries();
    }
	
	public void PlayAnim()
	{
		if(isPlaying == false)
		{
			// StopCoroutine by name only stops coroutines that were started by name, which is why
			// both coroutines are started with strings.
			StopCoroutine("DoStopAnim");
			ClearAnims();
			StartCoroutine("DoPlayAnim");
		}
	}
	
	public void StopAnim()
	{
		if(isPlaying)
		{
			StopCoroutine("DoPlayAnim");
			StartCoroutine("DoStopAnim");
		}
	}
	
	/// <summary>
	/// Resets the milk's face and removes any leftover soda so that the next cycle spawns a fresh
	/// one.
	/// </summary>
	private void ClearAnims()
	{
		if(milk != null)
		{
			milk.groceryAnim.StopAllFaceAnim();
		}
		if(soda != null)
		{
			Destroy(soda.gameObject);
			soda = null;
		}
	}
	
	private void CreateGroceries()
	{
		// The null checks let this run every cycle. A soda destroyed at the end of a loop compares
		// equal to null in Unity, so only the soda is respawned.
		if(soda == null)
		{
			// spawn soda
			GameObject sodaGo = Instantiate(sodaPrefab) as GameObject;
			Util.SetLayerRecursively(sodaGo, "Default");
			soda = sodaGo.GetComponent<SodaBottle>();
			
			// position soda
			soda.transform.localScale = Vector3.one * SCALE_MULTIPLIER;
			soda.transform.parent = transform;
			soda.transform.localPosition = SPAWN_POSITION;
			soda.transform.Translate(Vector3.left * SPAWN_XOFFSET_SODA);
			soda.transform.Translate(Vector3.down * SPAWN_YOFFSET);
			sodaHiddenPos = soda.transform.localPosition;
			
			sodaVisiblePos = sodaHiddenPos;
			sodaVisiblePos.y += ENTRANCE_OFFSET_SODA;
		}
		
		if(milk == null)
		{
			// spawn milk
			GameObject milkGo = Instantiate(milkPrefab) as GameObject;
			Util.SetLayerRecursively(milkGo, "Default");
			milk = milkGo.GetComponent<BAG_Grocery>();
			// position milk
			milk.transform.localScale = Vector3.one * SCALE_MULTIPLIER;
			milk.transform.parent = transform;
			milk.transform.localPosition = SPAWN_POSITION;
			milk.transform.Translate(Vector3.right * SPAWN_XOFFSET_MILK);
			milk.transform.Translate(Vector3.down * SPAWN_YOFFSET);
			milkHiddenPos = milk.transform.localPosition;
			
			milkVisiblePos = milkHiddenPos;
			milkVisiblePos.y += ENTRANCE_OFFSET_MILK;
		}
	}
	
	IEnumerator DoPlayAnim()
	{
		isPlaying = true;
		
		// Only the first cycle waits a random 1 to 6 seconds before starting; later cycles wait 3
		// to 6 seconds at their end.
		bool firstTime = true;
		while(isPlaying)
		{
			if(firstTime == true)
			{
				yield return new WaitForSeconds(Random.Range(1.0f, 6.0f));
				firstTime = false;
			}
			
			CreateGroceries();
			
			// make milk go up
			milk.groceryAnim.StopAllFaceAnim();
			milkMove = AnimatePosition.Do(milk.gameObject, EZAnimation.ANIM_MODE.To, milkVisiblePos, EZAnimation.bounceIn, SPAWN_XOFFSET_MILK, 0.0f, null, null);
			yield return new WaitForSeconds(3.0f);
			
			milk.groceryAnim.PlayGenericFaceAnim("Smile");
			yield return new WaitForSeconds(0.5f);
			
			// make soda go up
			soda.eyes.isPuppet = true;
			soda.eyes.puppetFollow = milk;
			soda.UpdateFizzinessState();
			soda.UpdateFizzinessAnimations();
			soda.UpdateFizzyAudio();
			sodaMove = AnimatePosition.Do(soda.gameObject, EZAnimation.ANIM_MODE.To, sodaVisiblePos, EZAnimation.circOut, 4.5f, 0.0f, null, null);
			yield return new WaitForSeconds(4.5f);
			
			// make soda explode
			milk.groceryAnim.StopAllFaceAnim();
			bool becameNervous = false;
			bool ranAway = false;
            float fizzinessRate = FIZZINESS_RATE;
			// At 15 per second, fizziness climbs from 60 to 92 in about 2.1 s. Past 92 the rate
			// drops to 5 per second, so the last 8 points take 1.6 s while the milk retreats over
			// 1.5 s.
			while(soda.GetFizziness() < 100)
			{
				soda.SetFizziness(soda.GetFizziness() + (fizzinessRate * Time.deltaTime));
				soda.UpdateFizzinessState();
				soda.UpdateFizzinessAnimations();
				soda.UpdateFizzyAudio();
				
				// Each threshold reaction fires once per cycle, guarded by its flag.
				if(soda.GetFizziness() > 60 && becameNervous == false)
				{
					milk.groceryAnim.PlayFaceAnim(ReactionType.Nervous, GroceryType.NONE, true);
					becameNervous = true;
				}
				
				if(soda.GetFizziness() > 92 && ranAway == false)
				{
					// turn off puppet
					soda.eyes.puppetFollow = null;
					fizzinessRate /= 3.0f;
					// make milk run away
					milkMove = AnimatePosition.Do(milk.gameObject, EZAnimation.ANIM_MODE.To, milkHiddenPos, EZAnimation.circOut, 1.5f, 0.0f, null, null);
					ranAway = true;
				}
						
				yield return null;
			}
			soda.Break();
			Destroy(soda.gameObject);
			
			yield return new WaitForSeconds(Random.Range(3.0f, 6.0f));
		}
	}
	
	/// <summary>
	/// Clears isPlaying, ends any running move and waits a frame, then sends each grocery back to
	/// its hidden position over 1 s.
	/// </summary>
	IEnumerator DoStopAnim()
	{
		isPlaying = false;
		if(milk != null)
		{
			if(milkMove != null)
			{
				milkMove.End();
				yield return null;
			}
			milkMove = AnimatePosition.Do(milk.gameObject, EZAnimation.ANIM_MODE.To, milkHiddenPos, EZAnimation.circOut, 1.0f, 0.0f, null, null);
		}
		if(soda != null)
		{
			if(sodaMove != null)
			{
				sodaMove.End();
				yield return null;
			}
			sodaMove = AnimatePosition.Do(soda.gameObject, EZAnimation.ANIM_MODE.To, sodaHiddenPos, EZAnimation.circOut, 1.0f, 0.0f, null, null);
		}
	}
}
