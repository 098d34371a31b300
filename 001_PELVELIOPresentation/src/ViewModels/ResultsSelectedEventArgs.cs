/*
 * Tells finder listeners whether a result selection came from a double-click.
 */
using System;

namespace PELVELIO.Presentation.ViewModels
{
    internal class ResultsSelectedEventArgs : EventArgs
    {
        public ResultsSelectedEventArgs(bool doubleClick)
        {
            DoubleClick = doubleClick;
        }

        public bool DoubleClick { get; private set; }
    }
}
