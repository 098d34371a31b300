/*
 * Second level of the hierarchy, stored with type "region", with a national community as its
 * parent; it can only be deleted once it has no children.
 */
using System;
using Castle.ActiveRecord;
using PELVELIO.Domain.Properties;

namespace PELVELIO.Domain.Models
{
    [ActiveRecord(DiscriminatorValue = "region")]
    public class Region : Geography
    {
        public override GeographyType Type()
        {
            return GeographyType.Region;
        }

        public override GeographyType ParentType()
        {
            return GeographyType.NationalCommunity;
        }

        /// <summary>
        /// Default initializer.
        /// </summary>
        public Region() {}
    }
}
