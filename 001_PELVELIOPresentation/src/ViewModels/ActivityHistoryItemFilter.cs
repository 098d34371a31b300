/*
 * Chooses which activity history items are listed: all of them, only facilitation, or only
 * participation.
 */
using Caliburn.PresentationFramework.Commands;
using PELVELIO.Domain;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{
    internal enum ActivityHistoryItemFilter
    {
        All,
        Facilitation,
        Participation
    }
}
