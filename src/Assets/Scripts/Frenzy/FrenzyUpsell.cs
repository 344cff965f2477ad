/*
 * Drives the coin store popup opened from the frenzy screens. Show activates it, sets the
 * localized title, marks one-time offers already claimed and blanks all values, then fills them
 * once remote price data is ready; it listens for request-state changes until Hide. Amounts and
 * prices come from CurrencyManager, and SetPrice picks between local and remote or saved prices to
 * show sale pricing. Tier and doubler buttons start in-app purchases and grant only on a
 * successful callback for the matching product. The three Facebook buttons each grant a one-time
 * reward and are hidden in Chinese-language builds.
 */
using UnityEngine;
using System.Collections.Generic;

public class FrenzyUpsell : MonoBehaviour {
	/// <summary>
	/// These keys give the coins granted per tier; the PRICE keys are the prices that SetPrice
	/// reads.
	/// </summary>
	private const string TIER1_KEY = "Coins_Purchase_Tier1";
	private const string TIER2_KEY = "Coins_Purchase_Tier2";
	private const string TIER3_KEY = "Coins_Purchase_Tier3";
	private const string TIER4_KEY = "Coins_Purchase_Tier4";
	private const string TIER1_PRICE_KEY = "Price_Coins_Tier1";
	private const string TIER2_PRICE_KEY = "Price_Coins_Tier2";
	private const string TIER3_PRICE_KEY = "Price_Coins_Tier3";
	private const string TIER4_PRICE_KEY = "Price_Coins_Tier4";
	private const string COIN_DOUBLER_KEY = "Coins_Doubler";
	private const string COIN_DOUBLER_PRICE_KEY = "Price_Coins_Doubler";
	private const string FACEBOOK_LIKE_KEY = "Coins_Facebook_Like";
	private const string FACEBOOK_WALL_KEY = "Coins_Facebook_Wall";
	private const string FACEBOOK_SHARE_KEY = "Coins_Facebook_Share";

	public GameObject backgroundGO;
	/// <summary>
	/// Degrees per second, applied around the z axis in Update.
	/// </summary>
	public float backgroundSpinSpeed = 1f;
	public SpriteText titleLabel;
	public SpriteText titleLabelShadow;
	public FrenzyUpsellButton coinsTier1Button;
	public FrenzyUpsellButton coinsTier2Button;
	public FrenzyUpsellButton coinsTier3Button;
	public FrenzyUpsellButton coinsTier4Button;
	public FrenzyUpsellButton coinDoublerButton;
	public FrenzyUpsellButton facebookLikeButton;
	public FrenzyUpsellButton facebookWallButton;
	public FrenzyUpsellButton facebookShareButton;
	public UIButton closeButton;
	public AudioClip showSfx;

	/// <summary>
	/// Localisers on the title and its shadow; Show points both at the same key so the two texts
	/// match.
	/// </summary>
	private LanguageLocaliseSpriteText titleLLST;
	private LanguageLocaliseSpriteText titleShadowLLST;

	void Awake() {
		titleLLST = titleLabel.GetComponent<LanguageLocaliseSpriteText>();
		titleShadowLLST = titleLabelShadow.GetComponent<LanguageLocaliseSpriteText>();
	}

	void Update() {
		backgroundGO.transform.Rotate(0, 0, backgroundSpinSpeed * Time.deltaTime);
	}

	private void BuyCoinsTier1() {
		// Analytics is logged on every tap, before the purchase result is known.
		AnalyticsManager.Frenzy_Upsell_Item(TIER1_KEY);
		MoneyManager.Purchase(IAPProduct.CurrencyTier1,
		(pProduct, pSuccess) => {
			// Grants only when the callback is for this product and succeeded. The amount is read
			// at grant time, and the currency is saved right after it is earned.
			if (pProduct == IAPProduct.CurrencyTier1 && pSuccess) {
				int currency = CurrencyManager.GetAmount(TIER1_KEY);
				CurrencyManager.Earn(currency, false);
				CurrencyManager.SaveCurrencyData();
				PopupCatalog.Popup_Upsell_Coins(currency);
			}
		});
	}

