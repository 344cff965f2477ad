/*
 * Builds the achievements screen. Start connects the back button and fills the scroll list with
 * one AchievementUIItem per entry in AchievementManager's stack. On Game Center, it also creates a
 * button that opens the platform achievements view. It then fills the overall completion and
 * points labels. Layout is aligned horizontally against named slot objects in the scene, and Enter
 * repeats this each time the screen is entered. Enter also fades in and maps the Android back
 * button to the previous game state.
 */
using UnityEngine;
using System.Collections;

public class AchievementsUI : MonoBehaviour 
{
	public GameObject			headerGO;
	public UIScrollList			achievementsList;
	public GameObject			listItemPrefab;
	public UIButton				backButton;
	public GameObject			gameCenterButtonPrefab;
	public SpriteText			percentageLabel;
	public SpriteText			pointTallyLabel;
	public SpriteText			pointTallyShadowLabel;
	
	private UIButton	socialGamingButton;
	
	private IEnumerator Start()
	{
		backButton.SetInputDelegate(BackButtonDelegate);
		
		InitList();
		InitSocialGamingButton();
		InitStats();
		
		// Yielding once moves the first positioning pass to the next frame.
		yield return null;

		PositionUIForScreenWidth();
	}
	
	public IEnumerator Enter(GameState fromState)
	{
		this.StartCoroutine(Managers.Gui.FadeIn(1.0f));
				
		AnalyticsManager.State_Set ( AnalyticsManager.AnalyticsState.Achievements );

		AndroidButtons_Set();

		Managers.Game.inputActive = true;

		PositionUIForScreenWidth();
		yield break;
	}
	
	public IEnumerator Exit(GameState toState)
	{
		yield break;
	}
	
	private void InitList()
	{		
		Achievement[] achievementStack		=	AchievementManager.instance.stack;		
		
		for(int i=0;i<achievementStack.Length; ++i)
		{
			UIListItemContainer container	=	achievementsList.CreateItem( listItemPrefab ) as UIListItemContainer;
			AchievementUIItem	item	=	container.GetComponent<AchievementUIItem>();
			// The row index is passed so each row's background colour alternates.
			item.SetUI(achievementStack[i] ,i);
		}		
	}
	
	private void InitSocialGamingButton()
	{
		if(SocialGamingManager.PrimaryPlatform == SocialGamingManager.SocialPlatform.GameCenter)
		{
			GameObject	socialGamingButtonObj	=	Object.Instantiate( gameCenterButtonPrefab ) as GameObject;
			socialGamingButtonObj.transform.parent		=	transform;
			// The button is parented to this screen and drawn at 85% of its prefab scale.
			socialGamingButtonObj.transform.localScale	=	Vector3.one * 0.85f;
			socialGamingButton	=	socialGamingButtonObj.GetComponent<UIButton>();
			
			socialGamingButton.SetInputDelegate( SocialGamingButtonDelegate );			
		}
	}
	
	private void InitStats()
	{
		// Floor is used here, so 0.999 completion shows "99%", while each row rounds its own
		// percentage.
		percentageLabel.Text	=	((int)Mathf.Floor(AchievementManager.instance.GetAchievementCompletion()*100.0f)).ToString()+"%";
		
		int pointsEarned		=	AchievementManager.instance.GetAchievementPointsEarned();
		int pointsTotal			=	AchievementManager.instance.GetAchievementPointsTotal();
		pointTallyLabel.Text	=	pointsEarned.ToString() + "/" + pointsTotal.ToString();
		pointTallyShadowLabel.Text = pointTallyLabel.Text;
	}

	private void PositionUIForScreenWidth()
	{
		// Both slot objects must exist in the scene under these exact names.
		Vector3 slot1	=	GameObject.Find("Bottom_Left_Slot1").transform.position;
		Vector3 slot2	=	GameObject.Find("Bottom_Right_Slot1").transform.position;

		Vector3	pos	=		backButton.transform.position;
		// Only x changes: the back button sits 0.2 units left of the left slot, and the social
		// button, if any, sits 2 units to its right.
		pos.x	=	slot1.x-0.2f;
		backButton.transform.position = pos;
		
		if(socialGamingButton != null)
		{
			Vector3	buttonPos	=	pos;
			buttonPos.x		+=	2f;
			socialGamingButton.transform.position = buttonPos;
		}

		Vector3 achievePos	=	pointTallyLabel.transform.position;
		// The tally label is placed 1 unit right of the right slot; the shadow label is not moved
		// here.
		achievePos.x		=	slot2.x + 1f;
		pointTallyLabel.transform.position = achievePos;

		Vector3 headerPos		=	headerGO.transform.position;
		headerPos.x			=	slot1.x - 0.8f;
		headerGO.transform.position = headerPos;
	}
	
	private void BackButtonDelegate(ref POINTER_INFO ptr) 
	{
        // Only taps act; other pointer events are ignored.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			Managers.Gui.PlayBackwardButtonPress();
			Managers.Game.SetState(GameState.MAIN_MENU);
		}
	}
	
	private void SocialGamingButtonDelegate(ref POINTER_INFO ptr)
	{
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			SocialGamingManager.Achievements_Show();

			AnalyticsManager.ButtonEvent_Set ( AnalyticsManager.AnalyticsButtonEvent.GameCenterAchievements );
		}
	}

	
	public void AndroidButtons_Set()
	{
		// On Android, the back button returns to whatever state preceded this screen, while the
		// on-screen back button always goes to the main menu; the other two callbacks are left
		// null.
		DeviceManager.Android_Buttons_Set
		(
			()=>
			{
				Managers.Game.SetState( Managers.Game.prevState );
			}, null, null
		);
	}
}
