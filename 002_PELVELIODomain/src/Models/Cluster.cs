/*
 * Third level of the hierarchy, stored with type "cluster" and sitting under a region;
 * EnsureCanDelete refuses to delete it while it has children.
 */
using Castle.ActiveRecord;
using PELVELIO.Domain.Properties;
using System;

namespace PELVELIO.Domain.Models
{
   [ActiveRecord(DiscriminatorValue = "cluster")]
   public class Cluster : Geography
   {
      public override GeographyType Type()
      {
         return GeographyType.Cluster;
      }

      public override GeographyType ParentType()
      {
          return GeographyType.Region;
      }

      /// <summary>
      /// Default initializer.
      /// </summary>
      public Cluster() { }
   }
}
