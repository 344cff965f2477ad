/*
 * Shows a shift's two medals on a panel. Setup reads the current shift's goals, builds the silver
 * and gold icons, lines up the goal texts and sets the starting locked, unlocked and earned look
 * without animation. ShowMedals then animates only the medals earned between two ShiftData
 * snapshots. Gold has a lock stage that silver lacks, and goldMedalUnlocked records whether that
 * lock has been lifted. Setup must run before ShowMedals or the Show helpers, since they use the
 * icons it creates.
 */
using UnityEngine;
using System.Collections;

public class BAG_MedalsUI : MonoBehaviour
{
	public PackedSprite silverMedal;
	public Transform silverMedalIconPosition;
	public PackedSprite silverMedalOutline;
	public UIPanel silverMedalGlowPanel;
	public PackedSprite goldMedal;
	public Transform goldMedalIconPosition;
	public PackedSprite goldMedalOutline;
	public UIPanel goldMedalGlowPanel;

	public UIPanel goldenLockPanel;
	public SpriteText goldUnlockLabel;

	/// <summary>
	/// Holds the object returned by the gold goal's first visual element; it stays null when that
	/// goal has none, so every use checks it first.
	/// </summary>
	private GameObject goldMedalDesc;
	private PackedSprite silverMedalIcon;
	private PackedSprite goldMedalIcon;
	private bool goldMedalUnlocked;
	
	public void Setup(ShiftData startShiftData)
	{
		// Goals come from the current shift, and startShiftData only supplies the earned flags.
		// Any goal count other than two leaves the panel untouched, and index 0 is treated as
		// silver and index 1 as gold.
		BAG_Goal[] goals = Managers.Game.currentShift.goals;
		
		if(goals.Length == 2)
		{
			if(goals[0].visualElements.Length > 0)
			{
				goals[0].visualElements[0].DisplayElement(silverMedalOutline.gameObject, transform.localScale);
			}
			
			if(goals[1].visualElements.Length > 0)
			{
				goldMedalDesc = goals[1].visualElements[0].DisplayElement(goldMedalOutline.gameObject, transform.localScale);
			}
		
			// The local named silverMedal is the spawned icon under its anchor; the silverMedal
			// field that ShowSilverMedal scales is a separate object.
			GameObject silverMedal = Instantiate(goals[0].GetMedalIcon(), silverMedalIconPosition.position, Quaternion.identity) as GameObject;
			silverMedal.transform.parent = silverMedalIconPosition;
			Util.SetLayerRecursively(silverMedal, "Overlay");
			silverMedalIcon = silverMedal.GetComponent<PackedSprite>();
			silverMedalIcon.SetSize(1.44f, 1.47f);
			
			GameObject goldMedal = Instantiate(goals[1].GetMedalIcon(), goldMedalIconPosition.position, Quaternion.identity) as GameObject;
			goldMedal.transform.parent = goldMedalIconPosition;
			Util.SetLayerRecursively(goldMedal, "Overlay");
			goldMedalIcon = goldMedal.GetComponent<PackedSprite>();
			goldMedalIcon.SetSize(1.44f, 1.47f);
			goldMedalIcon.SetState(1);
			
			if(goals[0].visualElements.Length > 0 &&
				goals[1].visualElements.Length > 0)
			{
				// Lines up the two goal texts and the unlock label on the rightmost x of the
				// three. For example, label x 1.0, silver text 2.0 and gold text 1.5 give a shared
				// x of 2.0, and only x changes.
				Vector3 center = goldUnlockLabel.transform.position;
				
				if(goals[0].visualElements[0].textElement.transform.position.x > center.x)
				{
					center = goals[0].visualElements[0].textElement.transform.position;
				}
				
				if(goals[1].visualElements[0].textElement.transform.position.x > center.x)
				{
					center = goals[1].visualElements[0].textElement.transform.position;
				}
				
				Vector3 pos = goals[0].visualElements[0].textElement.transform.position;
				pos.x = center.x;
				goals[0].visualElements[0].textElement.transform.position = pos;
				
				pos = goals[1].visualElements[0].textElement.transform.position;
				pos.x = center.x;
				goals[1].visualElements[0].textElement.transform.position = pos;

				pos = goldUnlockLabel.transform.position;
				pos.x = center.x;
				goldUnlockLabel.transform.position = pos;				
			}
			
			// The two branches are exact opposites, so one always runs: either medal earned lifts
			// the lock, and neither earned applies it.
			ShowSilverMedal(startShiftData.earnedSilverMedal, false);
			
			if (startShiftData.earnedSilverMedal || startShiftData.earnedGoldMedal) {
				UnlockGoldMedal (false);
			}
			else if (!startShiftData.earnedSilverMedal && !startShiftData.earnedGoldMedal) {
				LockGoldMedal ();
			}
			
			ShowGoldMedal(startShiftData.earnedGoldMedal, false);


			// On these desktop targets a shift without silver still has its gold lock lifted by
			// the animated path, which scales back up the outline that LockGoldMedal just zeroed.
			if(BuildSettings.BuildTarget == HVBuildTarget.LocalizationOSX ||
				BuildSettings.BuildTarget == HVBuildTarget.LocalizationPC ||
				BuildSettings.BuildTarget == HVBuildTarget.PC)
			{
				if(!startShiftData.earnedSilverMedal)
					UnlockGoldMedal (true);
			}
		}
	}
	
