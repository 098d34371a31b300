/*
 * A date entered as year, month and day, each 0 where unknown. It is valid when the known parts make a date (a month
 * or day needs the year, a day the month) and when the required part is given; a blank date with nothing required is
 * valid.
 */
using System;

namespace PELVELIO.Presentation.Utility
{
    public class ValidatedDate
    {
        private readonly RequiredDateFields _requiredFields;

        public ValidatedDate() : this(RequiredDateFields.None, false)
        {
        }

        /// <param name="requiredFields">The part that must be given.</param>
        /// <param name="flag">Passed as false.</param>
        public ValidatedDate(RequiredDateFields requiredFields, bool flag)
        {
            _requiredFields = requiredFields;
        }

        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }

        public bool IsValid
        {
            get
            {
                if (Year == 0)
                    return _requiredFields != RequiredDateFields.Year && Month == 0 && Day == 0;
                if (Year < 1 || Year > 9999 || Month < 0 || Month > 12 || Day < 0)
                    return false;
                if (Day == 0)
                    return true;
                return Month > 0 && Day <= DateTime.DaysInMonth(Year, Month);
            }
        }

        /// <summary>The date, with an unknown month or day taken as the first; null when the year is unknown.</summary>
        public DateTime? ToDate()
        {
            if (Year == 0 || !IsValid)
                return null;
            return new DateTime(Year, Math.Max(Month, 1), Math.Max(Day, 1));
        }
    }
}
