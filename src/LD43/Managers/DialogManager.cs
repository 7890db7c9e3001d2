/*
 * Keeps a process-wide stack of open dialog objects and a separate stack of buttons to reselect,
 * both held in static lists shared by every caller. OpenDialog pushes and shows a dialog, and
 * CloseDialog hides it and pops the newest stored button to restore the selection, so callers pair
 * each opened dialog with a StoreButton call. Each frame, Update reselects the default when a
 * joystick is in use and nothing is selected. It also closes the topmost dialog when the system
 * player presses UICancel.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MideLix.LD43.Managers
{
    public class DialogManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so these lists outlive any single instance and are shared by every object that
        /// calls these methods; ClearDialogList is the only reset.
        /// </summary>
        private static List<GameObject> activeDialogs = new List<GameObject>();
        private static List<GameObject> lastSelected = new List<GameObject>();
		private static AudioSource audioSource;

        private static GameObject defaultSelectable;

		private void Awake()
		{
			audioSource = GetComponent<AudioSource>();
		}

		private void Update()
		{
			if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick
				&& EventSystem.current != null && EventSystem.current.currentSelectedGameObject == null)
			{
				// Make sure something is always selected when using controllers
				SetSelected(defaultSelectable);
			}
				

			if (activeDialogs.Count > 0)
			{
				if (ReInput.players.GetSystemPlayer().GetButtonDown("UICancel"))
				{
					// Only the last-opened dialog closes, which gives nested dialogs stack order.
					CloseDialog(activeDialogs[activeDialogs.Count - 1]);
				}
			}
		}

        public static int GetDialogCount()
        {
            return activeDialogs.Count;
        }

        public static void OpenDialog(GameObject dialog)
        {
            PlayButtonSound();
			activeDialogs.Add(dialog);
			dialog.SetActive(true);
        }

        public static void CloseDialog(GameObject dialog)
        {
			PlayButtonSound();
            dialog.SetActive(false);
            // List.Remove drops only the first matching entry, so a dialog opened twice stays
            // listed once after one close.
            activeDialogs.Remove(dialog);

            // Takes the newest stored entry no matter which dialog is closing, so at least one
            // entry must have been stored.
            GameObject next = lastSelected[lastSelected.Count - 1];
            defaultSelectable = next;
            EventSystem.current.SetSelectedGameObject(next);
            lastSelected.Remove(next);
        }

		public static void StoreButton(GameObject button)
		{
			lastSelected.Add(button);
		}

		public static void ClearDialogList()
		{
			activeDialogs.Clear();
			lastSelected.Clear();
		}

        public static void CloseAllDialogs()
        {
            // Iterates a copy because CloseDialog removes from activeDialogs; each close also pops
            // one stored button.
            foreach (GameObject dialog in activeDialogs.ToList())
            {
                CloseDialog(dialog);
            }
        }

		public static void SetSelected(GameObject selected)
		{
			defaultSelectable = selected;
            EventSystem.current.SetSelectedGameObject(selected);
		}

        #region Sounds
		public static void PlayButtonSound()
		{
            GlobalManager.Instance.PlayClickSound();
		}
        #endregion

		public static void OpenWebpage(string webAdress)
		{
			PlayButtonSound();
			Application.OpenURL(webAdress);
		}
	}
}
