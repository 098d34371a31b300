/*
 * Two activity roles with implicit values: Participant 0, Facilitator 1.
 */
namespace PELVELIO.Domain.Models
{
    public enum IndividualActivityRole
    {
        Participant,
        Facilitator
    }
}
