/*
 * Top level of the place hierarchy, stored with type "national_community". ParentType is Undefined
 * because nothing sits above it, and EnsureCanDelete refuses to delete it while it still has
 * children.
 */
using System;
using Castle.ActiveRecord;
using PELVELIO.Domain.Properties;

namespace PELVELIO.Domain.Models
{
    /// <summary>
    /// Unique model that represents a National Community (none, one or
    /// many of which may exist in a system)
    /// </summary>
    [ActiveRecord(DiscriminatorValue = "national_community")]
    public class NationalCommunity : Geography
    {
        public override GeographyType Type()
        {
            return GeographyType.NationalCommunity;
        }

        public override GeographyType ParentType()
        {
            return GeographyType.Undefined;
        }

        /// <summary>
        /// Default initializer.
        /// </summary>
        public NationalCommunity() { }
    }
}
