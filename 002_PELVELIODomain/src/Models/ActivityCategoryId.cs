/*
 * Activity categories with fixed numeric values; Undefined is 4, last.
 */
namespace PELVELIO.Domain.Models
{
    public enum ActivityCategoryId
    {
        StudyCircle = 0,
        JuniorYouthGroup = 1,
        JuniorYouthGroupBook = 2,
        ChildrensClass = 3,

        Undefined = 4
    }
}
