/*
 * Maps a GeographyType to its localized display name. Code can call the static method directly,
 * and bindings use the IValueConverter wrapper, which passes non-GeographyType values through.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;

namespace PELVELIO.Presentation.Converters
{
    /// <summary>
    /// The name of a location level, as the forms and finders show it; in a view, the name of a bound level.
    /// </summary>
    public class GeographyTypeConverter : IValueConverter
    {
        /// <summary>
        /// Static so code outside a binding can use the same names.
        /// </summary>
        public static string ConvertGeographyType(GeographyType geographyType)
        {
            switch (geographyType)
            {
                // A Subdivision is shown to the user under the neighborhood label.
                case GeographyType.Subdivision:
                    return LocationRes.Neighborhood;
                case GeographyType.Locality:
                    return LocationRes.Locality;
                case GeographyType.Cluster:
                    return LocationRes.Cluster;
                case GeographyType.Region:
                    return LocationRes.Region;
                case GeographyType.NationalCommunity:
                    return LocationRes.NationalCommunity;
                // Any unlisted level falls back to the generic location label.
                default:
                    return LocationRes.Location;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not GeographyType, null included, are returned unchanged.
            return value is GeographyType ? ConvertGeographyType((GeographyType)value) : value;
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
