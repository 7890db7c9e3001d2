/*
 * Checks the rules behind the job tests by calling the game's own methods directly. A Game
 * supplies scenes, prefs and captured output, and wait commands let timed effects run out.
 */
using System;
using System.Linq;
using Example;
using MideLix.LD43.Data;
using MideLix.LD43.Gameplay;
using MideLix.LD43.Managers;
using MideLix.LD43.Obstacles;
using MideLix.LD43.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.Game;

namespace Tests
{
	/// <summary>The rules and branches the jobs rest on.</summary>
	public class RuleTests
	{
		/// <summary>
		/// Without playtesting, no answer, version 1000 and bad JSON all lead to the main menu.
		/// With playtesting, each answer shows its own dialog title, and a null serverInfo means no
		/// endpoint at all.
		/// </summary>
		[Theory]
		[InlineData(false, null, null)]
		[InlineData(false, "{\"gameVersion\": 1000}", null)]
		[InlineData(false, "not json", null)]
		[InlineData(true, null, "No Information")]
		[InlineData(true, "{\"isPlaytesting\": false}", "Playtesting Disabled")]
		[InlineData(true, "{\"isPlaytesting\": true, \"playtestingVersion\": 10000}", "WIP!")]
		[InlineData(true, "{\"isPlaytesting\": true, \"playtestingVersion\": 10001}", "Outdated")]
		public void GameCheck_ResultsAndVersions(bool playtesting, string serverInfo, string heading)
		{
			using var game = new Game(endpoint: serverInfo == null ? "" : Serve(serverInfo), playtesting: playtesting);
			string output = game.Do("wait 1", "show");
			if (heading == null) Assert.Contains("scene: Main Menu", output);
			else Assert.Contains("Title \"" + heading + "\"", output);
		}

		[Fact]
		public void ScoreManager_CountsTotalAndChanges()
		{
			using var game = new Game().ToPicker();
			var scores = Get<ScoreManager>();
			ScoreType drink = Get<GameManager>().sponsorsAvailable[0].scoreType;
			int changes = 0;
			scores.OnScoreChange += () => changes++;
			int total = scores.Total;

			// Setting a count to its current value raises no event. Increment to 1 is the first
			// event, Increment by 2 to 3 is the second, and Set 3 changes nothing, so there are
			// two events, and 3 counts at 150 add 450.
			scores.Set(drink, 0);
			Assert.Equal(0, changes);
			scores.Increment(drink);
			scores.Increment(drink, 2);
			scores.Set(drink, 3);
			Assert.Equal(2, changes);
			Assert.Equal(3, scores.GetCount(drink));
			Assert.Equal(total + 450, scores.Total);
			// Falling back to 0 removes the type from the nonzero list.
			scores.Increment(drink, -3);
			Assert.DoesNotContain(drink, scores.CurrentNonzeroScores);

			scores.Increment(drink);
			// StartGame resets every count, so the total returns to 0.
			Get<GameManager>().StartGame();
			Assert.Equal(0, scores.Total);
		}

		[Fact]
		public void DialogManager_StacksDialogsAndSelections()
		{
			using var game = new Game();
			game.Do("wait 1");
			GameObject play = Host.Find("Play"), credits = Host.Find("Credits"), first = new GameObject("First"), second = new GameObject("Second");
			// StoreButton before OpenDialog records what to reselect, and each UICancel closes the
			// top dialog and reselects the button stored with it.
			DialogManager.StoreButton(play);
			DialogManager.OpenDialog(first);
			DialogManager.StoreButton(credits);
			DialogManager.OpenDialog(second);
			Assert.Equal(2, DialogManager.GetDialogCount());

			game.Do("press UICancel");
			Assert.False(second.activeSelf);
			Assert.True(first.activeSelf);
			Assert.Equal(credits, EventSystem.current.currentSelectedGameObject);
			game.Do("press UICancel");
			Assert.Equal(play, EventSystem.current.currentSelectedGameObject);
			Assert.Equal(0, DialogManager.GetDialogCount());
			// With the stack empty, closing again throws.
			Assert.Throws<ArgumentOutOfRangeException>(() => DialogManager.CloseDialog(first));
		}

