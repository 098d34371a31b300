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
			ActivityCategory = ActivityCategory.Find(ActivityCategoryId.ChildrensClasses);
		}

		public ChildrensClassViewModel()
		{
			ActivityCategory = ActivityCategory.Find(ActivityCategoryId.ChildrensClasses);
		}

		public override void Create()
		{
			Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new ChildrensClassViewModel());

			base.Create();
		}
	}
}
