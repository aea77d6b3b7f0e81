/*
 * Linear index searches over read-only lists that compare items with object.Equals and return -1
 * when no item matches.
 */
using System.Collections.Generic;

namespace Peldevio
{
   public static class ListExtensions
   {
      public static int IndexOf<T>(this IReadOnlyList<T> list, T item, int startIndex, int count)
      {
         if(count < 0) throw new System.ArgumentOutOfRangeException(nameof(count));
         
         // The range is clipped at the end of the list, so an oversized count is allowed. With
         // Count 5, startIndex 3 and count 10, only indices 3 and 4 are scanned.
         var max = System.Math.Min(list.Count, startIndex + count);
         for(var i = startIndex; i < max; ++i)
            if(Equals(list[i], item)) return i;

         return -1;
      }

      public static int IndexOf<T>(this IReadOnlyList<T> list, T item, int startIndex)
      {
         var max = list.Count;
         for(var i = startIndex; i < max; ++i)
            if(Equals(list[i], item)) return i;
         return -1;
      }
   }
}
