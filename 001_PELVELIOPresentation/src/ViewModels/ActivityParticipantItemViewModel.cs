/*
 * Wraps one ActivityParticipation as a list row. Name, enrolment and locality are read through the
 * participation's Individual, and IsCompleted writes straight back into the held participation
 * object.
 */
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;

namespace PELVELIO.Presentation.ViewModels
{
    class ActivityParticipantItemViewModel : SimpleViewModel
    {
        public ActivityParticipantItemViewModel(ActivityParticipation activityParticipation)
        {
            Participation = activityParticipation;
            
        }

        public ActivityParticipation Participation { get; private set; }

        public Individual Individual 
        {
            get
            {
                return Participation.Individual;
            }
            set { }
        }

        public string Name
        {
            get
            {
                return Individual.FullName;
            }
        }

        public string Bahai
        {
            get
            {
                // Enrolled is a nullable flag. True returns the Yes resource, false returns No,
                // and no value returns null.
                if(Individual.Enrolled != null)
                    return Individual.Enrolled.Value ? GlobalRes.Yes : GlobalRes.No;

                return null;
            }
        }

        public string Locality
        {
            get
            {
                return Individual.Location.Name;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return Participation.IsCompleted;
            }
            // The setter changes the wrapped participation in memory and raises the notification;
            // nothing here saves the change.
            set
            {
                Participation.IsCompleted = value;
                NotifyOfPropertyChange(() => IsCompleted);
            }
        }
    }
}
