/*
 * Short state codes for an inspected item, with helpers that classify a code and combine many
 * codes into one. Non-negative values are good: PassOK is 0 and OK is 1. Negative values are
 * Alarmed (-1), NG (-2) and Fixed (-3). InRepairs and InReclassification are aliases for NG and
 * OK.
 */
using System.Linq;

namespace Peldevio.AOI.SPC
{
   public static class InspectionState
   {
      public const short PassOK = 0,
         OK = 1,
         Alarmed = -1,
         NG = -2,
         Fixed = -3;
      public const short InRepairs = NG, InReclassification = OK;
   
      public static bool IsChecked(this short state)
      {
         return state != InspectionState.Alarmed;
      }
   
      public static bool IsOK(short state)
      {
         return state >= InspectionState.PassOK;
      }
   
      public static bool IsNG(short state)
      {
         // True for both NG (-2) and Fixed (-3).
         return state <= InspectionState.NG;
      }
   
      /// <summary>
      /// Combines child states in priority order: no states gives PassOK, then any Alarmed, then
      /// any NG, then all PassOK, then all OK-or-PassOK. Anything else gives Fixed. For example,
      /// {0, 1} gives OK, and {1, -3} falls through to Fixed.
      /// </summary>
      public static short Check(
         System.Collections.Generic.IReadOnlyCollection<short> states)
      {
         if (states.Count == 0)
            return InspectionState.PassOK;
      
         if (states.Any(s => s == InspectionState.Alarmed))
            return InspectionState.Alarmed;
      
         if (states.Any(s => s == InspectionState.NG))
            return InspectionState.NG;
      
         if (states.All(s => s == InspectionState.PassOK))
            return InspectionState.PassOK;
      
         if (states.All(InspectionState.IsOK))
            return InspectionState.OK;
      
         return InspectionState.Fixed;
      }
   
      public static string ToString(short state)
      {
         switch (state)
         {
         case InspectionState.PassOK:
            return "PASS OK";
         case InspectionState.OK:
            return "OK";
         case InspectionState.NG:
            return "NG";
         case InspectionState.Alarmed:
            return "ALARMED";
         case InspectionState.Fixed:
            return "FIXED";
         default:
            // Any value outside the five constants shows as "?".
            return "?";
         }
      }
   }
}
