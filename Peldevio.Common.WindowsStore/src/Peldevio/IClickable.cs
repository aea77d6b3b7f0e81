/*
 * Declares one read-only Action property that implementing types supply for callers to invoke.
 */
namespace Peldevio
{
   public interface IClickable
   {
      System.Action Clicked { get; }
   }
}
