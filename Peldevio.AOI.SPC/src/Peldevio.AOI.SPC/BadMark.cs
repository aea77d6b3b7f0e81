/*
 * Wraps a BadMark model as an alarmed item that reports IsBadMark true and links the model back to
 * this view model.
 */
namespace Peldevio.AOI.SPC
{
   public class BadMarkViewModel : AlarmedItemViewModel
   {
      public new BadMark Model { get { return (BadMark)base.Model; } }

      public override bool IsBadMark
      {
         get
         {
            return true;
         }
      }

      public BadMarkViewModel(BadMark model)
         : base(model)
      {
         Model.ViewModel = this;
      }
   }
}
