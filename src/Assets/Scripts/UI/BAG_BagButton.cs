/*
 * A HUD button that finishes the current bag. It listens for bag and customer events, enabling
 * itself when the bag reaches minimum fill and disabling itself during bag checks. It also counts
 * bags per customer against par and turns the count red once the count passes par. Start registers
 * this button as BAG_HUD.instance.bagButton, and Press lets other code run the same tap path that
 * touch input uses.
 */
using UnityEngine;

public class BAG_BagButton : MonoBehaviour
{
	public SpriteText bagCountLabel;
	public SpriteText bagParLabel;
	
	UIButton bagButton;
	GameObject highlight;
	int bagCount = 0;
	int par = 0;
	
	void Start()
	{
		bagButton = GetComponent<UIButton>();
		bagButton.SetInputDelegate(FinishBagDelegate);
		
		// Starts disabled with a count of 1, the first bag of a customer.
		DisableButton();
		bagCount = 1;
		bagCountLabel.Text = bagCount.ToString();
		
		BAG_HUD.instance.bagButton = this;
	}
	
	void OnEnable()
	{
		EventManager.AddListener(OnBagCheckStarted, 	EventKind.EventBagCheckStarted);
		EventManager.AddListener(OnBagFinished, 		EventKind.EventBagFinished);
		EventManager.AddListener(OnCustomerStarted, 	EventKind.EventCustomerStarted);
		EventManager.AddListener(OnBagMinFull, 			EventKind.EventBagMinFull);
	}
	
	void OnDisable()
	{
		EventManager.RemoveListener(OnBagCheckStarted, 		EventKind.EventBagCheckStarted);
		EventManager.RemoveListener(OnBagFinished, 			EventKind.EventBagFinished);
		EventManager.RemoveListener(OnCustomerStarted,		EventKind.EventCustomerStarted);
		EventManager.RemoveListener(OnBagMinFull,				EventKind.EventBagMinFull);
		
		// highlight is a separate, unparented object, so it is destroyed here as well.
		if(highlight != null)
		{
			Destroy(highlight);
		}
	}
	
	void OnBagFinished( EventBase evtBase )
	{
		bagCount++;
		
		// A par of 0 means no par, and the label never turns red. For example, with par 3, the
		// third finished bag raises the count to 4 and turns the label red.
		if( bagCount > par && par > 0 )
		{
			Color color = bagCountLabel.Color;
			bagCountLabel.SetColor( new Color(1, 0, 0, color.a) );
		}
		
		bagCountLabel.Text = bagCount.ToString();
	}
	
	void OnCustomerStarted( EventBase evtBase )
	{
		bagCount = 1;
		
		//	Reset the color back.
		Color color = bagCountLabel.Color;
		bagCountLabel.SetColor( new Color(1, 1, 1, color.a) );
		bagCountLabel.Text = bagCount.ToString();
	}	
	
	void OnBagMinFull( EventBase evt )
	{
		EnableButton();
	}
	
	void OnBagCheckStarted( EventBase evt )
	{
		DisableButton();
	}
	
	public void SetPar( int pPar )
	{
		par = pPar;
		
		if( bagParLabel != null )
		{
			bagParLabel.Text = pPar.ToString();
		}
	}
	
	public void EnableButton()
	{
		bagButton.controlIsEnabled = true;
		// The button is fully opaque when enabled; when disabled it drops to alpha 0.2 on the
		// button and 0.4 on the labels, including inactive children.
		Color color = ((SpriteRoot)bagButton).color;
		color.a = 1;
		((SpriteRoot)bagButton).SetColor( color );
		
		SpriteText[] sprites = GetComponentsInChildren<SpriteText>(true);
		
		foreach( SpriteText sprite in sprites )
		{
			color = sprite.color;
			color.a = 1;
			sprite.SetColor( color );
		}
		
		if( highlight == null )
		{
			// The highlight is spawned once, at the centre of the button's render bounds offset
			// along forward, and is not parented.
			highlight = Instantiate(Settings.Gui.highlightPrefab, renderer.bounds.center + Vector3.forward, Quaternion.identity) as GameObject;		
		}
	}
	
	public void DisableButton()
	{
		bagButton.controlIsEnabled = false;
		Color color = ((SpriteRoot)bagButton).color;
		color.a = 0.2f;
		((SpriteRoot)bagButton).SetColor( color );
		
		SpriteText[] sprites = GetComponentsInChildren<SpriteText>(true);
		
		foreach( SpriteText sprite in sprites )
		{
			color = sprite.color;
			color.a = 0.4f;
			sprite.SetColor( color );
		}
		
		if( highlight != null )
		{
			Destroy(highlight);
		}
	}
	
	public void Press()
	{
		if( bagButton.controlIsEnabled == true )
		{
			// Builds a synthetic tap so the checks in FinishBagDelegate still apply; it does
			// nothing while the button is disabled.
			POINTER_INFO ptr = new POINTER_INFO();
			ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
			FinishBagDelegate( ref ptr );
		}		
	}
	
	public void FinishBagDelegate( ref POINTER_INFO ptr )
	{
		// Ignored during BAGCHECK. Otherwise any grocery drag is stopped first, the scoring rules
		// are told, the button disables and the bag finishing runs as a coroutine on this
		// component.
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP &&
			Managers.Game.currentShift.gameplayState != GameplayState.BAGCHECK )
		{
			if( Managers.GroceryDrag.IsDraggingGrocery() )  
			{
				Managers.GroceryDrag.StopDragging();
			}
			
			Managers.Game.currentShift.scoringRules.BagButtonPressed( Managers.Game.currentShift.bag.bagData );
			DisableButton();
			StartCoroutine( Managers.Game.currentShift.FinishCurrentBag() );
		}
	}
}
