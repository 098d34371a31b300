/*
 * Tells whether a form is making a new record or opening an existing one.
 */
using Caliburn.PresentationFramework.Commands;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{
    internal enum FormMode {New, Open}
}
