/*
 * Adds an animated asset to a PackSelectIcon in non-Lite builds. It subscribes to the icon's
 * events in Awake, instantiates the asset when the icon starts, pops it in when the icon is
 * snapped to and pops it out when the icon is snapped away. After the pop-in ends, it plays up to
 * two random idle clips, each after a random wait, and hides on the third wait. The public
 * Event_*_Complete methods must be called when the pop-in, pop-out and idle clips end, because
 * they restart the idle timer and set the hidden state.
 */
using UnityEngine;

public class PackSelectIconFizzyPop : MonoBehaviour
{
	/// <summary>
	/// Length of each idle wait, drawn again from this range every time.
	/// </summary>
	static Range IDLE_TIME 		= new Range(0.5f, 3f);
	static string[] IDLE_ANIMS 	= new string[] { "Idle", "Idle 0", "Idle 1"};
	/// <summary>
	/// The third elapsed wait after a Show triggers Hide instead of a clip: counts 1 and 2 play
	/// idle clips, and count 3 hides.
	/// </summary>
	static int IDLE_COUNT		= 3;
		
	public GameObject 	assetSymbol;
	
	PackSelectIcon 		parent;
	GameObject 			asset;
	Animation 			anim;
	
	/// <summary>
	/// Index of the last idle clip, so the next pick differs from it; -1 lets the first pick be any
	/// clip.
	/// </summary>
	int 				idleLast = -1;
	
	bool 				idling;
	float 				idleTime;
	float 				idleTimeTotal;
	int					idleCounts;
	
	/// <summary>
	/// hidden and hiding guard Hide, so Pop Out plays at most once per showing.
	/// </summary>
	public bool		 	hidden = true;
	public bool			hiding;
		
	//-----------------------------------------------------------------------------
	// AWAKE
	//-----------------------------------------------------------------------------
	void Awake()
	{
		if(BuildSettings.BuildVariant == HVBuildVariant.Lite)
		{
			// In Lite builds the component removes itself before subscribing, so the icon shows no
			// asset.
			Destroy(this);
			return;
		}
		
		// Requires a PackSelectIcon on the same GameObject; subscribing here attaches the handlers
		// before that icon's Start raises __start.
		parent = GetComponent<PackSelectIcon>();
		Events_Set();
	}

	//-----------------------------------------------------------------------------
	// UPDATE
	//-----------------------------------------------------------------------------
	void Update()
	{
		Idle_Update();
	}
	
	//-----------------------------------------------------------------------------
	// INIT
	//-----------------------------------------------------------------------------
	void Init()
	{
		asset = Instantiate(assetSymbol) as GameObject;
		asset.transform.parent = transform;
		asset.transform.localPosition = new Vector3(0.7f, -0.5f, 2f);
		asset.transform.localScale = new Vector3(0.9f, 0.9f, 0.3f);
		
		// The asset must carry an Animation, because Show, Hide and the idle cycle all play clips
		// through anim.
		anim = asset.GetComponent<Animation>();
		
		asset.gameObject.SetActiveRecursively( false );
	}
	
	//-----------------------------------------------------------------------------
	// SHOW
	//-----------------------------------------------------------------------------
	void Show()
	{
		asset.gameObject.SetActiveRecursively( true );
		
		hidden 	= false;
		hiding	= false;
		
		anim.Play("Pop In");
		
		// idleCounts is reset so each showing gets the full idle cycle; idling starts only once
		// Event_Show_Complete is called.
		idleCounts = 0;
	}
	
	//-----------------------------------------------------------------------------
	// HIDE
	//-----------------------------------------------------------------------------
	void Hide()
	{
		// Stops the idle timer even when no pop-out is played.
		idling = false;
		
		if( hiding == false && hidden == false )
		{
			hiding = true;		
			anim.Play("Pop Out");
		}
	}
	
	//-----------------------------------------------------------------------------
	// IDLE
	// This starts the idle cycle
	//-----------------------------------------------------------------------------
	void Idle()
	{
		idleTime 		= 0;
		idleTimeTotal 	= IDLE_TIME.Random();
		idling 			= true;
	}
	
	void Idle_Update()
	{
		if(idling)
		{
			// For example, with idleTimeTotal 1.2 at 60 frames per second, the step fires after
			// about 72 frames.
			idleTime += Time.deltaTime;
			
			if(idleTime >= idleTimeTotal)
			{
				idleCounts++;
				
				if(idleCounts >= IDLE_COUNT)
				{
					Hide();
				}
				else
				{
					// Idle_Animation clears idling, so the timer stays off until
					// Event_Idle_Complete restarts it.
					Idle_Animation();
				}
			}
		}
	}
	
	void Idle_Animation()
	{
		idling = false;
		
		int animSelect = -1;
		
		// Draws again until the index differs from the previous one; Random.Range with int
		// arguments excludes the upper bound, so the picks are 0 to 2.
		while( animSelect < 0 || animSelect == idleLast )
		{
			animSelect = Random.Range(0, IDLE_ANIMS.Length);
		}
		
		idleLast = animSelect;
		
		anim.Play( IDLE_ANIMS[animSelect] );
	}
	
	//-----------------------------------------------------------------------------
	// EVENTS_SET
	//-----------------------------------------------------------------------------
	void Events_Set()
	{
		parent.__start 		 += Event_Start;
		parent.__snappedTo 	 += Event_SnappedTo;
		parent.__snappedAway += Event_SnappedAway;	
	}
	
	//-----------------------------------------------------------------------------
	// EVENT_START
	//-----------------------------------------------------------------------------
	void Event_Start()
	{
		Init();
	}
	
	//-----------------------------------------------------------------------------
	// EVENT_SNAPPEDTO
	//-----------------------------------------------------------------------------
	void Event_SnappedTo()
	{
		Show();
	}
	
	//-----------------------------------------------------------------------------
	// EVENT_SNAPPEDAWAY
	//-----------------------------------------------------------------------------
	void Event_SnappedAway()
	{
		Hide();
	}
	
	//-----------------------------------------------------------------------------
	// EVENT_SHOW_COMPLETE
	//-----------------------------------------------------------------------------
	public void Event_Show_Complete()
	{
		Idle();
	}
	
	//-----------------------------------------------------------------------------
	// EVENT_HIDE_COMPLETE
	//-----------------------------------------------------------------------------
	public void Event_Hide_Complete()
	{
		// Called when Pop Out ends: it deactivates the asset and marks it hidden, so a later Show
		// or Hide sees a settled state.
		hiding = false;
		
		asset.gameObject.SetActiveRecursively( false );
		
		hidden = true;
	}
	
	//-----------------------------------------------------------------------------
	// EVENT_IDLE_COMPLETE
	//-----------------------------------------------------------------------------
	public void Event_Idle_Complete()
	{
		Idle();
	}
}
