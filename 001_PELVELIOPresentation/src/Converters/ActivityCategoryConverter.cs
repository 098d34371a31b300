/*
 * Turns an ActivityCategoryId into its localized plural name for one-way bindings. Any value that
 * is not an ActivityCategoryId is returned unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;

namespace PELVELIO.Presentation.Converters
{
    /// <summary>
    /// The name of an activity category, as the category lists show it; Undefined stands for all activities.
    /// </summary>
    public class ActivityCategoryConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-category values, null included, pass through untouched.
            if (!(value is ActivityCategoryId))
                return value;
            switch ((ActivityCategoryId)value)
            {
                case ActivityCategoryId.StudyCircle:
                    return ActivityRes.StudyCircles;
                case ActivityCategoryId.JuniorYouthGroup:
                    return ActivityRes.JuniorYouthGroups;
                case ActivityCategoryId.JuniorYouthGroupBook:
                    return ActivityRes.JuniorYouthGroupBooks;
                case ActivityCategoryId.ChildrensClass:
                    return ActivityRes.ChildrensClasses;
                // Undefined and any unlisted category both show as "all activities".
                default:
                    return ActivityRes.AllActivities;
            }
        }

        /// <summary>
        /// One-way only: binding back from the view throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