	/// <summary>
	/// Same flow as tier 1, using the tier-2 product and amount.
	/// </summary>
	private void BuyCoinsTier2() {
		AnalyticsManager.Frenzy_Upsell_Item(TIER2_KEY);
		MoneyManager.Purchase(IAPProduct.CurrencyTier2,
		(pProduct, pSuccess) => {
			if (pProduct == IAPProduct.CurrencyTier2 && pSuccess) {
				int currency = CurrencyManager.GetAmount(TIER2_KEY);
				CurrencyManager.Earn(currency, false);
				CurrencyManager.SaveCurrencyData();
				PopupCatalog.Popup_Upsell_Coins(currency);
			}
		});
	}

	private void BuyCoinsTier3() {
		AnalyticsManager.Frenzy_Upsell_Item(TIER3_KEY);
		MoneyManager.Purchase(IAPProduct.CurrencyTier3,
		(pProduct, pSuccess) => {
			if (pProduct == IAPProduct.CurrencyTier3 && pSuccess) {
				int currency = CurrencyManager.GetAmount(TIER3_KEY);
				CurrencyManager.Earn(currency, false);
				CurrencyManager.SaveCurrencyData();
				PopupCatalog.Popup_Upsell_Coins(currency);
			}
		});
	}

	private void BuyCoinsTier4() {
		AnalyticsManager.Frenzy_Upsell_Item(TIER4_KEY);
		MoneyManager.Purchase(IAPProduct.CurrencyTier4,
		(pProduct, pSuccess) => {
			if (pProduct == IAPProduct.CurrencyTier4 && pSuccess) {
				int currency = CurrencyManager.GetAmount(TIER4_KEY);
				CurrencyManager.Earn(currency, false);
				CurrencyManager.SaveCurrencyData();
				PopupCatalog.Popup_Upsell_Coins(currency);
			}
		});
	}

	private void BuyCoinDoubler() {
		AnalyticsManager.Frenzy_Upsell_Item(COIN_DOUBLER_KEY);
		MoneyManager.Purchase(IAPProduct.CurrencyDoubler,
		(pProduct, pSuccess) => {
			if (pProduct == IAPProduct.CurrencyDoubler && pSuccess) {
				// CurrencyManager records the doubler and the button is marked used, which is the
				// same state Show reads back through CurrencyDoubler_Get.
				CurrencyManager.PurchaseDoubler();
				coinDoublerButton.SetUsed(true);
				PopupCatalog.Popup_Upsell_Doubler();
			}
		});
	}

