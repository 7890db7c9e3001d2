/*
 * Persistent singleton for cross-scene services: the fade canvas, scene changes, UI sounds, mixer
 * mute settings and the saved count of rounds played. Awake keeps the first instance alive across
 * scene loads and destroys any later copy. Start then reloads the saved mute flags and applies
 * them to the mixer. Mute settings and the round count are written to PlayerPrefs and saved at
 * once on every change.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

namespace MideLix.LD43.Managers
{
	public class GlobalManager : SingletonBehaviour<GlobalManager>
	{
		#region Variables

		[Header("Sounds")]
		[SerializeField]
		AudioClip hoverSound;
		[SerializeField]
		AudioClip clickSound;

		[Header("Mixers")]
		[SerializeField]
		AudioMixer mixer;

		// Public variables
		[HideInInspector]
		public bool isMusicMute;
		[HideInInspector]
		public bool isSoundMute;

		// Private variables
		int roundsPlayed;
		Canvas fadeCanvas;
		AudioSource audioSource;

		#endregion

		#region Inherited methods

		void Awake()
		{
			// Keep object between scenes
			if (Instance == this)
			{
				DontDestroyOnLoad(gameObject);

				// Get rounds played
				roundsPlayed = PlayerPrefs.GetInt("RoundsPlayed", 0);

				// Get fade canvas object
				fadeCanvas = transform.GetChild(0).GetComponent<Canvas>();

				audioSource = GetComponent<AudioSource>();

			}
			else
			{
				Destroy(gameObject);
			}
		}

		// Use this for initialization
		void Start()
		{
			// Loading the flag and then calling ChangeSFX applies it to the mixer and writes the
			// same value back.
			isSoundMute = Helpers.PlayerPrefs.GetBool("SFXMute", false);
			ChangeSFX();
			isMusicMute = Helpers.PlayerPrefs.GetBool("MusicMute", false);
			ChangeMusic();
		}

		#endregion

		#region Animation

		public void ProcessFade(bool fadeIn, int sortOrder)
		{
			// The sort order lets callers put the fade above or below their own canvases; the
			// trigger names must match the animator's parameters.
			fadeCanvas.sortingOrder = sortOrder;

			Animator fadeAnim = fadeCanvas.GetComponentInChildren<Animator>();
			if (fadeIn)
			{
				fadeAnim.SetTrigger("Fade In");
			}
			else
			{
				fadeAnim.SetTrigger("Fade Out");
			}
		}

		public void ChangeScene(int targetScene, int fadeSortOrder)
		{
			StartCoroutine(ChangeSceneIE(targetScene, fadeSortOrder));
		}

		IEnumerator ChangeSceneIE(int targetScene, int fadeSortOrder)
		{
			// UI input is switched off for the whole transition, so clicks are ignored during the
			// fade and the load.
			EventSystem.current.enabled = false;

			ProcessFade(false, fadeSortOrder);

			// The real-time wait lets the fade-out finish even when timeScale is 0, which
			// GameManager sets outside a running round.
			yield return new WaitForSecondsRealtime(.75f);

			AsyncOperation loadScene = SceneManager.LoadSceneAsync(targetScene);

			while (!loadScene.isDone)
			{
				yield return null;
			}

			EventSystem.current.enabled = true;

		}

		#endregion

		#region Audio

		public void ToggleSFX()
		{
			isSoundMute = !isSoundMute;
			ChangeSFX();
		}

		public void ChangeSFX()
		{
			// Unmuted SFX sit at 0 dB and music at -10 dB; -80 dB serves as silence for both.
			if (!isSoundMute)
			{
				mixer.SetFloat("SFXVolume", 0);
				Helpers.PlayerPrefs.SetBool("SFXMute", false);
			}
			else
			{
				mixer.SetFloat("SFXVolume", -80);
				Helpers.PlayerPrefs.SetBool("SFXMute", true);
			}
			PlayerPrefs.Save();
		}

		public void ToggleMusic()
		{
			isMusicMute = !isMusicMute;
			ChangeMusic();
		}

		public void ChangeMusic()
		{
			if (!isMusicMute)
			{
				mixer.SetFloat("MusicVolume", -10);
				Helpers.PlayerPrefs.SetBool("MusicMute", false);
			}
			else
			{
				mixer.SetFloat("MusicVolume", -80);
				Helpers.PlayerPrefs.SetBool("MusicMute", true);
			}
			PlayerPrefs.Save();
		}

		public void PlaySound(AudioClip clip)
		{
			audioSource.PlayOneShot(clip);
		}

		public void PlayHoverSound()
		{
			audioSource.PlayOneShot(hoverSound);
		}

		public void PlayClickSound()
		{
			audioSource.PlayOneShot(clickSound);
		}
			
		#endregion

		#region Game data methods

		public int GetRoundsPlayed()
        {
			return roundsPlayed;
        }

		public void IncrementRounds()
        {
			roundsPlayed++;
			PlayerPrefs.SetInt("RoundsPlayed", roundsPlayed);
			PlayerPrefs.Save();
        }

		#endregion

	}
}
