/*
 * The type that several view models alias as Uri; none of them uses a member of it.
 */
namespace PELVELIO.Presentation.Utility
{
    internal static class Uri
    {
    }
}
