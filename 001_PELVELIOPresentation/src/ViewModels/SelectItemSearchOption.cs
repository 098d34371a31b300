using System;
using System.Collections.Generic;

using Castle.ActiveRecord;

using PELVELIO.Presentation.ViewModels.Finders;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// A search option for selecting items in a finder.
    /// Link text and searching are not supported.
    /// </summary>
    internal class SelectItemSearchOption : ISearchParameter
    {
        #region ISearchParameter Members

        /// <summary>
        /// Gets the parameter name to be displayed to the user in the finder.
        /// This name must be localized.
        /// </summary>
        /// <remarks>
        /// Localizable.
        /// </remarks>
        public string ParamName
        {
            get { return LocalResources.GlobalRes.Select; }
        }

        /// <summary>
        /// Gets the message displayed in the finder when
        /// the search item is selected.
        /// </summary>
        /// <remarks>
        /// Localizable.
        /// </remarks>
        public string ParamDescription
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Not supported by this search option.
        /// </summary>
        public string LinkText
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Not supported by this search option.
        /// </summary>
        /// <param name="searchString"></param>
        /// <returns></returns>
        public IList<ActiveRecordBase> Search(string searchString)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
