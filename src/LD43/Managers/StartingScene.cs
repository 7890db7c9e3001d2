/*
 * Runs the launch check and shows the dialog that fits its result before the main menu loads.
 * GameCheck reports a CheckResult and whether the build is playtesting. CallbackOnCheck picks a
 * child dialog of dialogsTransform by name, fills its header and body text, shows it and selects
 * its first button. A passed check on a non-playtest build skips the dialog and goes straight to
 * the menu. The remaining public methods are button handlers that play the click sound before
 * quitting, opening a webpage or loading the menu.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using MideLix.Shipyard.Security;

namespace MideLix.LD43.Managers
{
public class StartingScene : MonoBehaviour
{

    #region Sites

    [Header("Dialogs")]
    [SerializeField] string gamePage = "http://studio.example/games/";

    #endregion

    [SerializeField] Transform dialogsTransform;

    void Start()
    {
		FindObjectOfType<GameCheck>().PerformGameCheck(CallbackOnCheck);
    }

    public void CallbackOnCheck(CheckResult result, bool isPlaytesting)
	{
		// Continue is the fallback for any result not listed below.
		GameObject dialog = dialogsTransform.Find("Continue").gameObject;

		switch(result)
		{
			case CheckResult.PlaytestingNoEndpoint:
			case CheckResult.PlaytestingDisabled:
				dialog = dialogsTransform.Find("Site Quit").gameObject;
				break;

			case CheckResult.SiteLocked:
				dialog = dialogsTransform.Find("Site Only").gameObject;
				break;

			case CheckResult.SiteLockedNoEndpoint:
				dialog = dialogsTransform.Find("Continue").gameObject;
				break;

			// An outdated release build gets the dialog that offers the update, while an outdated
			// playtest build gets the quit-only dialog.
			case CheckResult.VersionMismatch:
				if(!isPlaytesting)
				{
					dialog = dialogsTransform.Find("Site Continue").gameObject;
				}
				else
				{
					dialog = dialogsTransform.Find("Site Quit").gameObject;
				}
				break;

			case CheckResult.OK:
				dialog = dialogsTransform.Find("Continue").gameObject;
				break;
		}

		// Both lookups depend on the child layout Header and Dialog/Text; if a child is renamed,
		// Find returns null and the call throws.
		TextMeshProUGUI heading = dialog.transform.Find("Header").GetComponentInChildren<TextMeshProUGUI>();
		TextMeshProUGUI text = dialog.transform.Find("Dialog").Find("Text").GetComponent<TextMeshProUGUI>();
		switch(result)
		{
			case CheckResult.PlaytestingNoEndpoint:
				heading.text = "No Information";
				text.text = $"The game was unable to retrieve server information which is necessary to be checked for playtesting builds.\n\nPlease check your internet connection or contact the team at <color=white>{Application.companyName}</color>.";
				break;
			
			case CheckResult.PlaytestingDisabled:
				heading.text = "Playtesting Disabled";
				text.text = $"Playtesting for this game is currently not enabled.\n\nIf you believe this to be a mistake, contact the team at <color=white>{Application.companyName}</color>.";
				break;

			case CheckResult.SiteLocked:
				heading.text = "Unauthorized";
				text.text = $"The game has detected that it's being accessed from an untrusted site.\n\nPlease play the game through one of the endorsed sites you can find at the game's webpage.";
				break;

			// This result still uses the Continue dialog, so the player may go on despite the site
			// warning.
			case CheckResult.SiteLockedNoEndpoint:
				heading.text = "Unauthorized";
				text.text = $"The game has detected that it's being accessed from an untrusted site.\n\nSince the game was unable to retrieve server-side game info, you may continue playing the game on this website.";
				break;

			case CheckResult.VersionMismatch:
				if(isPlaytesting)
				{
					heading.text = "Outdated";
					text.text = $"The version you're running seems to be an outdated playtesting version of the game.\n\n If you believe this to be a mistake, contact the team at <color=white>{Application.companyName}</color>.";
				}
				else
				{
					heading.text = "Update Available!";
					text.text = $"There’s an update available for {Application.productName}! You may continue playing, but we recommend updating for the best experience.\n\nWould you like to visit the game's webpage to update?";
				}
				break;

			case CheckResult.OK:
				if(isPlaytesting)
				{
					heading.text = "WIP!";
					text.text = $"Content shown in this version of the game is a work in progress and is subject to change. Certain features might still be under development and might behave in unexpected ways.\n\n Make sure to leave your feedback to <color=white>{Application.companyName}</color>!";
				}
				else
				{
					ContinueToGame();
					return;
				}
				break;
		}

		dialog.SetActive(true);
		Button[] buttons = dialog.transform.Find("Dialog").Find("Buttons").GetComponentsInChildren<Button>();

		// Selecting the first button gives keyboard and gamepad navigation a starting point; the
		// dialog needs at least one Button under Dialog/Buttons, or the index throws.
		EventSystem.current.SetSelectedGameObject(buttons[0].gameObject);
	}

	public void QuitGame()
    {
        GlobalManager.Instance.PlayClickSound();

        Application.Quit();
    }

    public void OpenGamePage()
    {
        GlobalManager.Instance.PlayClickSound();

        // Opens the address held in the serialized gamePage field.
        DialogManager.OpenWebpage(gamePage);
    }

    public void OpenWebpage(string webAdress)
    {
        GlobalManager.Instance.PlayClickSound();

        DialogManager.OpenWebpage(webAdress);
    }

    public void ContinueToGame()
    {
        GlobalManager.Instance.PlayClickSound();

        // The main menu is loaded with the fade canvas at sort order 10, matching the order
        // GameManager uses for its fade-in.
        GlobalManager.Instance.ChangeScene(Trigger.MAIN_MENU, 10);
    }

}
}
