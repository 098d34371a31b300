/*
 * Base class for mappers that turn a DataTable of imported rows into stored records, with lenient
 * parsing helpers for text cells. The one-argument MapDataTable calls the progress overload with a
 * callback that always returns true, so it never stops early. The base overload does nothing until
 * a subclass overrides it.
 */
using System;
using System.Data;

namespace PELVELIO.Domain.Import
{
    public abstract class AbstractMapper
    {
        public virtual void MapDataTable(DataTable table, Func<int, bool> reportProgress)
        {
            
        }

        public void MapDataTable(DataTable table)
        {
            MapDataTable(table, x => true);
        }

        protected int ParseInt(string number)
        {
            int parsedNumber;
            // A failed parse leaves 0 in the out value, so "abc", "" and "0" all return 0.
            int.TryParse(number, out parsedNumber);
            return parsedNumber;
        }

        protected bool ParseBoolean(object boolean)
        {
             // DBNull's ToString gives an empty string, so an empty DataRow cell reads as false.
             return ParseBoolean(boolean.ToString());
        }

        protected bool ParseBoolean(string boolean)
        {
            // Only the exact strings "-1" and "1" count as true; "true", "yes" or " 1" give false.
            return boolean == "-1" || boolean == "1";
        }

        protected DateTime CreateDate(string day, string month, string year)
        {
            int userYear;
            if (!int.TryParse(year, out userYear))
            {
                throw new Exception("Year for mapping provided is invalid");
            }

            int userDay;
            if (!int.TryParse(day, out userDay))
            {
                userDay = 1;
            }
            int userMonth;
            if (!int.TryParse(month, out userMonth))
            {
                userMonth = 1;
            }
            // Day and month fall back to 1, but the year must parse: empty day and month with year
            // Y give 1 January of Y. Out-of-range values such as month 13 make the DateTime
            // constructor throw ArgumentOutOfRangeException.
            return new DateTime(userYear, userMonth, userDay);
        }
    }
}
