using System;
using PELVELIO.Domain.Models;
using Castle.ActiveRecord;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// An activity view model for a Study Circle
    /// </summary>
    class StudyCircleViewModel : ActivityFormViewModel
    {
        /// <summary>
        /// used to edit a Study Circle
        /// </summary>
        /// <param name="activityId"></param>
        public StudyCircleViewModel(Guid activityId): base(activityId)
        {
                        
            ActivityCategory = ActiveRecordBase<ActivityCategory>.Find(ActivityCategoryId.StudyCircle);
            
        }

        /// <summary>
        /// used to create a new study circle
        /// </summary>
        public StudyCircleViewModel()
        {
                        
            ActivityCategory = ActiveRecordBase<ActivityCategory>.Find(ActivityCategoryId.StudyCircle);

        }

        public override void Create()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new StudyCircleViewModel());
            base.Create();
        }

        
    }
}
