/*
 * Level below a locality: Type reports Subdivision and ParentType reports Locality, and
 * EnsureCanDelete lets it be deleted without checking for children.
 */
using System;
using Castle.ActiveRecord;
using PELVELIO.Domain.Properties;

namespace PELVELIO.Domain.Models
{
    [ActiveRecord]
    public class SubDivision : Geography
    {
        public override GeographyType Type()
        {
            return GeographyType.Subdivision;
        }

        public override GeographyType ParentType()
        {
            return GeographyType.Locality;
        }

        /// <summary>
        /// Default initializer.
        /// </summary>
        public SubDivision() { }
    }
}
