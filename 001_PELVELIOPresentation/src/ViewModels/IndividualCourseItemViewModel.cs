/*
 * Shows one individual's standing in one activity type as a course row. Completion and its date
 * come from that individual's participations of the type that are not dropped. Every getter
 * re-queries those participations, sorted by completion date, and reads the last one. Setting
 * IsCompleted changes the data only when none of those participations belongs to an activity
 * series; in that case it adds or removes a participation directly.
 */
namespace PELVELIO.Presentation.ViewModels
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using Domain.Models;
	using LocalResources;

	internal class IndividualCourseItemViewModel : SimpleViewModel
	{
		private readonly Individual _individual;
		private readonly ActivityType _activityType;

		public IndividualCourseItemViewModel(Individual individual, ActivityType activityType)
		{
			if(individual == null)
			{
				throw new ArgumentNullException("individual");
			}

			if(activityType == null)
			{
				throw new ArgumentNullException("activityType");
			}

			_individual = individual;
			_activityType = activityType;
		}

		public bool IsCompleted
		{
			get
			{
				var participation = GetAllValidParticipations().LastOrDefault();

				return participation != null && participation.IsCompleted;
			}
			set
			{
				// Participations tied to a series are left alone here, but both change
				// notifications still fire either way.
				if(!HasAssociatedActivity)
				{
					SetParticipationCompletion(value);
				}

				NotifyOfPropertyChange(() => IsCompleted);
				NotifyOfPropertyChange(() => DateCompleted);
			}
		}

		public bool HasAssociatedActivity
		{
			get
			{
				return GetAllValidParticipations().Where(x => x.ActivitySeries != null).Count() > 0;
			}
		}

		public string ShortName
		{
			get { return _activityType.ShortName; }
		}

		public string FullName
		{
			get { return _activityType.FullName; }
		}

		public string DateCompleted
		{
			get
			{
				var completedEvent = GetAllValidParticipations().LastOrDefault();

				if(completedEvent == null)
				{
					return IndividualRes.Blank;
				}
				else if(completedEvent.IsCompleted)
				{
					// The date is shown as the abbreviated month and four-digit year, joined by a
					// slash.
					return completedEvent.DateCompleted == null ? IndividualRes.Dash : completedEvent.DateCompleted.Value.ToString("MMM/yyyy");
				}
				else if(!HasAssociatedActivity)
				{
					return IndividualRes.Dash;
				}
				else
				{
					return IndividualRes.AttendingCourse;
				}
			}
		}

		public bool HasDateCompleted
		{
			get
			{
				return IsCompleted && HasAssociatedActivity;
			}
		}

		public ActivityCategory Category
		{
			get { return _activityType.Category; }
		}

		public bool IsBranchActivity
		{
			get { return _activityType.IsBranchActivity; }
		}

		private IList<ActivityParticipation> GetAllValidParticipations()
		{
			var participationForActivityType =
				from participation in _individual.Participation
				where participation.ActivityType.Equals(_activityType) && !participation.IsDropped
				orderby (participation.DateCompleted ?? DateTime.MinValue)
				select participation;

			return participationForActivityType.ToList();
		}

		private void SetParticipationCompletion(bool completed)
		{
			var participation = GetAllValidParticipations().LastOrDefault();

			// With no valid participation, unchecking does nothing and checking adds a completed
			// participation with no completion date.
			if(participation == null)
			{
				if(completed)
				{
					participation = new ActivityParticipation
					{
						Individual = _individual,
						ActivityType = _activityType,
						IsCompleted = true
					};

					_individual.Participation.Add(participation);
				}
			}
			else if(!completed)
			{
				// Only the latest valid participation is removed, so an older completed one of the
				// same type can still make IsCompleted read true.
				_individual.Participation.Remove(participation);
			}
		}
	}
}
