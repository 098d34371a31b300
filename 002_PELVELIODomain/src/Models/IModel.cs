/*
 * Guid-keyed model contract offering validation, a non-generic error-message dictionary, and two
 * deletion variants.
 */
namespace PELVELIO.Domain.Models
{
    using System;
    using System.Collections;

    public interface IModel
    {
        Guid Id { get; set; }

        bool IsValid();

        IDictionary PropertiesValidationErrorMessages { get; }

        void Delete();

        void DeleteAndFlush();
    }
}
