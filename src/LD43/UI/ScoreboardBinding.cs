/*
 * Keeps one row per score type in the scoreboard. ScoreboardBinding gathers its child rows by
 * type. On enable and on every score change, it instantiates a row from the template for each
 * nonzero score type that lacks one. Each ScoreRowBinding shows its type's name, count and value
 * and refreshes on every score change. Rows are never removed.
 */
using TMPro;
using UnityEngine;
using MideLix.LD43.Managers;

namespace MideLix.LD43.UI
{
	/// <summary> This behaviour lists the counts of money points in the player scoreboard. </summary>
	public class ScoreboardBinding : MonoBehaviour
	{
		[SerializeField] private ScoreRowBinding _rowTemplate;

		[JetBrains.Annotations.UsedImplicitly]
		void Start()
		{
			ScoreManager.Instance.OnScoreChange += UpdateScoreRows;
		}

        [JetBrains.Annotations.UsedImplicitly]
        private void OnEnable()
        {
            UpdateScoreRows();
        }

        [JetBrains.Annotations.UsedImplicitly]
        void OnDestroy()
		{
			ScoreManager.Instance.OnScoreChange -= UpdateScoreRows;
		}

		private void UpdateScoreRows()
		{
			var components = new System.Collections.Generic.Dictionary< Data.ScoreType, ScoreRowBinding >();
			foreach( Transform transformChild in transform )
			{
				var binding = transformChild.GetComponent< ScoreRowBinding >();
				// Every child must carry a ScoreRowBinding; if two share a type, the later child
				// wins.
				components[ binding.Type ] = binding;
			}

			foreach( var scoreType in ScoreManager.Instance.CurrentNonzeroScores )
			{
				if( components.ContainsKey( scoreType ) )
					continue;

				var binding = Instantiate( _rowTemplate, transform );
				// Setting Type binds at once, so the new row shows values before its own Start
				// subscribes.
				binding.Type = scoreType;
			}
		}
	}

	/// <summary>
	/// This behaviour binds a label and a player scoreboard row to a specified score type.
	/// </summary>
	public class ScoreRowBinding : MonoBehaviour
	{
		[SerializeField] private Data.ScoreType _type;
		[SerializeField] private TMP_Text       _label;
		[SerializeField] private TMP_Text       _count;
		[SerializeField] private TMP_Text       _value;

		public Data.ScoreType Type
		{
			get { return _type; }
			set
			{
				_type = value;
				BindType();
			}
		}

		[JetBrains.Annotations.UsedImplicitly]
		void Start()
		{
			ScoreManager.Instance.OnScoreChange += UpdateValue;

			BindType();
		}

		[JetBrains.Annotations.UsedImplicitly]
		void OnDestroy()
		{
			ScoreManager.Instance.OnScoreChange -= UpdateValue;
		}

		private void BindType()
		{
			// A row without a type, such as an unassigned template, is left unfilled.
			if( _type == null )
				return;

			_count.enabled = _type.DisplayCount;
			_label.text = _type.name;
			UpdateValue();
		}

		private void UpdateValue()
		{
			var count = ScoreManager.Instance.GetCount( _type );
			var value = _type.GetValue( count );
			// For a count of 3 this shows x3, and the value text is $ followed by the type's
			// GetValue(3).
			_count.text = $"x{count}";
			_value.text = "$" + value;
		}
	}
}
