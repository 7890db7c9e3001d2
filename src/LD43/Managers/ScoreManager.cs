/*
 * Keeps a count per score type for the current game and reports a weighted total, where each
 * type's GetValue turns its count into points. Every write goes through Set, which raises
 * OnScoreChange only when a count actually changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MideLix.LD43.Data;

namespace MideLix.LD43.Managers
{
    public class ScoreManager : SingletonBehaviour<ScoreManager>
    {
	    public IEnumerable<ScoreType> CurrentNonzeroScores => from pair in _values where pair.Value > 0 select pair.Key;
	    public int Total => GameManager.Instance.gameState == GameState.Starting
			    ? 0
			    : (from pair in _values select pair.Key.GetValue(pair.Value)).Sum();

	    public event Action OnScoreChange;

		public void Increment(ScoreType type, int amount = 1)
		{
			if (_values.TryGetValue(type, out var currentAmount))
				Set(type, currentAmount + amount);
			else
				Set(type, amount);
		}

		public void Set(ScoreType type, int amount)
		{
			_values.TryGetValue(type, out var oldAmount);
			// A missing type reads as 0, so Set(type, 0) on an unseen type stores nothing and
			// raises no event.
			if (amount == oldAmount) return;
			_values[type] = amount;
			OnScoreChange?.Invoke();
		}

		public int GetCount(ScoreType type)
		{
			return _values.TryGetValue(type, out var storedAmount) ? storedAmount : 0;
		}

		readonly Dictionary<ScoreType, int> _values = new Dictionary<ScoreType, int>();
    }
}
