using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MideLix.LD43.Data;
using MideLix.LD43.Obstacles;
using MideLix.LD43.UI;
using MideLix.LD43.Gameplay;


namespace MideLix.LD43.Managers
{
	public class GameManager : SingletonBehaviour<GameManager>
	{
		#region Variables

		// Public variables
		[HideInInspector]
		public CanvasManager canvasManager;
		[HideInInspector]
		public CameraShaker cameraShake;
		[HideInInspector]
		public GameState gameState;
		[HideInInspector]
		public bool isPaused;

		[Header("Sponsors")]
		public List<Sponsorship> sponsorsAvailable;

		[Header("Game Settings")]
		public float scrollSpeed;

		[SerializeField]
		AnimationCurve speedCurve;

		[Header("Details")]
		[SerializeField]
		Animator parallaxAnimator;
		[SerializeField]
		public Countdown countdown;
		[SerializeField]
		AudioClip whisleClip;

		[Header("Time")]
		[SerializeField]
		float timeAvailable;
		[SerializeField]
		ScoreType timeScore = null;
		float startTime;

		// Hide variables
		[NonSerialized]
		public GameObject player;

		public List<Sponsorship> equippedSponsorships;

		public event Action<Sponsorship, bool> SponsorshipAddedOrRemoved;

		WorldGenerator worldGenerator;
		AudioSource audioSource;

		// Private variables
		int highscore;

		#endregion

		#region Inherited methods

		void Awake()
		{
			// Time stays frozen from scene load until the countdown finishes; AfterCountdown is
			// the only place here that sets it back to 1.
			Time.timeScale = 0;

			player = FindObjectOfType<PlayerController>().gameObject;
			cameraShake = Camera.main.GetComponent<CameraShaker>();
			canvasManager = FindObjectOfType<CanvasManager>();
			worldGenerator = FindObjectOfType<WorldGenerator>();
			audioSource = GetComponent<AudioSource>();

			// A stored highscore of 0 is treated the same as no highscore, so no highscore text is
			// shown.
			highscore = PlayerPrefs.GetInt("Highscore", 0);

			// Set highscore text
			if (highscore != 0)
            {
				canvasManager.ShowHighscore(highscore);
            }

		}

		void Start()
		{
			// Fade out
			GlobalManager.Instance.ProcessFade(true, 10);

			// The listener is added in Start, so it only fires if the countdown has not already
			// completed by then.
			countdown.OnDone.AddListener(AfterCountdown);
		}

		void Update()
		{
			// If game hasn't started, or is ended, do nothing
			if (gameState == GameState.Starting || gameState == GameState.Ended)
			{
				// Forcing the timescale every frame while starting or ended stops anything else
				// from unpausing play in these states.
				Time.timeScale = 0;
				return;
			}

			// Get how much time passed
			float timeElapsed = Time.time - startTime;

			// Deal with speed
			if (scrollSpeed != 0) // Don't change speed if level has already ended
			{
				// Clamp elapsed time so speed doesn't clamp
				timeElapsed = Mathf.Clamp(timeElapsed, 0f, 60f);

				// Change speed following curve
				scrollSpeed = speedCurve.Evaluate(timeElapsed);
			}

			// Deal with time
			if (timeAvailable > 0)
			{
				// Uses scaled delta time, so the time limit stops counting down while the game is
				// paused.
				timeAvailable -= Time.deltaTime;
				if (timeAvailable <= 0)
				{
					timeAvailable = 0;
				}

				// Update time in canvas
				canvasManager.UpdateTimeLeft(timeAvailable);

			}
			else
			{
				// Runs every frame once the time reaches zero; EndGame returns early after the
				// first call.
				EndGame();
			}

			// Update game score
			ScoreManager.Instance.Set(timeScore, (int)(Time.time - startTime));

		}

		#endregion

		/// <summary>
		/// Each equip adds 1 to the sponsorship's score type and each removal subtracts 1, so the
		/// count follows how many are equipped.
		/// </summary>
		public void EquipSponsorship(Sponsorship s)
		{
			equippedSponsorships.Add(s);
			if (s.scoreType != null)
			{
				ScoreManager.Instance.Increment(s.scoreType);
			}
			SponsorshipAddedOrRemoved?.Invoke(s, true);
		}

		public void RemoveSponsorship(Sponsorship s)
		{
			// Remove drops only the first match; the score is decremented even if the sponsorship
			// was not equipped.
			equippedSponsorships.Remove(s);
			if (s.scoreType != null)
			{
				ScoreManager.Instance.Increment(s.scoreType, -1);
			}
			SponsorshipAddedOrRemoved?.Invoke(s, false);
		}

		public bool CheckSponsorship(Sponsorship s)
		{
			return equippedSponsorships.Contains(s);
		}

		public int GetSponsorsCount()
		{
			return equippedSponsorships.Count;
		}

		public void AddTime(float addedTime)
		{
			timeAvailable += addedTime;
		}

		public void StartGame()
		{
			// Begin alert
			countdown.Begin();

			// Set gameState to starting
			gameState = GameState.Starting;
		}

		/// <summary>
		/// startTime is recorded here, so elapsed time and the time score count from the end of the
		/// countdown, not from scene load.
		/// </summary>
		void AfterCountdown()
		{
			// Unpause time
			Time.timeScale = 1;

			// Change gameState to started
			gameState = GameState.Running;

			// Set start time
			startTime = Time.time;
		}

		/// <summary>
		/// Speed is taken from the curve without the 60 second clamp used in Update.
		/// </summary>
		public void ScrollBackWorld()
		{
			// Start parallax back up
			parallaxAnimator.speed = 1;

			// Reset speed
			// Get how much time passed
			float timeElapsed = Time.time - startTime;

			// Change speed following curve
			scrollSpeed = speedCurve.Evaluate(timeElapsed);

			worldGenerator.ScrollBackWorld();
		}

		/// <summary>
		/// Setting timeAvailable to 0 keeps Update on the end-game branch, which the state guard
		/// then makes a no-op.
		/// </summary>
		public void EndGame()
		{
			// Prevent from being called multiple times
			if (gameState == GameState.Ended) return;

			// Stop time
			timeAvailable = 0;
			Time.timeScale = 0;

			// Change gameState to ended
			gameState = GameState.Ended;

			// Save rounds played
			GlobalManager.Instance.IncrementRounds();

			Debug.Log(ScoreManager.Instance.Total + " | " + highscore);

			// Save highscore
			if (ScoreManager.Instance.Total > highscore)
            {
				PlayerPrefs.SetInt("Highscore", ScoreManager.Instance.Total);
				PlayerPrefs.Save();
            }

			// Show scoreboard
			canvasManager.ShowScoreboard();
		}

		public void StopScrolling()
		{
			scrollSpeed = 0;
			parallaxAnimator.speed = 0;
		}

		public void PlayAudioClip(AudioClip clip)
		{
			audioSource.PlayOneShot(clip);
		}
	}
}
