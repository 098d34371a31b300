/*
 * Base for search screens. A subclass fills SearchParameters, the user picks a parameter and
 * enters SearchString, Find runs the search, and OpenSelectedResult acts on the chosen row.
 * Subclasses override Find and can call CommonFind, which runs the selected parameter's Search
 * inside an ActiveRecord session and replaces Results with new wrappers. Selecting a result raises
 * ResultSelectionChanged with a ResultsSelectedEventArgs flag of false, and double-clicking raises
 * it with true. The title properties return null here, and subclasses override them.
 */
using System;
using System.Collections.ObjectModel;
using Caliburn.PresentationFramework.ApplicationModel;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.ViewModels.Finders;
using PELVELIO.Presentation.Views;

namespace PELVELIO.Presentation.ViewModels
{
    class FinderViewModel : Presenter
    {
   

        #region Private Fields

        private ObservableCollection<ISearchParameter> _searchParameters;
        private ISearchParameter _selectedSearchParameter;
        private string _searchString;
        private ObservableCollection<ISearchResult> _results;
        private ISearchResult _selectedResult;

        #endregion

        #region Public Properties

        public ObservableCollection<ISearchParameter> SearchParameters
        {
            get { return _searchParameters; }
            set
            {
                _searchParameters = value;
                // Inserts a SelectItemSearchOption at index 0 of the collection passed in. Because
                // the reference is stored, the caller's collection changes too. Every non-null
                // list therefore has at least one entry, and its first entry stands for no
                // parameter chosen. Assigning null skips the insert.
                if (value != null)
                {
                    _searchParameters.Insert(0, new SelectItemSearchOption());
                }
                NotifyOfPropertyChange(() => SearchParameters);
            }
        }

        public ISearchParameter SelectedSearchParameter
        {
            // Falls back to the placeholder at index 0 while nothing is selected, so it never
            // returns null once SearchParameters is set. Reading it before SearchParameters is
            // assigned throws a NullReferenceException.
            get { return _selectedSearchParameter ?? SearchParameters[0]; }
            set
            {
                _selectedSearchParameter = value;
                NotifyOfPropertyChange(() => SelectedSearchParameter);
                // SearchStringTitle and IsSearchParameterSelected both derive from the selection,
                // so they are announced here as well.
                NotifyOfPropertyChange(() => SearchStringTitle);
                NotifyOfPropertyChange(() => IsSearchParameterSelected);
            }
        }

        public bool IsSearchParameterSelected
        {
            // A reference comparison against the placeholder. It is false while no parameter is
            // chosen, and also after the placeholder itself is reselected.
            get { return SelectedSearchParameter != SearchParameters[0]; }
        }

        private bool _isSearchParameterUnlocked = true;
        public bool IsSearchParameterUnlocked
        {
            get { return _isSearchParameterUnlocked; }
            set
            {
                _isSearchParameterUnlocked = value;
                NotifyOfPropertyChange(() => IsSearchParameterUnlocked);
            }
        }

        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                NotifyOfPropertyChange(() => SearchString);
            }
        }

        public ObservableCollection<ISearchResult> Results
        {
            get { return _results; }
            set
            {
                _results = value;
                NotifyOfPropertyChange(() => Results);
                // ResultCount is computed from Results, so it is announced whenever the collection
                // is replaced. Adding to or removing from the same collection does not raise it
                // here.
                NotifyOfPropertyChange(() => ResultCount);
            }
        }

        public int ResultCount
        {
            get
            {
                if (Results != null)
                {
                    return Results.Count;
                }

                // Before any search, this returns 0 instead of throwing.
                return 0;
            }
        }

        public ISearchResult SelectedResult
        {
            get { return _selectedResult; }
            set
            {
                _selectedResult = value;
                NotifyOfPropertyChange(() => SelectedResult);
                // A plain selection raises the event with false and DoubleClick raises it with
                // true, so handlers tell the two apart by that flag.
                OnResultSelectionChanged(new ResultsSelectedEventArgs(false));
            }
        }

        public virtual bool IsSelectedResultValid
        {
            get
            {
                if (SelectedResult != null)
                {
                    return true;
                }

                return false;
            }
        }

        public virtual string ParameterTitle
        {
            get
            {
                return null;
            }
        }

        public virtual string SearchStringTitle
        {
            get
            {
                return null;
            }
        }

        public virtual string HeaderResultString
        {
            get
            {
                return null;
            }
        }

        public virtual string HeaderResultSubstring
        {
            get 
            {
                return null;
            }
        } 
        #endregion 

        #region Events
       
        public event EventHandler ResultSelectionChanged;

        public void OnResultSelectionChanged(EventArgs args)
        {
            if (ResultSelectionChanged != null)
            {
                ResultSelectionChanged(this, args);
            }
        }

        #endregion 

        /// <summary>
        /// Execute the currently selected Search Parameter. Sets the results.
        /// </summary>
        /// <seealso cref="SelectedSearchParameter"/>
        /// <seealso cref="Results"/>
        public virtual void Find()
        {
          
        }

        /// <summary>
        /// Executes a search given the criteria
        /// </summary>
        /// <param name="searchString"></param>
        /// <seealso cref="Find()"/>
        public void Find(string searchString)
        {
            // SearchString must be set before the virtual Find runs, because Find implementations
            // such as CommonFind read it.
            SearchString = searchString;
            Find();
        }

        /// <summary>
        /// Opens the <see cref="SelectedResult"/>
        /// </summary>
        public virtual void OpenSelectedResult()
        {

        }

        public void DoubleClick()
        {
            OnResultSelectionChanged(new ResultsSelectedEventArgs(true));
        }

		protected void CommonFind<TA, TB>() where TA : PELVELIOActiveRecordBase where TB : ISearchResult, new()
		{
			ObservableCollection<ISearchResult> results = new ObservableCollection<ISearchResult>();

			using (new SessionScope())
			{
				// Both the Search call and the enumeration of its results happen inside the
				// session scope, so entities are loaded while the ActiveRecord session is open.
				var items = SelectedSearchParameter.Search(SearchString);

				// The foreach casts each item to TA, and an item of another type throws
				// InvalidCastException. Since Results is assigned only after the loop, the
				// previous results stay in place in that case.
				foreach (TA item in items)
				{
					TB result = new TB { Entity = item };
					results.Add(result);
				}
			}

			// Results is replaced only after the whole list is built, so one assignment notifies
			// both Results and ResultCount.
			Results = results;
		}
    }
}
