/*
 * Holds the widgets of one shift button prefab and sets them from results passed in by
 * BAG_ShiftSelect: the number label, one sprite per possible star, and a medal with glow.
 */
using UnityEngine;
 
public class BAG_ShiftSelectData : MonoBehaviour
{
    //*******************************
    //** Public Variables
    //*******************************
    public SpriteText shiftNumber;
    public PackedSprite[] stars;
    public PackedSprite medal;
    public UIPanel glowPanel;
    public PackedSprite glow;
    public UIPanel newPanel;

    //*******************************
    //** Public Methods
    //*******************************
    public void SetShiftNumber(string shiftNum)
    {
        shiftNumber.Text = shiftNum;
    }

    /// <summary>
    /// Sprites below starCount use state 0 and the rest use state 1; for example, 2 stars on three
    /// sprites gives 0, 0, 1.
    /// </summary>
    public void SetStarsEarned(int starCount)
    {
        for (int i = 0; i < stars.Length; i++)
            stars[i].SetState(i < starCount ? 0 : 1);
    }

    /// <summary>
    /// Prefabs without medal or glow parts skip this. The medal and glow show only when both medals
    /// are earned.
    /// </summary>
    public void SetMedalsEarned(bool earnedMedal1, bool earnedMedal2)
    {
        if (medal == null || glow == null || glowPanel == null)
            return;

        if(earnedMedal1 && earnedMedal2)
        {
            medal.Hide(false);          
            glowPanel.BringIn();
            glow.Hide(false);
        }
        else
        {
            medal.Hide(true);
            glow.Hide(true);
        }
    }
}
