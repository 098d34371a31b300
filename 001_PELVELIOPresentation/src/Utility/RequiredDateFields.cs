/*
 * Chooses which part of a date must be given: none, or the year.
 */
namespace PELVELIO.Presentation.Utility
{
    public enum RequiredDateFields
    {
        None,
        Year
    }
}
