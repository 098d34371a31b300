/*
 * View model for an activity form fixed to the children's class category, which both constructors
 * load through ActiveRecord.
 */
namespace PELVELIO.Presentation.ViewModels
{
	using System;
	using Domain.Models;
	using Utility;

	internal class ChildrensClassViewModel : ActivityFormViewModel
	{
		public ChildrensClassViewModel(Guid activityId)
			: base(activityId)
		{
			ActivityCategory = Castle.ActiveRecord.ActiveRecordBase<ActivityCategory>.Find(ActivityCategoryId.ChildrensClass);
		}

		public ChildrensClassViewModel()
		{
			ActivityCategory = Castle.ActiveRecord.ActiveRecordBase<ActivityCategory>.Find(ActivityCategoryId.ChildrensClass);
		}

		public override void Create()
		{
			// A new, empty children's class form is opened through the mediator before the base
			// Create runs.
			Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new ChildrensClassViewModel());

			base.Create();
		}
	}
}
