/*
 * Links an individual to an activity series as a facilitator, with flags for primary and current
 * status; validation requires both the individual and the series to be set.
 */
using Castle.ActiveRecord;
using Castle.Components.Validator;
using PELVELIO.Domain.Properties;

namespace PELVELIO.Domain.Models
{
    [ActiveRecord("activity_facilitation")]
    public class ActivityFacilitation : ActiveRecordValidationBase
    {

        [PrimaryKey("id")]
        public int Id { get; set; }

        [Property]
        public bool IsPrimary { get; set; }

        [Property]
        public bool IsCurrent { get; set; }

        [BelongsTo("individual_id"), ValidateNonEmpty]
        public Individual Individual { get; set; }

        [ValidateNonEmpty]
        [BelongsTo("activity_series_id")]
        public ActivitySeries ActivitySeries { get; set; }

    }
}
