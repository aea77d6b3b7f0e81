/*
 * Invokes an IClickable's Clicked delegate and does nothing when no handler is attached.
 */
namespace Peldevio
{
   public static class ClickabeExtensions
   {
      public static void Click(this IClickable clickable)
      {
         var handler = clickable.Clicked;
         if(handler != null) handler();
      }
   }
}
