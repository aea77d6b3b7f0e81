/*
 * Base view model for anything flagged on an inspection image. It exposes the model's position,
 * size and angle in pixels, along with state flags, names and defect text for binding. Derived
 * view models fill Alarms and ReferenceImages and may widen GetBoundsCore. BoundsSize then turns
 * those bounds into a size centred on the item. Change notifications come from BindableBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml.Media;

namespace Peldevio.AOI.SPC
{
   public class AlarmedItemViewModel : BindableBase
   {
      internal AlarmedItemViewModel(IAlarmedItem model)
      {
         this.Model = model;
         // The thumbnail is built only when the model has one, and it uses the same MMPerPixel
         // scale as X, Y, Width and Height.
         Image = Model.Image == null ? null : new ImageViewModel(Model.Image, Model.Block.Inspection.MMPerPixel);
      }

      bool _isSelected;

      /// <summary>
      /// 基础数据
      /// </summary>
      public IAlarmedItem Model { get; private set; }

      /// <summary>
      /// 缩略图
      /// </summary>
      public ImageViewModel Image { get; private set; }

      /// <summary>
      /// 该元素是坏板标记吗？
      /// </summary>
      public virtual bool IsBadMark { get { return false; } }

      /// <summary>
      /// 该元素是条码吗？
      /// </summary>
      public virtual bool IsBarcode { get { return false; } }

      /// <summary>
      /// Builds a width by height box centred on the origin and rotates it by angle degrees about
      /// that origin. It takes the axis-aligned box around the result, then moves it to (x, y). For
      /// example, width 10, height 4 and angle 90 give (-2, -5, 4, 10), and with x 100 and y 50
      /// that becomes (98, 45, 4, 10).
      /// </summary>
      protected static Windows.Foundation.Rect GetBoundsRect(
         double x, double y,
         double angle,
         double width, double height)
      {
         var bounds = new Windows.Foundation.Rect(-0.5 * width, -0.5 * height, width, height);
         // A zero angle skips the transform because the unrotated box is already exact.
         if (angle != 0)
         {
            var tr = new RotateTransform();
            tr.Angle = angle;
            bounds = tr.TransformBounds(bounds);
         }
         bounds.X += x;
         bounds.Y += y;
         return bounds;
      }
      /// <summary>
      /// AlarmedComponentViewModel overrides this to add its alarm boxes.
      /// </summary>
      protected virtual Windows.Foundation.Rect GetBoundsCore()
      {
         return GetBoundsRect(this.X, this.Y, this.Angle, this.Width, this.Height);
      }

      /// <summary>
      /// 最小包围盒大小
      /// </summary>
      public Windows.Foundation.Size BoundsSize
      {
         get
         {
            var bounds = this.GetBoundsCore();
            // Shifts the bounds so the item's centre is the origin, then doubles the farther edge
            // on each axis. This keeps the size centred on the item even when alarms stretch the
            // bounds to one side. For example, a relative left of -3 and right of 7 give width 14,
            // which becomes 15 after the one-pixel gap.
            bounds.X -= this.X;
            bounds.Y -= this.Y;

            double width = Math.Max(Math.Abs(bounds.Left), Math.Abs(bounds.Right)) * 2;
            double height = Math.Max(Math.Abs(bounds.Top), Math.Abs(bounds.Bottom)) * 2;

            // 额外宽度一个像素形成空隙
            return new Windows.Foundation.Size(width + 1.0, height + 1.0);
         }
      }
      /// <summary>
      /// 是否选中
      /// </summary>
      public bool IsSelected { 
         get { return _isSelected; } 
         set { 
            // Raises IsSelected on every set, even when the value is unchanged, because it does
            // not go through SetProperty.
            _isSelected = value;
            this.OnPropertyChanged("IsSelected");
         } 
      }
      /// <summary>
      /// 是否已检查
      /// </summary>
      public bool IsOK
      {
         // True for PassOK (0) and OK (1), and false for Alarmed, NG and Fixed.
         get { return InspectionState.IsOK(this.Model.State); }
      }
      /// <summary>
      /// 是否已补焊/修理过
      /// </summary>
      public bool IsFixed
      {
         // Fixed is -3, so a fixed item reports IsOK false.
         get { return this.Model.State == InspectionState.Fixed; }
      }
      /// <summary>
      /// 实际块
      /// </summary>
      public BlockViewModel Block
      {
         // Reads the back-link that the block's view model stored on the block model.
         get { return this.Model.Block.ViewModel; }
      }
      /// <summary>
      /// X 坐标， 像素
      /// </summary>
      public double X
      {
         // Millimetres divided by MMPerPixel, the same conversion used for Y, Width and Height.
         get { return Model.X / Model.Block.Inspection.MMPerPixel; }
      }
      /// <summary>
      /// Y 坐标， 像素
      /// </summary>
      public double Y
      {
         get { return Model.Y / Model.Block.Inspection.MMPerPixel; }
      }
      /// <summary>
      /// 角度
      /// </summary>
      public double Angle
      {
         get { return Model.Angle; }
      }
      /// <summary>
      /// 宽度 像素
      /// </summary>
      public double Width
      {
         get { return Model.Width / Model.Block.Inspection.MMPerPixel; }
      }
      /// <summary>
      /// 高度 像素
      /// </summary>
      public double Height
      {
         get { return Model.Height / Model.Block.Inspection.MMPerPixel; }
      }

      /// <summary>
      /// 位置 像素
      /// </summary>
      public Windows.Foundation.Point PositionByPixel
      {
         get { return new Windows.Foundation.Point(this.X, this.Y); }
      }
      /// <summary>
      /// 尺寸 像素
      /// </summary>
      public Windows.Foundation.Size SizeByPixel
      {
         get { return new Windows.Foundation.Size(this.Width, this.Height); }
      }

      /// <summary>
      /// 名称，带上SB1@1这样的后缀
      /// </summary>
      public string NameWithBlock
      {
         get
         {
            var model = this.Model;
            // For example, name R12 in block 2 gives "R12@2". A missing block or a block with
            // index 0 adds nothing.
            return model.Name + (model.Block == null || model.Block.Index == 0 ? "" : "@" + model.Block.Index.ToString());
         }
      }
      /// <summary>
      /// 贴片分组
      /// </summary>
      public string Group
      {
         get { return this.Model.Group; }
      }

      public override string ToString()
      {
         return this.NameWithBlock;
      }

      /// <summary>
      /// Notify IsOK and IsFixed.
      /// </summary>
      public void Refresh()
      {
         this.OnPropertyChanged("IsOK");
         this.OnPropertyChanged("IsFixed");
      }

      public string DisplayDefects
      {
         get
         {
            // Splits the stored codes on commas, then maps each code through the inspection's
            // defect definitions to a display name. The names and "|" are passed to Concat.
            var dict = this.Block.Inspection.DefectDefinitions;
            return this.Model.Defects.Split(',')
               .Select(x => dict.Get(x))
               .Concat("|");
         }
      }

      public string Defects
      {
         get { return this.Model.Defects; }
      }

      public short State { get { return this.Model.State; } }

      /// <summary>
      /// 报警列表，若有
      /// </summary>
      public IList<AlarmViewModel> Alarms { get; protected set; }

      /// <summary>
      /// 参考图，若有
      /// </summary>
      public IList<ImageViewModel> ReferenceImages { get; protected set; }

      /// <summary>
      /// 设置缺陷
      /// </summary>
      /// <param name="state">待设置的检查状态</param>
      /// <param name="defects">待设置的缺陷代码列表</param>
      public virtual void SetDefects(short state, string defects)
      {
      }

      /// <summary>
      /// 可能会由多个子元素合并为一个元素，列出所有子元素的报警类型。
      /// </summary>
      public virtual IEnumerable<string> AlarmTypes
      {
         get
         {
            // Collects the alarm type of every alarm view model. For barcodes this is empty
            // because their Alarms is an empty array.
            return this.Alarms.Select(a => a.Model.AlarmType);
         }
      }
      
      public string AlarmedGeometry
      {
         get
         {
            var geo = Model.AlarmedGeometry;
            // Geometry text longer than 128 × 1024 = 131072 characters is reported as null.
            // Shorter text, or null, passes through unchanged.
            if (geo != null && geo.Length > 128 * 1024)
               return null;
            return geo;
         }
      }
   }
}
