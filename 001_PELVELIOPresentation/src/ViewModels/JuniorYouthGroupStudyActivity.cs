/*
 * Wraps an activity series as a read-only row for a junior youth group's study history. It formats
 * the book name, the start and end months, and the participant count for display.
 */
namespace PELVELIO.Presentation.ViewModels
{
	using Domain.Models;
	using LocalResources;

	internal class JuniorYouthGroupStudyActivity : SimpleViewModel
	{
		private readonly ActivitySeries _activity;

		public JuniorYouthGroupStudyActivity(ActivitySeries activity)
		{
			_activity = activity;
		}

		public ActivitySeries Activity
		{
			get
			{
				return _activity;
			}

			set
			{
			}
		}

		public string Book
		{
			get
			{
				return Activity.Type.FullName;
			}
		}

		public string StartedDate
		{
			get
			{
				return Activity.StartDate == null ? null : Activity.StartDate.Value.ToString("MMM yyyy");
			}
		}

		public string CompletedDate
		{
			get
			{
				return Activity.EndDate == null ? null : Activity.EndDate.Value.ToString("MMM yyyy");
			}
		}

		public int NumParticipants
		{
			get
			{
				return Activity.Participation.Count;
			}
		}

		public string BookAndDate
		{
			get
			{
				string bookAndDate;

				if(Activity.IsCompleted)
				{
					// A completed series shows the book with its end month in parentheses, or just
					// the book name when it has no end date. A series that is not completed is
					// labelled as the current book.
					bookAndDate = string.IsNullOrEmpty(CompletedDate) ? Book : string.Format("{0}     ({1})", Book, CompletedDate);
				}
				else
				{
					bookAndDate = string.Format("{0}     ({1})", Book, ActivityRes.CurrentBook);
				}

				return bookAndDate;
			}
		}

		public string Open
		{
			get
			{
				return GlobalRes.Open;
			}
		}

		/// <summary>
		/// Equality and hashing follow the wrapped series, so two wrappers of the same series count
		/// as one item.
		/// </summary>
		public override bool Equals(object obj)
		{
			var nodeObj = obj as JuniorYouthGroupStudyActivity;

			return nodeObj != null && nodeObj.Activity.Equals(Activity);
		}

		public override int GetHashCode()
		{
			return Activity.GetHashCode();
		}
	}
}
