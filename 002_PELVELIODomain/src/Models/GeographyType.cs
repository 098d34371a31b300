/*
 * Geography levels numbered 0 to 4; Undefined sits apart at 10.
 */
namespace PELVELIO.Domain.Models
{
    public enum GeographyType
    {
        Subdivision = 0,
        
        Locality = 1,

        Cluster = 2,

        Region = 3,

        NationalCommunity = 4,

        Undefined = 10
    }
}
