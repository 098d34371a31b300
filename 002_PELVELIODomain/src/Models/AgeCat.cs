/*
 * Four age categories with fixed values 0 to 3.
 */
namespace PELVELIO.Domain.Models
{
    public enum AgeCat
    {
        Child = 0,
        Youth = 1,
        JrYouth = 2,
        Adult = 3
    }
}
