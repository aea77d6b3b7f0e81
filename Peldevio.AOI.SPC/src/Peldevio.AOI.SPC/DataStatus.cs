/*
 * Names the state value that marks data still waiting to be checked, equal to
 * InspectionState.Alarmed.
 */
namespace Peldevio.AOI.SPC
{
   public static class DataStatus
   {
      /// <summary>
      /// 等待检查的检测数据
      /// </summary>
      public const short Waiting = InspectionState.Alarmed;
   }
}