	private void FacebookLike() {
		AnalyticsManager.Frenzy_Upsell_Item(FACEBOOK_LIKE_KEY);
		// One-time reward: once the flag is set, a tap only logs analytics.
		if (!CurrencyManager.CurrencyFacebookLike_Get()) {
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				// Registers the reward to run when the app resumes, then opens the Facebook page.
				// The grant depends only on returning to the app, not on any result from the page.
				Managers.SetAppResumedCallback(
				() => {
					int currency = CurrencyManager.GetAmount(FACEBOOK_LIKE_KEY);
					CurrencyManager.Earn(currency, false);
					CurrencyManager.CurrencyFacebookLike_Set(true);
					facebookLikeButton.SetUsed(true);
					PopupCatalog.Popup_Upsell_SpreadWord(currency);
				});
				WWWManager.Facebook_Show();
			}
			else {
				PopupCatalog.Popup_Facebook_CantConnect();
			}
		}
	}

	private void FacebookWallButton() {
		AnalyticsManager.Frenzy_Upsell_Item(FACEBOOK_WALL_KEY);
		// When logged out, a tap only starts login, and the user must tap again to post.
		if (!FacebookControl.IsLoggedIn()) {
			FacebookControl.Login();
		}
		else {
			if (!CurrencyManager.CurrencyFacebookWall_Get()) {
				FacebookControl.PostToWall(
				(bool success) => {
					if (success) {
						int currency = CurrencyManager.GetAmount(FACEBOOK_WALL_KEY);
						CurrencyManager.Earn(currency, false);
						CurrencyManager.CurrencyFacebookWall_Set(true);
						facebookWallButton.SetUsed(true);
						PopupCatalog.Popup_Upsell_SpreadWord(currency);
					}
				});
			}
		}
	}

	private void FacebookShareButton() {
		AnalyticsManager.Frenzy_Upsell_Item(FACEBOOK_SHARE_KEY);
		if (!FacebookControl.IsLoggedIn()) {
			FacebookControl.Login();
		}
		else {
			if (!CurrencyManager.CurrencyFacebookShare_Get()) {
				// Same flow as the wall post, using the friends post and the share flag.
				FacebookControl.PostToFriends(
				(bool success) => {
					if (success) {
						int currency = CurrencyManager.GetAmount(FACEBOOK_SHARE_KEY);
						CurrencyManager.Earn(currency, false);
						CurrencyManager.CurrencyFacebookShare_Set(true);
						facebookShareButton.SetUsed(true);
						PopupCatalog.Popup_Upsell_SpreadWord(currency);
					}
				});
			}
		}
	}

	private void OnCloseButton(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			Close();
		}
	}

	/// <summary>
	/// Matches the state handling in Show's switch. Success refreshes and hides the indicator.
	/// Failure shows the error text, refreshes with whatever values exist and hides after 5.
	/// Waiting shows the sync text.
	/// </summary>
	private void OnCurrencyFileStateChanged(JsonNetFile.RequestState pNewRequestState) {
		if (pNewRequestState == JsonNetFile.RequestState.SUCCEEDED) {
			RefreshValues();
			Managers.Gui.HideProcessing();
		}
		else if (pNewRequestState == JsonNetFile.RequestState.FAILED) {
			Managers.Gui.SetProcessingText(LanguageManager.String_TryGetValue("Store.ConnectionError.2"));
			RefreshValues();
			Managers.Gui.HideProcessing(5);
		}
		else if (pNewRequestState == JsonNetFile.RequestState.WAITING) {
			Managers.Gui.ShowProcessing();
			Managers.Gui.SetProcessingText(LanguageManager.String_TryGetValue("Store.Sync"));
		}
	}

	/// <summary>
	/// Restores the Android buttons saved in Show; calling Hide directly leaves them mapped to
	/// Close.
	/// </summary>
	private void Close() {
		DeviceManager.Android_Buttons_Restore();
		Hide();
	}

	//	NEW PRICING STUFF
	private void SetPrice(FrenzyUpsellButton pButton, string pItemId){
		// Holds the price from each data source; an entry may be missing or may not be a double.
		Dictionary<JsonNetFile.JsonDataSource, object> price = CurrencyManager.GetAllAmounts(pItemId);
		// −1 means no remote or saved price was found; a remote price wins over a saved one.
		double remotePrice = -1;

		if (price.ContainsKey(JsonNetFile.JsonDataSource.REMOTE) && price[JsonNetFile.JsonDataSource.REMOTE].GetType() == typeof(double)) {
			remotePrice = (double)price[JsonNetFile.JsonDataSource.REMOTE];
		}
		else if (price.ContainsKey(JsonNetFile.JsonDataSource.SAVED) && price[JsonNetFile.JsonDataSource.SAVED].GetType() == typeof(double)) {
			remotePrice = (double)price[JsonNetFile.JsonDataSource.SAVED];
		}

		// The LOCAL entry is cast without a check, so it must exist and be a double.
		double localPrice = (double)price[JsonNetFile.JsonDataSource.LOCAL];
		// For example, local 0.99 and remote 1.99 shows only 1.99, while local 1.99 and remote
		// 0.99 shows 1.99 with 0.99 as the sale price. Equal prices, or no remote price, show the
		// local price alone. All prices use N2 formatting.
		if (remotePrice > -1 && localPrice != remotePrice) { //we have an updated version, and our base version isn't it
			if (remotePrice > localPrice) { //our base version is the sale one, only show the remote (original) price
				pButton.SetPriceText(remotePrice.ToString("N2"));
			}
			else { //our base version is the normal one, show normal and sale prices
				pButton.SetPriceText(localPrice.ToString("N2"));
				pButton.SetSalePrice(remotePrice.ToString("N2"));
			}
		}
		else {
			pButton.SetPriceText(localPrice.ToString("N2"));
		}
	}

	/// <summary>
	/// Blanks amounts, prices and sale graphics so nothing stale shows while prices load. In
	/// Chinese builds the Facebook buttons are left alone because Show hides them.
	/// </summary>
	private void ClearValues() {
		coinsTier1Button.SetIconText(string.Empty);
		coinsTier2Button.SetIconText(string.Empty);
		coinsTier3Button.SetIconText(string.Empty);
		coinsTier4Button.SetIconText(string.Empty);

		coinsTier1Button.SetPriceText(string.Empty);
		coinsTier2Button.SetPriceText(string.Empty);
		coinsTier3Button.SetPriceText(string.Empty);
		coinsTier4Button.SetPriceText(string.Empty);
		coinDoublerButton.SetPriceText(string.Empty);

		coinsTier1Button.ClearSaleGraphics();
		coinsTier2Button.ClearSaleGraphics();
		coinsTier3Button.ClearSaleGraphics();
		coinsTier4Button.ClearSaleGraphics();
		coinDoublerButton.ClearSaleGraphics();

		if (BuildSettings.BuildLanguage != HVBuildLanguage.Chinese) {
			facebookLikeButton.SetIconText(string.Empty);
			facebookWallButton.SetIconText(string.Empty);
			facebookShareButton.SetIconText(string.Empty);
		}
	}

	/// <summary>
	/// Wires tap handlers, the close button included, and fills in amounts and prices. On a first
	/// Show, buttons get their callbacks only after the price request has succeeded or failed.
	/// </summary>
	private void RefreshValues() {
		coinsTier1Button.SetButtonTappedCallback(BuyCoinsTier1);
		coinsTier2Button.SetButtonTappedCallback(BuyCoinsTier2);
		coinsTier3Button.SetButtonTappedCallback(BuyCoinsTier3);
		coinsTier4Button.SetButtonTappedCallback(BuyCoinsTier4);
		coinDoublerButton.SetButtonTappedCallback(BuyCoinDoubler);

		if (BuildSettings.BuildLanguage != HVBuildLanguage.Chinese) {
			facebookLikeButton.SetButtonTappedCallback(FacebookLike);
			facebookWallButton.SetButtonTappedCallback(FacebookWallButton);
			facebookShareButton.SetButtonTappedCallback(FacebookShareButton);
		}

		closeButton.SetInputDelegate(OnCloseButton);

		//set local prices
		coinsTier1Button.SetIconText("+" + CurrencyManager.GetAmount(TIER1_KEY).ToString("N0"));
		coinsTier2Button.SetIconText("+" + CurrencyManager.GetAmount(TIER2_KEY).ToString("N0"));
		coinsTier3Button.SetIconText("+" + CurrencyManager.GetAmount(TIER3_KEY).ToString("N0"));
		coinsTier4Button.SetIconText("+" + CurrencyManager.GetAmount(TIER4_KEY).ToString("N0"));

		if (BuildSettings.BuildLanguage != HVBuildLanguage.Chinese) {
			facebookLikeButton.SetIconText("+" + CurrencyManager.GetAmount(FACEBOOK_LIKE_KEY).ToString("N0"));
			facebookWallButton.SetIconText("+" + CurrencyManager.GetAmount(FACEBOOK_WALL_KEY).ToString("N0"));
			facebookShareButton.SetIconText("+" + CurrencyManager.GetAmount(FACEBOOK_SHARE_KEY).ToString("N0"));
		}

		//check for sale prices
		SetPrice(coinsTier1Button, TIER1_PRICE_KEY);
		SetPrice(coinsTier2Button, TIER2_PRICE_KEY);
		SetPrice(coinsTier3Button, TIER3_PRICE_KEY);
		SetPrice(coinsTier4Button, TIER4_PRICE_KEY);
		SetPrice(coinDoublerButton, COIN_DOUBLER_PRICE_KEY);
	}

	#region public
	public void Show(string titleLocalizeKey) {
		gameObject.SetActiveRecursively(true);
		titleLLST.overrideKey = titleLocalizeKey;
		titleLLST.Refresh();
		titleShadowLLST.overrideKey = titleLocalizeKey;
		titleShadowLLST.Refresh();
		Managers.Audio.PlaySound(showSfx);

		// Claimed one-time offers are restored from CurrencyManager before any values are filled
		// in.
		coinDoublerButton.SetUsed(CurrencyManager.CurrencyDoubler_Get());
		facebookLikeButton.SetUsed(CurrencyManager.CurrencyFacebookLike_Get());
		facebookWallButton.SetUsed(CurrencyManager.CurrencyFacebookWall_Get());
		facebookShareButton.SetUsed(CurrencyManager.CurrencyFacebookShare_Get());

		ClearValues();
		
		// Handle remote currency state change
		switch (CurrencyManager.prices.GetRemoteRequestState()) {
			case JsonNetFile.RequestState.FAILED:
				Managers.Gui.ShowProcessing();
				Managers.Gui.SetProcessingText(LanguageManager.String_TryGetValue("Store.ConnectionError.2"));
				Managers.Gui.HideProcessing(5);
				RefreshValues();
				break;
			case JsonNetFile.RequestState.SUCCEEDED:
				RefreshValues();
				break;
			case JsonNetFile.RequestState.WAITING:
				Managers.Gui.ShowProcessing();
				Managers.Gui.SetProcessingText(LanguageManager.String_TryGetValue("Store.Sync"));
				break;
		}
		// Each Show adds one subscription and Hide removes it; a second Show without Hide would
		// call the handler twice per change.
		CurrencyManager.prices.RequestStateUpdated += OnCurrencyFileStateChanged;
		
		if (BuildSettings.BuildLanguage == HVBuildLanguage.Chinese) {
			facebookLikeButton.gameObject.SetActiveRecursively(false);
			facebookWallButton.gameObject.SetActiveRecursively(false);
			facebookShareButton.gameObject.SetActiveRecursively(false);
		}

		transform.position = new Vector3(0, 0, -16);
		AnalyticsManager.Frenzy_Upsell_Open(
		CurrencyManager.GetCurrency());
		Managers.Game.inputActive = true;
		// Saves the current Android mapping so Close can restore it, then maps back and the third
		// slot to Close.
		DeviceManager.Android_Buttons_Save();
		DeviceManager.Android_Buttons_Set(Close, null, Close);
	}

	public void Hide() {
		CurrencyManager.prices.RequestStateUpdated -= OnCurrencyFileStateChanged;
		// With the handler removed, a still-pending request would otherwise leave the processing
		// indicator on screen.
		if (CurrencyManager.prices.GetRemoteRequestState() == JsonNetFile.RequestState.WAITING) {
			Managers.Gui.HideProcessing();
		}
		transform.position = new Vector3(-30, 0, -16);
		gameObject.SetActiveRecursively(false);
	}
	#endregion
}
