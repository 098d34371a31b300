using System;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// Raised when a value fails validation.
    /// </summary>
    public class ValidationException : Exception
    {
        public ValidationException(string error) : base(error)
        {
        }
    }
}
