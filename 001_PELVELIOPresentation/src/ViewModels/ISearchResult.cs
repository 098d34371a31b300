/*
 * Sets out what every finder result exposes: a main string, a substring, a location text and the
 * model entity behind it. Also names the three modes a finder can run in.
 */
using PELVELIO.Domain.Models;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// Common interface for all the selectables allowed in the Finder
    /// </summary>
    internal interface ISearchResult
    {
        string ResultString { get; }
        string ResultSubstring { get; }
        string ResultLocation { get; }
        /// <summary>
        /// Entity can be set, unlike the three display strings, so the model behind a result can be
        /// assigned to it later.
        /// </summary>
        IModel Entity { get; set; }
    }

    internal enum FinderMode { Open, PickMultiple, PickOne }
}