	/// <summary>
	/// Coroutine that waits one second after each step. With both medals new it shows silver, lifts
	/// the lock and shows gold, three seconds in all, and the gold branch skips its unlock because
	/// goldMedalUnlocked is already set.
	/// </summary>
	public IEnumerator ShowMedals(ShiftData startShiftData, ShiftData endShiftData)
	{
		if(!startShiftData.earnedSilverMedal && endShiftData.earnedSilverMedal)
		{
			ShowSilverMedal(true, true);
			yield return new WaitForSeconds(1.0f);
			if(!startShiftData.earnedGoldMedal)
			{
				UnlockGoldMedal(true);
				yield return new WaitForSeconds(1.0f);
			}
		}

		if(! startShiftData.earnedGoldMedal && endShiftData.earnedGoldMedal)
		{
			if(! goldMedalUnlocked)
			{
				UnlockGoldMedal(true);
				yield return new WaitForSeconds(1.0f);
			}
			ShowGoldMedal(true, true);
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	private void ShowSilverMedal(bool show, bool animatedTransition)
	{
		// Hide takes the inverse flag, so the icon is visible exactly when show is true.
		silverMedalIcon.Hide(! show);
		
		if(show)
		{
			if(animatedTransition)
			{
				silverMedalGlowPanel.gameObject.SetActiveRecursively(true);
				silverMedalGlowPanel.BringIn();
				AnimateScale.Do(silverMedal.gameObject, 
						EZAnimation.ANIM_MODE.FromTo,
						Vector3.zero,
						Vector3.one,
						EZAnimation.spring,
						0.2f,
						0.5f,
						null,
						null);
				Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_ui_results_medal1"));
			}
			else
			{
				silverMedal.transform.localScale = Vector3.one;
				silverMedalGlowPanel.gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			silverMedal.transform.localScale = Vector3.zero;
			silverMedalGlowPanel.gameObject.SetActiveRecursively(false);
		}
	}
	
	private void ShowGoldMedal(bool show, bool animatedTransition)
	{
		goldMedalIcon.Hide(! show);
		
		if(show)
		{
			if(animatedTransition)
			{
				goldMedalGlowPanel.gameObject.SetActiveRecursively(true);
				goldMedalGlowPanel.BringIn();
				AnimateScale.Do(goldMedal.gameObject, 
						EZAnimation.ANIM_MODE.FromTo,
						Vector3.zero,
						Vector3.one,
						EZAnimation.spring,
						0.2f,
						0.5f,
						null,
						null);
				Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_ui_results_medal2"));
			}
			else
			{
				goldMedal.transform.localScale = Vector3.one;
				goldMedalGlowPanel.gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			goldMedal.transform.localScale = Vector3.zero;
			goldMedalGlowPanel.gameObject.SetActiveRecursively(false);
		}
	}
	
	private void UnlockGoldMedal(bool animatedTransition)
	{
		goldMedalUnlocked = true;

		// The animated path dismisses the lock panel, grows the outline, shrinks the unlock label
		// away and grows the description. The instant path zeroes only the lock panel and label,
		// sets the description to full size, and leaves the outline at its current scale.
		if(animatedTransition)
		{
			goldenLockPanel.Dismiss();
			AnimateScale.Do(goldMedalOutline.gameObject, 
					EZAnimation.ANIM_MODE.FromTo,
					Vector3.zero,
					Vector3.one,
					EZAnimation.spring,
					0.3f,
					0.7f,
					null,
					null);
			AnimateScale.Do(goldUnlockLabel.gameObject,
					EZAnimation.ANIM_MODE.To,
					Vector3.zero,
					EZAnimation.circOut,
					0.3f,
					0.7f,
					null,
					null);
			if(goldMedalDesc != null)
			{
				AnimateScale.Do(goldMedalDesc.gameObject, 
						EZAnimation.ANIM_MODE.FromTo,
						Vector3.zero,
						Vector3.one,
						EZAnimation.circOut,
						0.3f,
						0.8f,
						null,
						null);
			}
			Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_ui_medal_unlock"));
		}
		else
		{
			goldenLockPanel.transform.localScale = Vector3.zero;
			goldUnlockLabel.transform.localScale = Vector3.zero;
			if(goldMedalDesc != null)
			{
				goldMedalDesc.transform.localScale = Vector3.one;
			}
		}
	}
	
	private void LockGoldMedal()
	{
		// Leaves the lock panel and unlock label at their own scale, so they stay visible until an
		// unlock removes them.
		goldMedalUnlocked = false;
		goldMedal.transform.localScale = Vector3.zero;
		goldMedalOutline.transform.localScale = Vector3.zero;
		goldMedalGlowPanel.transform.localScale = Vector3.zero;
		if(goldMedalDesc != null)
		{
			goldMedalDesc.transform.localScale = Vector3.zero;
		}
	}
}
