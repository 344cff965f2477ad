/*
 * Defines the base for shift goals and the element that draws one goal entry. Subclasses supply
 * MedalConditionsMet and GetMedalIcon. EndConditionsMet falls back to the medal test, Show and
 * Hide do nothing unless overridden, and GetFailMessage resolves a localisation key through
 * LanguageManager. GoalElement draws either an icon prefab or localised text beside a parent
 * object on the Overlay layer.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GoalElement
{
	public string text;
	public GameObject icon;
	[HideInInspector]
	public SpriteText textElement = null;
	[HideInInspector]
	public GameObject iconElement = null;
	
	/// <summary>
	/// Places the element 1.5 units times scale.x to the right of the parent. When an icon is set
	/// it wins and no text is built; the icon gets no scale.
	/// </summary>
	public GameObject DisplayElement(GameObject parent, Vector3 scale)
	{
		Vector3 offset = parent.transform.position;
		offset.x += 1.5f * scale.x;
		
		if(icon != null)
		{
			iconElement = GameObject.Instantiate(icon, offset, Quaternion.identity) as GameObject;
			iconElement.layer = LayerMask.NameToLayer("Overlay");
			iconElement.transform.parent = parent.transform;
			return iconElement;
		}
		else
		{
			textElement = new GameObject("Medal_Text").AddComponent<SpriteText>();
            textElement.gameObject.layer = LayerMask.NameToLayer("Overlay");
			textElement.renderer.material = Managers.EZGUI.defaultFontMaterial;
			textElement.SetCharacterSize(0.8f);
			textElement.CharacterSpacing = 1;
			textElement.maxWidth = 8;
			textElement.multiline = true;
			LanguageLocaliseSpriteText localise = textElement.gameObject.AddComponent<LanguageLocaliseSpriteText>();
			localise.overrideKey = "FontTemplate.Intro.Medal";
			localise.Refresh();
			
			LanguageLocaliseSpriteTextValue textval = textElement.gameObject.AddComponent<LanguageLocaliseSpriteTextValue>();
			textval.key = text;
			textval.Refresh();
			
            textElement.SetAnchor(SpriteText.Anchor_Pos.Middle_Left);
            textElement.SetAlignment(SpriteText.Alignment_Type.Center);
            textElement.transform.position = offset;
            // Scale and position are set before parenting; Unity keeps the world transform when
            // the parent changes.
            textElement.transform.localScale = scale;
			textElement.transform.parent = parent.transform;
            // Measures how far the left-anchored text's visual centre sits from its transform,
            // then switches to a centre anchor and moves the transform by that distance, so the
            // text stays where it was drawn but is now centre-anchored.
            Vector3 diff = textElement.transform.position - textElement.renderer.bounds.center;
            textElement.SetAnchor(SpriteText.Anchor_Pos.Middle_Center);
            textElement.transform.position -= diff;
			return textElement.gameObject;
		}
	}
}

public abstract class BAG_Goal : MonoBehaviour {
    public GoalElement[] visualElements = null;

	public GameplayResult gameplayResult = GameplayResult.No_Effect;
	public ProgressionResult progressionResult = ProgressionResult.No_Effect;
	public string failMessage = string.Empty;

	[HideInInspector]
	public bool inUse = true;
	
	//abstract method, this is where we make the conditions for obtaining the medal
	public abstract bool MedalConditionsMet();
	public abstract GameObject GetMedalIcon();

	//virtual methods for the BAG_Goals to overload
	public virtual void Show() {
	}
	public virtual void Hide() {
	}
	/// <summary>
	/// Goals whose finish test differs from the medal test override this; otherwise the goal ends
	/// exactly when the medal is earned.
	/// </summary>
	public virtual bool EndConditionsMet() {
		return MedalConditionsMet();
	}
	public virtual string GetFailMessage()
	{
		// An empty failMessage is replaced by the default key and kept in the field, so later
		// calls reuse it.
		if(failMessage == string.Empty)
		{
			failMessage = "GamePlay.Goals.Default.Fail";
		}
		string message = LanguageManager.String_TryGetValue(failMessage);
		return message;
	}
}
