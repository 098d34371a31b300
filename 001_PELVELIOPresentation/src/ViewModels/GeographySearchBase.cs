/*
 * Search parameters that each fix one geography type and look up geographies of that type by name.
 * The base class holds the type, link text and parameter name, and each subclass sets them in its
 * constructor, deriving the parameter name from the type through the converter. Search hands the
 * type and text to the domain lookup and returns the matches as ActiveRecordBase records so
 * finders can treat them generically. The undefined-type subclass overrides Search to return
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.Converters;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.ViewModels.Finders;

namespace PELVELIO.Presentation.ViewModels
{
    internal class GeographySearchBase : SimpleViewModel, ISearchParameter
    {
        public string ParamName { get; protected set; }
        
        public GeographyType Type { get; protected set; }

        public string LinkText { get; protected set; }

        public string ParamDescription { get; protected set; }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Any two search objects compare equal when their Type matches, whatever their other
        /// properties. Otherwise the base comparison decides.
        /// </summary>
        public override bool Equals(object obj)
        {
            var search = obj as GeographySearchBase;
            if (search != null)
                return Type == search.Type;
            return base.Equals(obj);
        }

        /// <summary>
        /// Virtual so that a subtype can replace the lookup. Cast turns each Geography match into
        /// ActiveRecordBase, and ToList materialises the results before they are returned.
        /// </summary>
        public virtual IList<ActiveRecordBase> Search(string searchString)
        {
            return Geography.FindByName(Type, searchString).Cast<ActiveRecordBase>().ToList();
        }
    }

    internal class SubdivisionSearch : GeographySearchBase
    {
        public SubdivisionSearch()
        {
            LinkText = LocationRes.FindNeighborhood;
            ParamName = GeographyTypeConverter.ConvertGeographyType(GeographyType.Subdivision);
            Type = GeographyType.Subdivision;
        }
    }


    internal class LocalitySearch : GeographySearchBase
    {
        public LocalitySearch()
        {
            LinkText = LocationRes.FindLocality;
            ParamName = GeographyTypeConverter.ConvertGeographyType(GeographyType.Locality);
            Type = GeographyType.Locality;
        }
    }

    internal class ClusterSearch : GeographySearchBase
    {
        public ClusterSearch()
        {
            LinkText = LocationRes.FindCluster;
            ParamName = GeographyTypeConverter.ConvertGeographyType(GeographyType.Cluster);
            Type = GeographyType.Cluster;
        } 
    }

    internal class RegionSearch : GeographySearchBase
    {
        public RegionSearch()
        {
            LinkText = LocationRes.FindRegion;
            ParamName = GeographyTypeConverter.ConvertGeographyType(GeographyType.Region);
            Type = GeographyType.Region;
        } 
    }

    internal class NationalCommunitySearch : GeographySearchBase
    {
        public NationalCommunitySearch()
        {
            LinkText = LocationRes.FindNationalCommunity;
            ParamName = GeographyTypeConverter.ConvertGeographyType(GeographyType.NationalCommunity);
            Type = GeographyType.NationalCommunity;
        } 
    }

    internal class UndefinedSearch : GeographySearchBase
    {
        public UndefinedSearch()
        {
            LinkText = LocationRes.FindNationalCommunity;
            ParamName = GeographyTypeConverter.ConvertGeographyType(GeographyType.Undefined);
            Type = GeographyType.Undefined;
        }

        /// <summary>
        /// Returns a new empty list without querying, so an undefined scope yields no options.
        /// </summary>
        public override IList<ActiveRecordBase> Search(string searchString)
        {
            return new List<ActiveRecordBase>();
        }
    }
}
