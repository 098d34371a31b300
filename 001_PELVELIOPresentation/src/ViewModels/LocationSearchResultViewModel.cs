/*
 * Wraps one geography both as a finder result and as an entry in a selection list. An entry with
 * IsNull set stands for "no selection" and carries no geography. ResultString shows the name, or
 * the select prompt for that entry. ResultSubstring lists the ancestors nearest first. Equality
 * and hashing follow the wrapped geography, and all no-selection entries equal each other.
 */
using System;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.ViewModels.Finders;

namespace PELVELIO.Presentation.ViewModels
{
    internal class LocationSearchResultViewModel : SimpleViewModel, ISearchResult, INullableSelectItem
    {
        /// <summary>
        /// Used for no-selection entries, which leave Geography null.
        /// </summary>
        public LocationSearchResultViewModel() { }

        public LocationSearchResultViewModel(Geography geography)
        {
            if (geography == null) throw new ArgumentNullException("geography");
            Geography = geography;
        }
        
        private Geography _geography;

        public Geography Geography
        {
            get { return _geography; }
            private set { _geography = value; }
        }

        public string ResultString
        {
            get 
            {
                if (IsNull) return GlobalRes.Select;
                return _geography.Name;
            }
        }

        public string ResultSubstring
        {
            get
            {
                string output = null;
                for (var currentParent = Geography.Parent;
                     currentParent != null;
                     currentParent = currentParent.Parent)
                {
                    // Separators go only between names. Example: parent B under root A gives
                    // "B/A". A top-level geography gives null.
                    output += currentParent.Name + (currentParent.Parent == null ? "" : GlobalRes.Slash) ;
                } 
                
                return output;
            }
        }

        public string ResultLocation
        {
            get { return null; }
        }

        public IModel Entity
        {
            get { return Geography; }
            // Assigning anything other than a Geography throws InvalidCastException.
            set { Geography = (Geography)value; }
        }

        public bool IsNull { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is LocationSearchResultViewModel)
            {
                // A no-selection entry equals only another no-selection entry.
                if (IsNull) return ((LocationSearchResultViewModel)obj).IsNull;
                return Geography.Equals(((LocationSearchResultViewModel)obj).Geography);
            }
            else
                return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            if (IsNull) return IsNull.GetHashCode();
            return Geography.GetHashCode();
        }
        public override string ToString()
        {
            return ResultString;
        }
    }
}
