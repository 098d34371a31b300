/*
 * Offers the group's other books in a dialog and reports which one was picked. The caller reads
 * DoCopy once the dialog has closed, and reads ParticipantList only when DoCopy is true.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// Picks another book of the junior youth group whose participants the selected book takes over. DoCopy tells
    /// whether the user copied; ParticipantList holds the participants of the book picked.
    /// </summary>
    internal class JYGCopyParticipantsViewModel : Presenter
    {
        private JuniorYouthGroupStudyActivity _selectedBook;

        public JYGCopyParticipantsViewModel(JuniorYouthGroupViewModel owner)
        {
            // The book currently selected in the owner is left out, so a book cannot copy from
            // itself.
            BookOptions = owner.ParticipationBookOptions.Where(b => !b.Equals(owner.SelectedParticipationBook)).ToList();
        }

        public override string DisplayName
        {
            get { return ActivityRes.JYGCopyParticipantsTitle; }
            set { }
        }

        public IList<JuniorYouthGroupStudyActivity> BookOptions { get; private set; }

        public JuniorYouthGroupStudyActivity SelectedBook
        {
            get { return _selectedBook; }
            set
            {
                _selectedBook = value;
                NotifyOfPropertyChange(() => SelectedBook);
            }
        }

        public bool DoCopy { get; private set; }

        public IEnumerable<Individual> ParticipantList
        {
            // Reads SelectedBook without a null check, so it needs a picked book, which CanCopy
            // requires for Copy. It returns a fresh list of the individuals taking part.
            get { return SelectedBook.Activity.Participation.Select(p => p.Individual).ToList(); }
        }

        /// <summary>
        /// DoCopy is set before Close, so it is already true when the caller inspects the closed
        /// dialog.
        /// </summary>
        public void Copy()
        {
            DoCopy = true;
            Close();
        }

        /// <summary>
        /// Guards Copy: copying needs a picked book.
        /// </summary>
        public bool CanCopy()
        {
            return SelectedBook != null;
        }

        /// <summary>
        /// Closes with DoCopy left false, so the caller copies nothing.
        /// </summary>
        public void Cancel()
        {
            Close();
        }
    }
}
