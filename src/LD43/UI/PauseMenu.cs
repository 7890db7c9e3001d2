/*
 * Drives the in-game pause menu and its buttons. Player 0's Action-Pause button switches between
 * OpenMenu and CloseMenu according to GameManager.isPaused. The menu opens and closes through
 * DialogManager, which keeps its selection stack consistent. The public methods pass UI requests
 * on to DialogManager and GlobalManager and keep the music and sound icons matching the mute
 * state.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MideLix.LD43.Managers;

namespace MideLix.LD43.UI
{
	///<summary> This class handles all menu related elements of the ingame functionality. Like opening, closing and interacting with the UI.</summary>
	public class PauseMenu : MonoBehaviour
	{
		#region Inspector Variables 

		[Header( "Music Buttons" )]
		[SerializeField] private Image musicButton;
		/// <summary>
		/// Index 0 is the unmuted icon and index 1 the muted one; soundSprites follows the same
		/// order.
		/// </summary>
		[SerializeField] private Sprite[] musicSprites;
		[SerializeField] private Image soundButton;
		[SerializeField] private Sprite[] soundSprites;

		[SerializeField] private GameObject resumeButton;

		#endregion

		#region Private Variables

		private GameObject pauseMenu;
		#endregion

		private void Start( )
		{
			pauseMenu = transform.GetChild( 0 ).gameObject;

            if (GlobalManager.Instance.isMusicMute)
            {
				musicButton.sprite = musicSprites[1];
            }

			if (GlobalManager.Instance.isSoundMute)
			{
				soundButton.sprite = soundSprites[1];
			}
		}

		private void Update()
        {
            // Skips input until Rewired has set up its players.
            if (Rewired.ReInput.players == null) return;
            if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Action-Pause"))
			{
				if (!GameManager.Instance.isPaused)
					OpenMenu();
				else
					CloseMenu();
			}
		}

		public void OpenMenu()
		{
			GameManager.Instance.isPaused = true;
			Time.timeScale = 0;
			DialogManager.OpenDialog( pauseMenu );
			DialogManager.SetSelected( resumeButton );
			// Pushes a null entry so that closing the pause menu pops it and leaves nothing
			// selected, rather than consuming a button stored for another dialog.
			DialogManager.StoreButton( null );
		}

		public void CloseMenu()
        {
			GameManager.Instance.isPaused = false;
			// Time resumes only in the Running state, so unpausing during any other state keeps
			// time stopped.
			if( GameManager.Instance.gameState == GameState.Running)
				Time.timeScale = 1;

			// Skips the close when the menu is already hidden, such as after DialogManager's
			// UICancel closed it; a second close would pop another stored entry.
			if( pauseMenu.activeInHierarchy )
            {
				DialogManager.CloseDialog( pauseMenu );
			}
		}

		public void OpenDialog(GameObject dialog)
		{
			DialogManager.OpenDialog( dialog );
		}

		public void StoreButton( GameObject button )
		{
			DialogManager.StoreButton( button );
		}

		public void SetSelected( GameObject selected )
		{
			DialogManager.SetSelected( selected );
		}

		public void HoverSound(bool select)
        {
			GlobalManager.Instance.PlayHoverSound();
        }

		public void CloseDialog( GameObject dialog )
		{
			DialogManager.CloseDialog( dialog );
		}

		public void ResetGame()
        {
			GlobalManager.Instance.PlayClickSound();
			GlobalManager.Instance.ChangeScene( Trigger.MAIN_GAME, 10 );
		}

		public void QuitToMenu()
        {
			GlobalManager.Instance.PlayClickSound();
			GlobalManager.Instance.ChangeScene( Trigger.MAIN_MENU, 10 );
		}

		public void ToggleMusic()
        {
			GlobalManager.Instance.ToggleMusic();
			if( GlobalManager.Instance.isMusicMute)
				musicButton.sprite = musicSprites[1];
			else
				musicButton.sprite = musicSprites[0];
		}

		public void ToggleSFX()
		{
			GlobalManager.Instance.ToggleSFX();
			if (GlobalManager.Instance.isSoundMute)
				soundButton.sprite = soundSprites[1];
			else
				soundButton.sprite = soundSprites[0];
		}

		public void QuitGame()
        {
			GlobalManager.Instance.PlayClickSound();
			Application.Quit();
        }
    }

}
