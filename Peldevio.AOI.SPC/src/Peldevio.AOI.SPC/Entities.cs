/*
 * Defines the inspection data model. An inspection owns blocks, and each block owns alarmed
 * components, global alarms, barcodes, bad marks and component offsets; several entities also
 * carry an image collection and a reference back to their parent. Alarmed components, global
 * alarms, barcodes and bad marks share IAlarmedItem, and the last three return fixed values for
 * members they have no data for. Inspection.UpdateState rolls item states up into block and
 * inspection states, while a barcode's state is computed from recognition and the entered value.
 * Image entities derive their server path from their type name and Id.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace Peldevio.AOI.SPC
{
   public class Inspection
   {
      /// <summary>
      /// Child collections are created here and have private setters, so they are never null and
      /// cannot be reassigned from outside.
      /// </summary>
      public Inspection()
      {
         this.Blocks = new Collection<Block>();
         this.Images = new Collection<BoardImage>();
      }

      public long Id { get; set; }
      public string BoardName { get; set; }
      public string Station { get; set; }
      public double MMPerPixel { get; set; }
      public double BoardWidth { get; set; }
      public double BoardHeight { get; set; }
      public DateTime InspectedTime { get; set; }
      public string Operator { get; set; }
      public short State { get; set; }
      public bool ShopFlowUsed { get; set; }
      public string Line { get; set; }
      public int Flags { get; set; }
      public int MarkErrors { get; set; }
      public bool GDEnabled { get; set; }
      public long? LinkId { get; set; }
      public Collection<Block> Blocks { get; private set; }
      public Collection<BoardImage> Images { get; private set; }
      public Inspection Link { get; set; }

      /// <summary>
      /// Typed as object, unlike the ViewModel properties of the other entities, so callers must
      /// cast it.
      /// </summary>
      public object ViewModel { get; set; }
      public IImage Image { get { return this.Images.FirstOrDefault(); } }

      /// <summary>
      /// 由非坏板块中各元素的状态更新各块及本检测的状态
      /// </summary>
      public short UpdateState()
      {
         // Collects item states from every good block: alarmed components, global alarms and
         // barcodes, with bad marks left out. For example, a good block with one OK component and
         // one Alarmed barcode yields [OK, Alarmed]. Check sets that block's state from this list,
         // and the inspection's state is Check over the items of all good blocks together.
         var states = new System.Collections.Generic.List<short>();
         // Bad blocks are skipped entirely, so their own State is not updated here and their items
         // do not count.
         foreach (var block in this.Blocks.Where(b => !b.IsBad))
         {
            var items = block.AlarmedComponents.Select(c => c.State)
               .Concat(block.GlobalAlarms.Select(a => a.State))
               .Concat(block.Barcodes.Select(b => b.State))
               .ToList();
            block.State = InspectionState.Check(items);
            states.AddRange(items);
         }
         // An inspection with no good blocks passes an empty list to Check.
         this.State = InspectionState.Check(states);
         // The new state is both stored and returned; InspectingPage uses the returned value to
         // decide whether to commit.
         return this.State;
      }
   }

   public class Block
   {
      public Block()
      {
         this.AlarmedComponents = new Collection<AlarmedComponent>();
         this.BadMarks = new Collection<BadMark>();
         this.Barcodes = new Collection<Barcode>();
         this.ComponentOffsets = new Collection<ComponentOffset>();
         this.GlobalAlarms = new Collection<GlobalAlarm>();
      }

      public long Id { get; set; }
      public int Index { get; set; }
      public short Side { get; set; }
      /// <summary>
      /// Blocks marked bad are excluded from Inspection.UpdateState.
      /// </summary>
      public bool IsBad { get; set; }
      /// <summary>
      /// Set by Inspection.UpdateState from the states of the block's items.
      /// </summary>
      public short State { get; set; }
      public int TotalComponents { get; set; }
      public long InspectionId { get; set; }
      public Collection<AlarmedComponent> AlarmedComponents { get; private set; }
      public Collection<BadMark> BadMarks { get; private set; }
      public Collection<Barcode> Barcodes { get; private set; }
      public Collection<ComponentOffset> ComponentOffsets { get; private set; }
      public Collection<GlobalAlarm> GlobalAlarms { get; private set; }
      public Inspection Inspection { get; set; }

      public BlockViewModel ViewModel { get; set; }
   }

   public class AlarmedComponent : IAlarmedItem
   {
      public AlarmedComponent()
      {
         this.Alarms = new Collection<Alarm>();
         this.Images = new Collection<AlarmedComponentImage>();
         this.ReferenceImages = new Collection<ComponentReferenceImage>();
      }

      public long Id { get; set; }
      public string Name { get; set; }
      public string Defects { get; set; }
      public double X { get; set; }
      public double Y { get; set; }
      public double Angle { get; set; }
      public double Width { get; set; }
      public double Height { get; set; }
      public string AlarmedGeometry { get; set; }
      public short State { get; set; }
      public string Group { get; set; }
      public long BlockId { get; set; }
      public Collection<Alarm> Alarms { get; private set; }
      public Block Block { get; set; }
      public Collection<AlarmedComponentImage> Images { get; private set; }
      public Collection<ComponentReferenceImage> ReferenceImages { get; private set; }

      public AlarmedComponentViewModel ViewModel { get; set; }
      /// <summary>
      /// Returns the first of Images, or null when the collection is empty; Inspection, Alarm,
      /// GlobalAlarm and Barcode do the same.
      /// </summary>
      public IImage Image { get { return this.Images.FirstOrDefault(); } }
   }

   public class Alarm
   {
      public Alarm()
      {
         this.Images = new Collection<AlarmImage>();
      }

      public long Id { get; set; }
      public string AlarmType { get; set; }
      public double X { get; set; }
      public double Y { get; set; }
      public double Angle { get; set; }
      public double Width { get; set; }
      public double Height { get; set; }
      public Guid WindowId { get; set; }
      public long AlarmedComponentId { get; set; }
      public AlarmedComponent AlarmedComponent { get; set; }
      public Collection<AlarmImage> Images { get; private set; }

      public AlarmViewModel ViewModel { get; set; }
      public IImage Image { get { return this.Images.FirstOrDefault(); } }
   }

   /// <summary>
   /// 全局报警（异物），不属于某个元件
   /// </summary>
   public class GlobalAlarm : IAlarmedItem
   {
      public GlobalAlarm()
      {
         this.Images = new Collection<GlobalAlarmImage>();
      }

      public long Id { get; set; }
      public string Defects { get; set; }
      public double X { get; set; }
      public double Y { get; set; }
      public double Width { get; set; }
      public double Height { get; set; }
      public string AlarmedGeometry { get; set; }
      public short State { get; set; }
      public long BlockId { get; set; }
      public Block Block { get; set; }
      public Collection<GlobalAlarmImage> Images { get; private set; }

      public GlobalAlarmViewModel ViewModel { get; set; }
      public IImage Image { get { return this.Images.FirstOrDefault(); } }
      /// <summary>
      /// Fixed values fill the IAlarmedItem members a global alarm has no data for: a constant
      /// name, angle 0 and a null group.
      /// </summary>
      public string Name { get { return "GlobalAlarm"; } }
      public double Angle { get { return 0; } }
      public string Group { get { return null; } }
   }

   public class Barcode : IAlarmedItem
   {
      public Barcode()
      {
         this.Images = new Collection<BarcodeImage>();
      }

      public long Id { get; set; }
      public string Name { get; set; }
      public string Value { get; set; }
      public string Pattern { get; set; }
      public double X { get; set; }
      public double Y { get; set; }
      public double Angle { get; set; }
      public double Width { get; set; }
      public double Height { get; set; }
      public bool IsRecognized { get; set; }
      public long BlockId { get; set; }
      public Block Block { get; set; }
      public Collection<BarcodeImage> Images { get; private set; }

      public BarcodeViewModel ViewModel { get; set; }
      public IImage Image { get { return this.Images.FirstOrDefault(); } }

      /// <summary>
      /// 条码非空，且符合格式（若有）
      /// </summary>
      public bool IsValid
      {
         // Null or whitespace-only values are invalid, and an empty pattern accepts any other
         // value. The pattern is wrapped in ^(?:…)$, so it must match the whole value: pattern
         // \d{4} accepts 1234 but rejects 12345, and A|B accepts only A or B. An invalid pattern
         // makes Regex.IsMatch throw.
         get
         {
            if (string.IsNullOrWhiteSpace(this.Value))
               return false;
            return string.IsNullOrEmpty(this.Pattern) || Regex.IsMatch(this.Value, "^(?:" + this.Pattern + ")$");
         }
      }

      /// <summary>
      /// 已识别为 PassOK，输入的条码有效为 OK，否则待检查
      /// </summary>
      public short State
      {
         // The state is computed, not stored, and recognition takes priority: a recognized barcode
         // with an empty Value is still PassOK. An unrecognized one becomes OK once its entered
         // Value is valid and stays Alarmed until then.
         get
         {
            if (this.IsRecognized)
               return InspectionState.PassOK;
            return this.IsValid ? InspectionState.OK : InspectionState.Alarmed;
         }
      }

      /// <summary>
      /// Barcodes carry no defects, group or geometry.
      /// </summary>
      public string Defects { get { return ""; } }
      public string Group { get { return null; } }
      public string AlarmedGeometry { get { return null; } }
   }

   public class BadMark : IAlarmedItem
   {
      public long Id { get; set; }
      public string Name { get; set; }
      public double X { get; set; }
      public double Y { get; set; }
      public double Angle { get; set; }
      public double Width { get; set; }
      public double Height { get; set; }
      public long BlockId { get; set; }
      public Block Block { get; set; }

      public BadMarkViewModel ViewModel { get; set; }
      /// <summary>
      /// Bad marks are always PassOK and have no image, defects, group or geometry, and UpdateState
      /// does not read them.
      /// </summary>
      public short State { get { return InspectionState.PassOK; } }
      public string Defects { get { return ""; } }
      public IImage Image { get { return null; } }
      public string Group { get { return null; } }
      public string AlarmedGeometry { get { return null; } }
   }

   public class ComponentOffset
   {
      public long Id { get; set; }
      public double OffsetX { get; set; }
      public double OffsetY { get; set; }
      public double OffsetAngle { get; set; }
      public string ComponentName { get; set; }
      public long BlockId { get; set; }
      public Block Block { get; set; }
   }

   /// <summary>
   /// 各图像实体的共同部分；Uri 为 SPC 服务器提供该图像的路径
   /// </summary>
   public abstract class ImageEntity : IImage
   {
      public Guid Id { get; set; }
      public string IPE { get; set; }
      public double Width { get; set; }
      public double Height { get; set; }
      public byte[] Content { get; set; }
      /// <summary>
      /// The path is images/, then the concrete class name, then the Id. For example, an AlarmImage
      /// gets images/AlarmImage/ followed by its Guid in the default hyphenated format.
      /// </summary>
      public string Uri { get { return "images/" + this.GetType().Name + "/" + this.Id; } }
   }

   public class BoardImage : ImageEntity
   {
      public long InspectionId { get; set; }
      public Inspection Inspection { get; set; }
   }

   public class AlarmedComponentImage : ImageEntity
   {
      public long AlarmedComponentId { get; set; }
      public AlarmedComponent AlarmedComponent { get; set; }
   }

   public class ComponentReferenceImage : ImageEntity
   {
      public long AlarmedComponentId { get; set; }
      public AlarmedComponent AlarmedComponent { get; set; }
   }

   public class AlarmImage : ImageEntity
   {
      public long AlarmId { get; set; }
      public Alarm Alarm { get; set; }
   }

   public class BarcodeImage : ImageEntity
   {
      public long BarcodeId { get; set; }
      public Barcode Barcode { get; set; }
   }

   public class GlobalAlarmImage : ImageEntity
   {
      public long GlobalAlarmId { get; set; }
      public GlobalAlarm GlobalAlarm { get; set; }
   }
}
