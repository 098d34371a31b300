/*
 * An exception type with no message or data of its own; only its type identifies it.
 */
using System;

namespace PELVELIO.Domain
{
    public class LocationNotEmptyException : Exception
    {
        public LocationNotEmptyException()
        {
        }
    }
}
