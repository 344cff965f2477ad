/*
 * Every link goes through OpenURL, which hands it to Application.OpenURL to open outside the game.
 * Most addresses are built from the site and feedback constants.
 */
using UnityEngine;

// Opens the game's web links (trailer, feedback, referral, the studio's pages) outside the game.
public static class WWWManager
{
	private const string SITE_URL = "http://www.garsania.example/";
	private const string FEEDBACK_URL = "mailto:bagit@garsania.example?subject=Bag%20It%20Feedback";

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

	public static void Trailer_Show()
	{
		OpenURL(SITE_URL + "bagit/trailer");
	}

	public static void Feedback_Show()
	{
		OpenURL(FEEDBACK_URL);
	}

	public static void FeedbackLevel_Show(string levelName)
	{
		// The level name is percent-encoded and appended to the mail subject after " - ". A level
		// named "Aisle 3" gives a subject ending "%20-%20Aisle%203".
		OpenURL(FEEDBACK_URL + "%20-%20" + System.Uri.EscapeDataString(levelName));
	}

	public static void Referral_Show()
	{
		// The recipient is left empty, and the encoded site link fills the mail body.
		OpenURL("mailto:?subject=Bag%20It&body=" + System.Uri.EscapeDataString(SITE_URL + "bagit"));
	}

	public static void GarsaNia_Show()
	{
		OpenURL(SITE_URL);
	}

	public static void GarsaNia_PrivacyPolicy_Show()
	{
		OpenURL(SITE_URL + "privacy");
	}

	public static void Facebook_Show()
	{
		OpenURL("http://www.facebook.example/BagItGame");
	}

	public static void Twitter_Show()
	{
		OpenURL("http://twitter.example/BagItGame");
	}
}