		[Fact]
		public void PlayerDebuff_DoesNotStackAndRecovers()
		{
			using var game = new Game().Run();
			var debuff = Get<PlayerDebuff>();
			var movement = Get<PlayerMovement>();
			// Applied twice, the slow does not stack: speed goes from 5 to 2.5, not 1.25, and is
			// back to 5 after 1.1 seconds.
			debuff.ApplySlowEffect(2, 1);
			debuff.ApplySlowEffect(2, 1);
			Assert.Equal(2.5f, movement.speed);
			game.Do("wait 1.1");
			Assert.Equal(5, movement.speed);
			Assert.False(debuff.isSlowed);

			debuff.isInvincible = true;
			debuff.ApplyStunEffect(1, false);
			Assert.False(debuff.isStunned);
			debuff.isInvincible = false;
			movement.jumping = true;
			// A stun cancels a jump and zeroes speed and jump force. A second stun while stunned
			// plays no second Slip, which is counted over all output so far.
			debuff.ApplyStunEffect(1, false);
			Assert.False(movement.jumping);
			Assert.Equal(0, movement.speed);
			Assert.Equal(0, movement.jumpingForce);
			debuff.ApplyStunEffect(1, false);
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(game.Output, "sound: Slip"));
			game.Do("wait 1.1");
			Assert.Equal(9, movement.jumpingForce);
			Assert.Equal(5, movement.speed);
			Assert.False(debuff.isStunned);

			// A 0.5 second slow that ends inside a 1 second stun must not restore speed, so 0.6
			// seconds in both values stay at 0.
			debuff.ApplySlowEffect(2, 0.5f);
			debuff.ApplyStunEffect(1, false);
			game.Do("wait 0.6");
			Assert.Equal(0, movement.speed);
			Assert.Equal(0, movement.jumpingForce);
		}

		[Fact]
		public void SponsorGrid_WrapsRowsAndCountsRounds()
		{
			using var game = new Game("RoundsPlayed=2").ToPicker();
			string Selected() => EventSystem.current.currentSelectedGameObject.GetComponentInChildren<TMP_Text>().text;
			// Each move is paired with the label expected after it. Right from Sticker Co reaches
			// Energy Drink and up from Sticker Co reaches Confirm.
			var steps = new[] { ("down", "Sticker Co"), ("right", "Energy Drink"), ("left", "Sticker Co"), ("down", "Night Owl"), ("left", "Spark Power"), ("down", "Confirm"), ("up", "Night Owl"), ("up", "Sticker Co"), ("up", "Confirm") };
			foreach (var (direction, label) in steps)
			{
				game.Do("move " + direction);
				Assert.Equal(label, Selected());
			}
			// After two rounds Night Owl is one round short, and the text uses the singular word.
			Assert.Contains("Play 1 more round to attract", game.Do("hover Night Owl", "show"));
			Assert.Contains("THE MORE YOU PLAY", game.Do("hover Confirm", "show"));
		}

		[Fact]
		public void World_SpawnsRooftopsWithGapsAndKeepsFour()
		{
			using var game = new Game().Run();
			game.Do("wait 20");
			var parts = Get<WorldGenerator>().transform.Cast<Transform>().ToList();
			Assert.Equal(4, parts.Count);
			for (int i = 1; i < parts.Count; i++)
			{
				// The gap between neighbours' edges comes from their centres and half widths.
				// Centres 0 and 8 with widths 6 and 4 give 8 - 2 - 0 - 3 = 3, which lies inside
				// 2.5 to 4.5.
				float gap = parts[i].localPosition.x - parts[i].GetComponent<SpriteRenderer>().size.x / 2
					- parts[i - 1].localPosition.x - parts[i - 1].GetComponent<SpriteRenderer>().size.x / 2;
				Assert.InRange(gap, 2.5f, 4.5f);
			}
			Assert.True(parts[1].position.x > -3);
			// At least one part must carry a cloned child.
			Assert.Contains(parts.SelectMany(p => p.Cast<Transform>()), t => t.name.EndsWith("(Clone)"));
		}

