/*
 * Lets a select item be marked as null through a property that can be set.
 */
namespace PELVELIO.Presentation.ViewModels.Finders
{
    // implemented by a select item that has an IsNull property
    internal interface INullableSelectItem
    {
        bool IsNull { get; set; }
    }
}
