/*
 * Wraps a Barcode model as an alarmed item that reports IsBarcode true. It exposes the barcode's
 * pattern, value and recognition flags, and lets a bound editor change the value.
 */
namespace Peldevio.AOI.SPC
{
   public class BarcodeViewModel : AlarmedItemViewModel
   {
      public new Barcode Model { get { return (Barcode)base.Model; } }

      public override bool IsBarcode
      {
         get
         {
            return true;
         }
      }

      public BarcodeViewModel(Barcode model)
         : base(model)
      {
         Model.ViewModel = this;
         // Empty arrays rather than null, so Alarms, AlarmTypes and ReferenceImages enumerate
         // nothing for a barcode.
         this.Alarms = new AlarmViewModel[0];
         this.ReferenceImages = new ImageViewModel[0];
      }

      public string Pattern { get { return Model.Pattern ?? ""; } }

      public bool IsValid { get { return Model.IsValid; } }

      public string Value
      {
         get { return Model.Value; }
         set
         {
            // Raises IsValid after the value changes. Value itself is not raised.
            Model.Value = value;
            this.OnPropertyChanged("IsValid");
         }
      }

      public bool IsRecognized { get { return Model.IsRecognized; } }
   }
}
