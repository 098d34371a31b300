using PELVELIO.Domain.Models;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// A book or grade that a form offers to choose.
    /// </summary>
    public class ActivityTypeItemViewModel : SimpleViewModel
    {
        public ActivityTypeItemViewModel(ActivityType activityType)
        {
            ActivityType = activityType;
        }

        public ActivityType ActivityType { get; private set; }
    }
}
