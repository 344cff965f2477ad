/*
 * Displays one achievement as a list row: the title (twice, once as a shadow), the description,
 * the points, and a background colour chosen by row position. An earned achievement shows its icon
 * and hides the progress area. An unearned one hides the icon and shows a progress bar with a
 * rounded percentage. The row registers with LanguageManager for its whole lifetime. SetUI must
 * run before Refresh, because Refresh reads the achievement that SetUI stores.
 */
using UnityEngine;

public class AchievementUIItem : MonoBehaviour , ILanguageRuntimeAsset
{
	public SpriteText		titleLabel;
	public SpriteText		titleLabelShadow;
	public SpriteText		descriptionLabel;
	public SpriteText		pointLabel;
	public SpriteText		percentageLabel;
	public UIProgressBar	progressBar;
	public AutoSprite		progressBorder;
	public MeshRenderer		iconRenderer;
	public SpriteBase		backgroundSprite;
	public Color[]			backgroundColors;
	
	private int					index;
	private Achievement			achievement;
	private LanguageLocaliseSpriteText titleLLST;
	private LanguageLocaliseSpriteText titleShadowLLST;
	private LanguageLocaliseSpriteText descriptionLLST;

	void Awake()
	{
		LanguageManager.Assets_Runtime_Add(this);
	}
	
	void OnDestroy()
	{
		LanguageManager.Assets_Runtime_Remove(this);
	}
	
	public void Refresh()
	{
		// Only the title and description texts are rewritten here; points and progress are set
		// once in SetUI.
		titleLabel.Text = achievement.title;
		titleLabelShadow.Text = achievement.title;
		descriptionLabel.Text = achievement.description;
	}

	public void SetUI(Achievement pAchievement, int pAchievementIndex)
	{
		achievement = pAchievement;

		Refresh();

		index = pAchievementIndex;
		// Colours cycle by row index, so with two colours, index 5 picks backgroundColors[1].
		backgroundSprite.SetColor(backgroundColors[index%backgroundColors.Length]);
		
		pointLabel.Text = pAchievement.points.ToString();
		
		if(pAchievement.IsAchieved())
		{
			// The icon texture is looked up by the achievement key under the Achievement_Icons
			// resources folder; if none is found, the material keeps its current texture.
			Texture2D	icon	=	Resources.Load("Achievement_Icons/"+pAchievement.key) as Texture2D;
			
			if(icon != null)
			{
				iconRenderer.material.mainTexture = icon;
			}
			
			// Disabling the bar's parent hides the whole progress group, not just the bar.
			progressBar.transform.parent.gameObject.SetActiveRecursively( false );
		}
		else
		{
			iconRenderer.enabled = false;
			progressBar.gameObject.SetActiveRecursively(true);	
			progressBorder.gameObject.SetActiveRecursively(true);	
			// A ratio of 0.456 rounds to 46, shown as "46%".
			percentageLabel.Text = Mathf.RoundToInt(pAchievement.ratio * 100.0f)+"%";
			progressBar.Value = pAchievement.ratio;
		}
	}
}
