/*
 * Maps each of six geography types to one search instance, created once in a static dictionary.
 * CreateSearch hands back that same shared instance on every call for a type.
 */
using System.Collections.Generic;
using PELVELIO.Domain.Models;

namespace PELVELIO.Presentation.ViewModels
{
    internal static class GeographySearchFactory
    {
        private static readonly IDictionary<GeographyType, GeographySearchBase> Searches = 
            new Dictionary<GeographyType, GeographySearchBase>
            {
                    { GeographyType.Subdivision, new SubdivisionSearch()},
                    { GeographyType.Locality, new LocalitySearch()},
                    { GeographyType.Cluster, new ClusterSearch()},
                    { GeographyType.Region, new RegionSearch() },
                    { GeographyType.NationalCommunity, new NationalCommunitySearch()},
                    { GeographyType.Undefined, new UndefinedSearch() }
            };

        public static GeographySearchBase CreateSearch(GeographyType type)
        {
            // A type without an entry makes the dictionary indexer throw KeyNotFoundException.
            return Searches[type];
        }
    }
}
