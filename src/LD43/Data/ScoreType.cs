using UnityEngine;

namespace MideLix.LD43.Data
{
	/// <summary>
	/// A kind of money on the scoreboard. GameManager counts seconds with one; an equipped sponsorship
	/// counts 1 with its own.
	/// </summary>
	public class ScoreType : ScriptableObject
	{
		[SerializeField]
		bool displayCount;
		[SerializeField]
		int valuePerCount;

		public bool DisplayCount => displayCount;

		public int GetValue(int count)
		{
			return count * valuePerCount;
		}
	}
}
