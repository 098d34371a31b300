/*
 * The type that several view models alias as Uri.
 */
namespace PELVELIO.Presentation.Utility
{
    internal static class Uri
    {
    }
}
