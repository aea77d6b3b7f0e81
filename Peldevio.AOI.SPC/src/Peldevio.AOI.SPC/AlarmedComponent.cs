/*
 * View models for an alarmed component and its alarms. Geometry is converted from millimetres to
 * pixels by dividing by the inspection's MMPerPixel. The component view model builds one
 * AlarmViewModel per model alarm and one ImageViewModel per reference image. Its bounds cover its
 * own box plus every alarm's box. Each constructor stores itself in its model's ViewModel
 * property, and AlarmViewModel.AlarmedComponent uses that link to find its parent.
 */
using System.Linq;

namespace Peldevio.AOI.SPC
{
   public sealed class AlarmedComponentViewModel : AlarmedItemViewModel
   {
      internal AlarmedComponentViewModel(AlarmedComponent model)
         : base(model)
      {
         // The back-link is what AlarmViewModel.AlarmedComponent reads. Select plus ToList copies
         // the lists once here, so later changes to model.Alarms or model.ReferenceImages do not
         // show up in these lists.
         model.ViewModel = this;
         this.Alarms = model.Alarms.Select(m => new AlarmViewModel(m)).ToList();
         this.ReferenceImages = model.ReferenceImages
            .Select(m => new ImageViewModel(m, model.Block.Inspection.MMPerPixel))
            .ToList();
      }

      public new AlarmedComponent Model { get { return (AlarmedComponent)base.Model; } }

      /// <summary>
      /// Writes the state and codes into the model, then raises the three properties read straight
      /// from them. IsOK and IsFixed also depend on State, but only Refresh raises those.
      /// </summary>
      public override void SetDefects(short state, string defects)
      {
         this.Model.State = state;
         this.Model.Defects = defects;
         this.OnPropertyChanged("State");
         this.OnPropertyChanged("Defects");
         this.OnPropertyChanged("DisplayDefects");
      }

      protected override Windows.Foundation.Rect GetBoundsCore()
      {
         // Starts from the component's own rotated box and widens it with each alarm's rotated
         // box, so BoundsSize leaves room for alarms that stick out past the component. Rect.Union
         // changes bounds in place.
         var bounds = base.GetBoundsCore();
         foreach (var a in Alarms)
         {
            var rect = AlarmedItemViewModel.GetBoundsRect(a.X, a.Y, a.Angle, a.Width, a.Height);
            bounds.Union(rect);
         }
         return bounds;
      }
   }

   public class AlarmViewModel
   {
      public AlarmViewModel(Alarm model)
      {
         Model = model;
         Model.ViewModel = this;
         // The alarm thumbnail exists only when the model carries an image, and it uses the same
         // scale as the coordinates below.
         Image = Model.Image == null ? null : new ImageViewModel(Model.Image, Model.AlarmedComponent.Block.Inspection.MMPerPixel);
      }

      public Alarm Model { get; private set; }

      public ImageViewModel Image { get; private set; }

      public AlarmedComponentViewModel AlarmedComponent
      {
         get { return this.Model.AlarmedComponent.ViewModel; }
      }

      /// <summary>
      /// Divides millimetres by MMPerPixel. For example, 5.0 mm at 0.02 mm per pixel gives 250
      /// pixels. Angle is passed through unchanged.
      /// </summary>
      public double X
      {
         get { return Model.X / Model.AlarmedComponent.Block.Inspection.MMPerPixel; }
      }

      public double Y
      {
         get { return Model.Y / Model.AlarmedComponent.Block.Inspection.MMPerPixel; }
      }

      public double Angle
      {
         get { return Model.Angle; }
      }

      public double Width
      {
         get { return Model.Width / Model.AlarmedComponent.Block.Inspection.MMPerPixel; }
      }

      public double Height
      {
         get { return Model.Height / Model.AlarmedComponent.Block.Inspection.MMPerPixel; }
      }
   }
}
