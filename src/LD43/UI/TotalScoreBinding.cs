/*
 * Shows ScoreManager's total as a dollar amount in the attached TextMeshProUGUI. It refreshes once
 * in Start and then on every score change until destroyed.
 */
using TMPro;
using UnityEngine;
using MideLix.LD43.Managers;

namespace MideLix.LD43.UI
{

	/// <summary> This behaviour binds its text to the player's total money count. </summary>
	[RequireComponent( typeof( TextMeshProUGUI ) )]
	public class TotalScoreBinding : MonoBehaviour
	{
		private TextMeshProUGUI text;

		[JetBrains.Annotations.UsedImplicitly]
		void Start()
		{
			text = GetComponent< TextMeshProUGUI >();
			ScoreManager.Instance.OnScoreChange += UpdateTotal;
			UpdateTotal();
		}

        [JetBrains.Annotations.UsedImplicitly]
        void OnDestroy()
		{
			ScoreManager.Instance.OnScoreChange -= UpdateTotal;
		}

		private void UpdateTotal()
		{
			// A total of 250 displays as $250.
			text.text = $"${ScoreManager.Instance.Total}";
		}
	}
}
