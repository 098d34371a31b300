/*
 * A popup that edits the book, start date and end date of a study activity series in place, then
 * reports the result through the BookSelected event. Each property setter writes its edit to the
 * series at once. OnInitialize records the original values so that Cancel can write them back.
 * Dates are held as ValidatedDate values and pushed into the series through ToDate and
 * SetCompletedDate.
 */
namespace PELVELIO.Presentation.ViewModels
{
	using System;
	using System.Collections.Generic;
	using Caliburn.PresentationFramework.Filters;
	using Domain.Models;
	using Utility;

	internal class BookSelectedEventArgs : EventArgs
	{
		public BookSelectedEventArgs( ActivitySeries activity)
		{
			Activity = activity;
		}

		public ActivitySeries Activity { get; private set; }
	}

	internal class JuniorYouthGroupBookPopupViewModel : ValidationViewModel
	{
		/// <summary>
		/// Cancel restores these values, so it relies on OnInitialize having run first.
		/// </summary>
		private DateTime? _initialStartDate;
		private DateTime? _initialEndDate;
		private ActivityType _initialType;

		private ValidatedDate _startDate = new ValidatedDate();
		public ActivitySeries StudyActivity { get; set; }

		public JuniorYouthGroupBookPopupViewModel( ActivitySeries activity)
		{
			StudyActivity = activity;

			ValidationEntity = activity;
		}

		public ActivityType Book
		{
			get
			{
				return StudyActivity.Type;
			}
			set
			{
				StudyActivity.Type = value;
				NotifyOfPropertyChange(() => Book);
			}
		}

		public override string DisplayName
		{
			get
			{
				return LocalResources.ActivityRes.EditStudyHistory;
			}
			set
			{
			}
		}

		public IEnumerable<ActivityType> BookOptions
		{
			get { return ActivityType.GetAllJuniorYouthBooks(); }
		}

		public ValidatedDate StartDate
		{
			get
			{
				return _startDate;
			}
			set
			{
				if(StudyActivity != null)
				{
					_startDate = value;
					// The series is updated before the validity check. An invalid date therefore
					// still reaches it, and the thrown ValidationException skips ValidateProperty.
					StudyActivity.StartDate = _startDate.ToDate();
					NotifyOfPropertyChange(() => StartDate);

					if(!_startDate.IsValid)
					{
						throw new ValidationException(LocalResources.GlobalRes.Err_InvalidStartDate);
					}

					ValidateProperty("StartDate");
				}
			}
		}

		private ValidatedDate _endDate = new ValidatedDate();
		public ValidatedDate EndDate
		{
			get
			{
				return _endDate;
			}
			set
			{
				if(StudyActivity != null)
				{
					_endDate = value;
					StudyActivity.SetCompletedDate(_endDate.ToDate());
					NotifyOfPropertyChange(() => EndDate);

					if(!_endDate.IsValid)
					{
						throw new ValidationException(LocalResources.GlobalRes.Err_InvalidEndDate);
					}

					ValidateProperty("EndDate");
				}
			}
		}

		protected override void OnInitialize()
		{
			_initialStartDate = StudyActivity.StartDate;
			_initialEndDate = StudyActivity.EndDate;
			_initialType = StudyActivity.Type;

			if(StudyActivity.StartDate != null)
			{
				// Going through the setter also writes the same date back to the series.
				StartDate = new ValidatedDate{ Year = StudyActivity.StartDate.Value.Year, 
					Month = StudyActivity.StartDate.Value.Month, Day = StudyActivity.StartDate.Value.Day};
			}

			if(StudyActivity.EndDate != null)
			{
				EndDate = new ValidatedDate{ Year = StudyActivity.EndDate.Value.Year, 
					Month = StudyActivity.EndDate.Value.Month, Day = StudyActivity.EndDate.Value.Day};
			}
		}

		[Dependencies("StartDate", "EndDate")]
		public void Edit()
		{
			// The event fires and the popup closes only when every validation passes; otherwise
			// the popup stays open with the series already edited.
			if (ValidateAll()) 
			{
				OnBookSelected(new BookSelectedEventArgs(StudyActivity));
				Close();
			}
				
		}

		public void Cancel()
		{
			StudyActivity.StartDate = _initialStartDate;
			StudyActivity.SetCompletedDate(_initialEndDate);
			StudyActivity.Type = _initialType;
			Close();
		}

		public event EventHandler<BookSelectedEventArgs> BookSelected;

		protected virtual void OnBookSelected( BookSelectedEventArgs e)
		{
			// Raising is skipped when no handler is subscribed.
			if (BookSelected != null)
			{
				BookSelected( this, e);
			}
		}
    }
}
