/*
 * Clear-bag powerup: interrupts gameplay, scores the current bag and takes every grocery in it out
 * of matching. It then plays a sequence that shakes the camera, spawns a hole and a non-gameplay
 * grocery, blows each grocery out of the bag and swings the bag halves open before destroying the
 * bag. Gameplay then resumes, after spawning a new bag when FrenzyMode calls for one. Activation
 * needs at least one grocery in the bag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerupClearBag : Powerup
{
    public GameObject holeDecalPrefab;
    public GameObject seedyPrefab;

    public AudioClip sfx;

    protected override IEnumerator ActivateInternal ()
    {
        FrenzyMode.inst.InterruptGameplay();

        Bag bag = Managers.Game.currentShift.bag;
        FrenzyMode.inst.scoringRules.PowerupClearBag(bag.bagData);

        // Owners are copied into a new list, so the effect has its own list to walk while
        // groceries are removed from the bag.
        List<BAG_Grocery> allGroceries = new List<BAG_Grocery>();
        for (int i = 0; i < bag.bagData.groceries.Count; ++i)
        {
            allGroceries.Add(bag.bagData.groceries[i].owner);
        }

        // Clearing includeInMatching right away keeps these groceries out of matching during the
        // seconds before they leave the bag.
        for (int i = 0; i < allGroceries.Count; i++)
        {
            allGroceries[i].includeInMatching = false;
        }

        yield return StartCoroutine(PlayVFX(allGroceries));
    }
    
    protected override bool CanActivate()
    {
        Bag bag = Managers.Game.currentShift.bag;
        if (bag.bagData.groceries.Count > 0)
            return true;

        return false;
    }
    
    IEnumerator PlayVFX(List<BAG_Grocery> groceries)
    {
        if (FrenzyMode.inst != null)
        {
            if (sfx != null)
            {
                Managers.Audio.PlaySound(sfx);
            }

            // Saved so the second shake's completion can return the camera to its starting
            // position.
            Vector3 cameraPos = Managers.CameraGO.transform.position;

            // Trigger an earthquake
            Crash.Do(Managers.CameraGO, Vector3.one * 0.2f, .6f, 0.0f, null, null);
            // The lighter 0.6-second shake finishes within this one-second wait, before the
            // stronger shake starts.
            yield return new WaitForSeconds(1f);
            
            Crash.Do(Managers.CameraGO, Vector3.one * 0.5f, 1f, 0.0f, null,
                delegate(EZAnimation anim) 
                { 
                    Managers.CameraGO.transform.position = cameraPos;
                });

            // create a hole underneath the bag
            Vector3 holeSpawnPos = Vector3.zero;
            holeSpawnPos.z = FrenzyMode.inst.bag.transform.position.z;
            GameObject holeGO = Instantiate(holeDecalPrefab, holeSpawnPos, Quaternion.identity) as GameObject;
            FrenzyMode.inst.bag.AddDecal(holeGO); // cache it so it'll be removed with the bag

            // create and send off the Seedy
            GameObject seedyGO = Instantiate(seedyPrefab, holeGO.transform.position, Quaternion.identity) as GameObject;
            BAG_Grocery seedyGrocery = seedyGO.GetComponent<BAG_Grocery>();
            seedyGrocery.notGameplayRelated = true;
            seedyGrocery.groceryAnim.PlayFaceAnim(ReactionType.Nervous, GroceryType.NONE, true);
            seedyGrocery.ExplodeFromBag(new Vector3(0, 16f, -20f), new Vector3(0, 0, .5f));
            
            // Null entries are skipped, so a grocery destroyed since the list was built is not
            // touched.
            for (int i = groceries.Count - 1; i >= 0; i--)
            {
                if (groceries[i] == null) continue;

                groceries[i].RemoveFromBag();
                groceries[i].ExplodeFromBag();

                // @NOTE - this gets called AFTER score and the GroceryGoneEvent get fired. Be cautious for listener placement
                if (groceries[i].frenzyState == GroceryFrenzyState.GOLD)
                {
                    FrenzyMode.PickupGoldGroceryBroken(groceries[i]);
                }
            }

            FrenzyMode.inst.environment.ShowShip();

            GameObject bagLeft = GameObject.Find("Bag_Left");
            GameObject bagRight = GameObject.Find("Bag_Right");
            if (bagLeft != null && bagRight != null)
            {
                // Parenting the hole to the left half makes it rotate with that half. The left
                // half's completion destroys the whole bag, and if either half is missing, this
                // block neither rotates nor destroys anything.
                holeGO.transform.parent = bagLeft.transform;
                AnimateRotation.Do(bagRight, EZAnimation.ANIM_MODE.By, new Vector3(-90, 0, 0), EZAnimation.circIn, 1.0f, 0.2f, null, null);
                AnimateRotation.Do(bagLeft, EZAnimation.ANIM_MODE.By, new Vector3(-90, 0, 0), EZAnimation.circIn, 1.0f, 0.2f, null,
                                   delegate(EZAnimation anim) {
                                       Destroy(FrenzyMode.inst.bag.gameObject);
                                   }
                                  );
            }

            // Two seconds covers the 0.2-second delay plus the 1-second rotation of the halves.
            yield return new WaitForSeconds(2f);
            
            // With a new bag, gameplay resumes 0.5 seconds after it spawns and the ship is hidden
            // a second later. Otherwise gameplay resumes after one more second and the ship stays
            // shown.
            if (FrenzyMode.inst.ShouldSpawnNewBag())
            {
                FrenzyMode.inst.NewBag();
                yield return new WaitForSeconds(.5f);
                FrenzyMode.inst.ResumeGameplay();
                yield return new WaitForSeconds(1f);
                FrenzyMode.inst.environment.HideShip();
            } else {
                yield return new WaitForSeconds(1f);
                FrenzyMode.inst.ResumeGameplay();
            }
        }
    }
}
