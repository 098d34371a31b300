/*
 * Adds an item to a collection unless an equal item is already in it.
 */
using System.Collections.Generic;

namespace PELVELIO.Presentation.Utility
{
    public static class CollectionExtensions
    {
        public static void AddIfNotContained<T>(this ICollection<T> collection, T item)
        {
            if (!collection.Contains(item))
                collection.Add(item);
        }
    }
}
