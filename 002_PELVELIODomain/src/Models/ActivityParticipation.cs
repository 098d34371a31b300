/*
 * Records an individual's participation in an activity, either under an activity series or
 * standing alone with its own activity type. Setting IsCompleted keeps DateCompleted in step with
 * the series end date. The ActivityType getter defers to the series, and ValidateCompletion checks
 * the completion state against that series.
 */
using System;
using Castle.ActiveRecord;
using Castle.Components.Validator;
using PELVELIO.Domain.Properties;

namespace PELVELIO.Domain.Models
{
  [ActiveRecord("activity_participation")]
  public class ActivityParticipation : ActiveRecordValidationBase
  {
    private bool _isCompleted;

    private ActivityType _activityType;

    [PrimaryKey("id")]
    public int Id { get; set; }

    [Property]
    public DateTime? DateCompleted { get; set; }

    [Property]
    public bool IsCompleted
    {
      get { return _isCompleted; }
      // The series end date is copied only at the moment true is set and only if a series is
      // attached; a series attached later leaves DateCompleted unchanged, and setting false clears
      // the date.
      set
      {
        _isCompleted = value;
        if (_isCompleted)
        {
          if (ActivitySeries != null)
            DateCompleted = ActivitySeries.EndDate;
        }
        else
          DateCompleted = null;
      }
    }

    [BelongsTo("activity_series_id")]
    public ActivitySeries ActivitySeries { get; set; }

    [BelongsTo("individual_id"), ValidateNonEmpty]
    public Individual Individual { get; set; }

    [BelongsTo("activity_type_id"), ValidateNonEmpty]
    public ActivityType ActivityType
    {
      get
      {
        // if activity series is included, ignore externally set value
        if (ActivitySeries != null)
          return ActivitySeries.Type;
        return _activityType;
      }
      set { _activityType = value; }
    }

    /// <summary>
    /// Example: a completed series with an uncompleted participation gives true; without a series
    /// the result is always false.
    /// </summary>
    public bool IsDropped
    {
      get
      {
        if (ActivitySeries == null)
          return false;
        return ActivitySeries.IsCompleted && !IsCompleted;
      }
    }

    [ValidateSelf]
    public void ValidateCompletion(ErrorSummary errors)
    {
      if (ActivitySeries == null)
      {
        // a participation without an activity series must be marked completed
        if (!IsCompleted)
          errors.RegisterErrorMessage("IsCompleted", Resources.Err_UnspecificParticipationNotCompleted);
        return;
      }

      // A participation may be uncompleted under a completed series, which reads as dropped, but
      // it may not be completed under an open series.
      if (!ActivitySeries.IsCompleted && IsCompleted)
        errors.RegisterErrorMessage("IsCompleted", Resources.Err_ParticipationCompletionMismatchWithParent);

      // A completion date under a series with no EndDate is rejected.
      if (!ActivitySeries.EndDate.HasValue && DateCompleted.HasValue)
        errors.RegisterErrorMessage("DateCompleted", Resources.Err_ParticipationCompletionMismatchWithParent);
    }

  }
}
