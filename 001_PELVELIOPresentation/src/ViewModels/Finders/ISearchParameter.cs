/*
 * Describes a finder search parameter: its name, link text and description, plus a Search method
 * that returns a list of ActiveRecord records for a given search string.
 */
using System.Collections.Generic;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;

namespace PELVELIO.Presentation.ViewModels.Finders
{
    /// <summary>
    /// Contract for ActivityFinder search parameters
    /// </summary>
    public interface ISearchParameter
    {
        string ParamName { get; }
        string LinkText { get; }
        string ParamDescription { get; }
        IList<ActiveRecordBase> Search(string searchString);
    }
}
