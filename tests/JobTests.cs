/*
 * Plays each feature end to end through text commands, asserting on the printed output, on live
 * objects found with Get and on the prefs file. Each test owns its Game, and ToPicker or Run bring
 * it to the sponsor picker or into a running round first. The numbers agree across tests: time
 * scores $10 per second, so a 30 second round is worth $300, and one Energy Drink count adds $150.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MideLix.LD43.Gameplay;
using MideLix.LD43.Managers;
using MideLix.LD43.Obstacles;
using MideLix.Shipyard.Helpers;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;
using static Tests.Game;

namespace Tests
{
	/// <summary>One test a job of ../shared/JOBS.md, played through the example.</summary>
	public class JobTests
	{
		[Fact]
		public void LaunchCheck_UpdateDialogOpensThePageAndContinuesToTheMenu()
		{
			// A served gameVersion of 1001 raises the update dialog, while RuleTests shows that
			// 1000 goes straight to the menu.
			using var game = new Game(endpoint: Serve("{\"gameVersion\": 1001}"));
			Assert.Contains("Title \"Update Available!\"", game.Do("wait 0.1", "show"));
			Assert.Contains("url: http://studio.example/games/", game.Do("click Game Page"));
			Assert.Contains("scene: Main Menu", game.Do("click Continue", "wait 1"));
		}

		[Fact]
		public void MainMenu_ShowsHighscoreKeepsTogglesAndPlays()
		{
			using var game = new Game("Highscore=700");
			Assert.Contains("Highscore \"High - $700\"", game.Do("wait 1", "show"));
			// Music off shows as the mixer's MusicVolume being set to -80.
			Assert.Contains("mixer: MusicVolume = -80", game.Do("click Music"));
			Assert.Contains("Music [Music Off]", game.Do("show"));
			Assert.Contains("Close (selected)", game.Do("click Credits", "show"));
			string closed = game.Do("press UICancel", "show");
			Assert.DoesNotContain("Credits Dialog", closed);
			Assert.Contains("selected: Credits", closed);

			game.Do("click Play");
			// Time freezes as soon as Play is clicked, before the Game scene is reported as
			// loaded.
			Assert.Equal(0, Time.timeScale);
			Assert.Contains("scene: Game", game.Do("wait 1"));
			// A second Game on the same prefs file shows that the toggle was saved. It does not
			// own the file, so only the first Game deletes it, once both are disposed.
			using var again = new Game(prefsFile: game.PrefsFile);
			Assert.Contains("Music [Music Off]", again.Do("wait 1", "show"));
		}

		[Fact]
		public void MainMenu_OtherButtons()
		{
			using var game = new Game("Highscore=700");
			game.Do("wait 1");
			Assert.Contains("sound: Hover", game.Do("hover Website"));
			Assert.Contains("url: http://studio.example/", game.Do("click Website"));
			Assert.Contains("Highscore \"High - $0\"", game.Do("click Reset Highscore", "show"));
			Assert.Equal(0, PlayerPrefs.GetInt("Highscore", -1));
			// Two clicks plus 5.9 seconds give one Videogames sound, and a click 6.1 seconds after
			// the first plays it again, so repeat clicks are ignored for a span that ends
			// somewhere in between.
			Assert.Single(Regex.Matches(game.Do("click Videogames", "click Videogames", "wait 5.9"), "sound: Videogames"));
			Assert.Contains("sound: Videogames", game.Do("wait 0.2", "click Videogames"));
			// Forty instant clicks must play between one and twenty voices.
			int voices = Regex.Matches(game.Do(Enumerable.Repeat("click Play The Videogame", 40).ToArray()), "sound: Play The Videogame").Count;
			Assert.InRange(voices, 1, 20);
			Assert.Contains("quit", game.Do("click Exit"));
			Assert.True(EngineHost.HasQuit);
		}

		[Fact]
		public void SponsorPicker_LocksTogglesExplainsAndConfirms()
		{
			using var game = new Game("RoundsPlayed=1").ToPicker();
			string picker = game.Do("show");
			// After one round, six sponsor buttons show and exactly one has the half-transparent
			// locked border.
			Assert.Equal(6, Regex.Matches(picker, "Sponsor Button").Count);
			Assert.Single(Regex.Matches(picker, @"\[Locked Border\] alpha=0.5"));
			Assert.Contains("sound: Denied", game.Do("click Night Owl"));
			// Here Night Owl needs 2 more rounds, and RuleTests expects 1 more with
			// RoundsPlayed=2, so it unlocks at three rounds.
			Assert.Contains("Play 2 more rounds to attract this sponsor!", game.Do("hover Night Owl", "show"));
			Assert.Contains("Live wires and angry fans", game.Do("hover Spark Power", "show"));

			Assert.Contains("sound: Stamp", game.Do("click Energy Drink"));
			string taken = game.Do("show");
			// Taking a sponsor switches the hero picture to Hero 1 and records one count of the
			// first available sponsor's score type, and a second click undoes both.
			Assert.Contains("Hero [Hero 1]", taken);
			Assert.Single(Regex.Matches(taken, "Checkmark"));
			Assert.Equal(1, Get<GameManager>().GetSponsorsCount());
			Assert.Equal(1, Get<ScoreManager>().GetCount(Get<GameManager>().sponsorsAvailable[0].scoreType));
			Assert.Contains("Hero [Hero 0]", game.Do("click Energy Drink", "show"));
			Assert.Equal(0, Get<GameManager>().GetSponsorsCount());

			// Confirm starts the countdown, heard as the Three sound, and sets the state to
			// Starting.
			Assert.Contains("sound: Three", game.Do("click Confirm"));
			Assert.Equal(GameState.Starting, Get<GameManager>().gameState);
		}

		[Fact]
		public void Countdown_CountsWhistlesThenTimeRuns()
		{
			using var game = new Game().ToPicker();
			// Action-Flex confirms just as Confirm does. At 2.5 seconds into the countdown time is
			// still frozen, and by 3.2 seconds it runs.
			string output = game.Do("press Action-Flex", "wait 2.5");
			Assert.Equal(0, Time.timeScale);
			output += game.Do("wait 0.7");
			// Each sound must be found, and the output indexes must rise in this order, e.g. 10,
			// 40, 70, 100. The output also serves as the failure message.
			int[] order = new[] { "Three", "Two", "One", "Whistle" }.Select(s => output.IndexOf("sound: " + s)).ToArray();
			Assert.True(order.All(i => i >= 0) && order.SequenceEqual(order.OrderBy(i => i)), output);
			Assert.Equal(GameState.Running, Get<GameManager>().gameState);
			Assert.Equal(1, Time.timeScale);
		}

		[Fact]
		public void Run_ScrollsRunsCountsDownAndEnds()
		{
			using var game = new Game().Run();
			var player = Get<PlayerController>().transform;
			float x = player.position.x;
			// Half a second of holding right moves the player more than 2 units, while the world
			// generator scrolls left past -1.
			game.Do("hold Move 1", "wait 0.5");
			Assert.True(player.position.x > x + 2);
			Assert.True(Get<WorldGenerator>().transform.position.x < -1);
			// About half a second into a 30 second round, and after a second the total is 10, the
			// time score for one second.
			Assert.Contains("Time Left \"00:29.", game.Do("show"));
			game.Do("wait 0.5");
			Assert.Equal(10, Get<ScoreManager>().Total);

			// Waiting out the round stops the clock at zero and freezes time. It saves one round
			// played and a highscore of 300, which is 30 seconds at 10 each.
			string end = game.Do("wait 30", "show");
			Assert.Contains("Time Left \"00:00.000\"", end);
			Assert.Contains("Scoreboard", end);
			Assert.Equal(GameState.Ended, Get<GameManager>().gameState);
			Assert.Equal(0, Time.timeScale);
			Assert.Contains("RoundsPlayed=1", File.ReadAllText(game.PrefsFile));
			Assert.Contains("Highscore=300", File.ReadAllText(game.PrefsFile));
		}

		[Fact]
		public void Run_ClockFallAndRespawn()
		{
			using var game = new Game().Run();
			var manager = Get<GameManager>();
			var camera = Camera.main.transform;
			string before = game.Do("show");
			game.Do("click Clock");
			Assert.True(float.Parse(Regex.Match(game.Do("show"), @"Time Left ""00:(\d+\.\d+)""").Groups[1].Value) > 33);

			// A fall stops scrolling and moves the camera off zero. Over the next 0.6 seconds the
			// world stays put and the camera returns to zero.
			game.Do("click Fall");
			Assert.Equal(0, manager.scrollSpeed);
			Assert.NotEqual(0, camera.position.x);
			float world = Get<WorldGenerator>().transform.position.x;
			game.Do("wait 0.6");
			Assert.Equal(world, Get<WorldGenerator>().transform.position.x);
			Assert.Equal(Vector3.zero.ToString(), camera.position.ToString());

			// Respawn restores a scroll speed above 3 and at once shifts the world more than 5.9
			// units left, with no wait in between.
			game.Do("click Respawn");
			Assert.True(manager.scrollSpeed > 3);
			Assert.True(Get<WorldGenerator>().transform.position.x < world - 5.9f);
		}

		[Fact]
		public void SponsorshipEffects_ApplyWhenTheRunStarts()
		{
			// Three rounds unlock every sponsor, Night Owl included. With these five taken, speed
			// and speedMax start at 3.5 instead of the speed 5 seen in unsponsored runs.
			using var game = new Game("RoundsPlayed=3").Run("Energy Drink", "Ghost Tours", "Sticker Co", "Hat Hut", "Night Owl");
			var movement = Get<PlayerMovement>();
			Assert.Equal(3.5f, movement.speedMax);
			Assert.Equal(3.5f, movement.speed);
			Assert.True(Get<PostProcessVolume>().enabled);
			string run = game.Do("show");
			Assert.Contains("Sticker Picture(Clone) [Sticker]", run);
			Assert.Contains("Hat Hut [Hat Run]", run);

			Get<PlayerController>().GetComponent<SpriteRenderer>().sprite = new Sprite { name = "Slide" };
			Assert.Matches(@"\n  Hat Hut at", game.Do("wait 0.1", "show"));

			var debuff = Get<PlayerDebuff>();
			var body = debuff.GetComponent<Rigidbody2D>();
			bool pushed = false;
			// Steps frames directly, up to 300 of them, until the debuff is possessed and the body
			// is pushed sideways; the fixed seed makes the frame where this happens repeat.
			for (int i = 0; i < 300 && !pushed; i++)
			{
				EngineHost.Frame();
				pushed = debuff.isPossessed && body.velocity.x != 0;
			}
			Assert.True(pushed);
			string later = game.Do("wait 3", "show");
			Assert.Contains("Night Owl Billboard", later);
			// Three seconds later Night Owl billboards have appeared and at most one plain
			// billboard is left.
			Assert.True(Regex.Matches(later, @"Plain Billboard \[").Count <= 1);
		}

		[Fact]
		public void Obstacles_TripShockSlowAndChaseWhereSponsored()
		{
			using var game = new Game("RoundsPlayed=1").Run("Spark Power");
			var player = Get<PlayerController>();
			var movement = Get<PlayerMovement>();
			var animator = player.GetComponent<Animator>();
			// Clones a template at the player's position, dx units ahead.
			GameObject Drop(string name, float dx = 0) => Object.Instantiate(Template(name), player.transform.position + new Vector3(dx, 0, 0), Quaternion.identity);

			var peel = Drop("Banana Peel");
			string trip = game.Do("wait 0.1");
			// The peel trips the player: speed drops to 0 and the peel flips, and 1.5 seconds
			// later speed is back to 5.
			Assert.True(trip.Contains("sound: Slip"), trip);
			Assert.True(animator.GetBool("IsTripped"));
			Assert.Equal(0, movement.speed);
			Assert.Equal("Flipped", peel.GetComponent<Animator>().State);
			game.Do("wait 1.5");
			Assert.Equal(5, movement.speed);
			Assert.False(animator.GetBool("IsTripped"));

			Drop("Live Wire");
			game.Do("wait 0.1");
			// Spark Power is taken, so the wire shocks the player, and the next test checks that
			// without it the wire does not.
			Assert.True(animator.GetBool("IsElectrocuted"));
			game.Do("wait 1.5");

			var puddle = Drop("Puddle");
			Assert.Contains("sound: Splash", game.Do("wait 0.1"));
			// The puddle halves speed from 5 to 2.5 and swaps its own sprite for one whose name
			// starts with "Puddle ".
			Assert.Equal(2.5f, movement.speed);
			Assert.StartsWith("Puddle ", puddle.GetComponent<SpriteRenderer>().sprite.name);

			// Placed 3 units ahead at y -0.7, the fan shouts, moves toward the player with a
			// negative x velocity and faces left with localScale.x of -1.
			var fan = Drop("Angry Fan", 3);
			fan.transform.position = new Vector3(fan.transform.position.x, -0.7f, 0);
			Assert.Contains("sound: Fan Shout", game.Do("wait 0.1"));
			Assert.True(fan.GetComponent<Rigidbody2D>().velocity.x < 0);
			Assert.Equal(-1, fan.transform.localScale.x);

			// Moved to x 500, the fan starts falling within 0.2 seconds: its collider becomes a
			// trigger and it drops below y -0.8.
			fan.transform.position = new Vector3(500, -0.7f, 0);
			game.Do("wait 0.2");
			Assert.True(fan.GetComponent<FallOutOfBuildingObstacle>().fallingToDoom);
			Assert.True(fan.GetComponent<BoxCollider2D>().isTrigger);
			Assert.True(fan.transform.position.y < -0.8f);
			Assert.DoesNotContain("Spot", game.Do("show"));
		}

		[Fact]
		public void Obstacles_UnsponsoredOnesStayStill()
		{
			// Without a sponsor, the wire at the player's position leaves speed at 5 and the fan
			// stays kinematic and still.
			using var game = new Game().Run();
			var player = Get<PlayerController>();
			Object.Instantiate(Template("Live Wire"), player.transform.position, Quaternion.identity);
			var fan = Object.Instantiate(Template("Angry Fan"), player.transform.position + new Vector3(3, -0.2f, 0), Quaternion.identity);
			Object.Instantiate(Template("Puddle"), fan.transform.position, Quaternion.identity);
			game.Do("wait 0.2");
			Assert.Equal(5, player.GetComponent<PlayerMovement>().speed);
			Assert.False(player.GetComponent<Animator>().GetBool("IsElectrocuted"));
			Assert.Equal(RigidbodyType2D.Kinematic, fan.GetComponent<Rigidbody2D>().bodyType);
			Assert.Equal(0, fan.GetComponent<Rigidbody2D>().velocity.x);
		}

		[Fact]
		public void PauseMenu_PausesResumesTogglesRestartsAndQuits()
		{
			using var game = new Game().Run();
			// Pausing selects Resume and freezes time, and a second Action-Pause closes the panel
			// and restores a time scale of 1.
			Assert.Contains("Resume (selected)", game.Do("press Action-Pause", "show"));
			Assert.True(Get<GameManager>().isPaused);
			Assert.Equal(0, Time.timeScale);
			Assert.Contains("mixer: SFXVolume = -80", game.Do("click Sound"));
			Assert.Contains("Sound [Sound Off]", game.Do("show"));
			Assert.DoesNotContain("Pause Panel", game.Do("press Action-Pause", "show"));
			Assert.Equal(1, Time.timeScale);

			Assert.Contains("scene: Game", game.Do("press Action-Pause", "click Restart", "wait 1"));
			Assert.Contains("scene: Main Menu", game.Do("press Action-Pause", "click Quit To Menu", "wait 1"));
			game.ToPicker();
			Assert.Contains("quit", game.Do("press Action-Pause", "click Quit Game"));
		}

		[Fact]
		public void Scoreboard_RowsTotalAndReplay()
		{
			using var game = new Game().Run("Energy Drink");
			string board = game.Do("wait 31", "show");
			// Time counts 30 times at $300 and Energy Drink once at $150 with its count text off,
			// so the two rows total 300 + 150 = 450.
			Assert.Contains("Label \"Time\"\n        Count \"x30\"\n        Value \"$300\"", board);
			Assert.Contains("Label \"Energy Drink\"\n        Count \"x1\" (TextMeshProUGUI off)\n        Value \"$150\"", board);
			Assert.Equal(2, Regex.Matches(board, "Score Row").Count);
			Assert.Contains("Total \"$450\"", board);
			Assert.Contains("selected: Replay", board);
			Assert.Contains("scene: Game", game.Do("click Replay", "wait 0.1"));
		}

		[Fact]
		public void GlyphsCursorAndPressHandler()
		{
			using var game = new Game();
			// A press marked joystick switches the glyphs to the pad set, and a plain press
			// switches them back to keys.
			Assert.Contains("Glyph [Pad Glyph]", game.Do("wait 1", "press UICancel joystick", "show"));
			game.ToPicker();
			Assert.Contains("Jump Glyph [Pad Jump Glyph]", game.Do("press Action-Jump joystick", "show"));
			Assert.Contains("Jump Glyph [Key Jump Glyph]", game.Do("press Action-Jump", "show"));
			// Mouse input moves the game cursor to that point and hides the system cursor.
			game.Do("mouse 120 80");
			Assert.Equal(new Vector3(120, 80, 0).ToString(), Get<GameCursor>().transform.position.ToString());
			Assert.False(Cursor.visible);
			Assert.Contains("url: http://studio.example/", game.Do("click Studio Link"));
			// The skyline picture is picked at random, so only its name pattern is checked.
			Assert.Matches(@"Random Picture \[Skyline \w+\]", game.Do("show"));
		}
	}
}