		[Fact]
		public void TimeLeft_ShowsMinutesSecondsAndMilliseconds()
		{
			using var game = new Game().ToPicker();
			var canvas = Get<CanvasManager>();
			// 75.5 seconds shows 01:15.500, while 3605 seconds, which is 60 minutes and 5 seconds,
			// shows 00:05.000, so minutes wrap at 60.
			canvas.UpdateTimeLeft(75.5f);
			Assert.Contains("Time Left \"01:15.500\"", game.Do("show"));
			canvas.UpdateTimeLeft(3605);
			Assert.Contains("Time Left \"00:05.000\"", game.Do("show"));
		}

		[Fact]
		public void PlayerPrefsBool_ReadsOnlyOneAsTrue()
		{
			using var game = new Game("Two=2 Zero=0");
			// Only a stored 1 reads as true: 2 and 0 are false even with a true default, and the
			// default applies only to a missing key.
			MideLix.Helpers.PlayerPrefs.SetBool("On", true);
			Assert.True(MideLix.Helpers.PlayerPrefs.GetBool("On"));
			Assert.False(MideLix.Helpers.PlayerPrefs.GetBool("Two"));
			Assert.False(MideLix.Helpers.PlayerPrefs.GetBool("Two", true));
			Assert.False(MideLix.Helpers.PlayerPrefs.GetBool("Zero", true));
			Assert.False(MideLix.Helpers.PlayerPrefs.GetBool("Missing"));
			Assert.True(MideLix.Helpers.PlayerPrefs.GetBool("Missing", true));
		}

		[Fact]
		public void SponsorshipScoreTypeAndOverlays()
		{
			using var game = new Game("RoundsPlayed=1").ToPicker();
			var sponsors = Get<GameManager>().sponsorsAvailable;
			// After one round sponsor 4 is unlocked, while sponsor 5 needs two more rounds, three
			// in all.
			Assert.True(sponsors[4].CheckIfUnlocked());
			Assert.False(sponsors[5].CheckIfUnlocked());
			GlobalManager.Instance.IncrementRounds();
			GlobalManager.Instance.IncrementRounds();
			Assert.True(sponsors[5].CheckIfUnlocked());

			// Three counts of the first sponsor's score type are worth 450, at 150 each.
			Assert.Equal(450, sponsors[0].scoreType.GetValue(3));
			Sprite run = Get<PlayerController>().GetComponent<SpriteRenderer>().sprite;
			// Only Hat Hut has an overlay for the running sprite, and an unknown sprite gets none.
			Assert.Equal("Hat Run", sponsors[3].overlays.GetOverlayFor(run).name);
			Assert.Null(sponsors[3].overlays.GetOverlayFor(new Sprite()));
			Assert.Null(sponsors[0].overlays.GetOverlayFor(run));
		}

		[Fact]
		public void PlayerMovement_JumpsFromRoofsFacesAndYieldsToPossession()
		{
			using var game = new Game().Run();
			var movement = Get<PlayerMovement>();
			var body = movement.GetComponent<Rigidbody2D>();
			// A jump gives an upward velocity above 8, a second press while rising lowers it, and
			// within 1.5 seconds the jump has ended.
			game.Do("press Action-Jump");
			Assert.True(movement.jumping);
			Assert.True(body.velocity.y > 8);
			game.Do("wait 0.3");
			float rising = body.velocity.y;
			game.Do("press Action-Jump");
			Assert.True(body.velocity.y < rising);
			game.Do("wait 1.5");
			Assert.False(movement.jumping);

			// Holding left turns the player to face left with an x velocity of -5.
			game.Do("hold Move -1");
			Assert.Equal(-1, movement.transform.localScale.x);
			Assert.Equal(-5, body.velocity.x);
			// While possessed, movement input leaves a set velocity of 7 untouched.
			Get<PlayerDebuff>().isPossessed = true;
			body.velocity = new Vector2(7, 0);
			game.Do("hold Move 1");
			Assert.Equal(7, body.velocity.x);
		}
	}
}
