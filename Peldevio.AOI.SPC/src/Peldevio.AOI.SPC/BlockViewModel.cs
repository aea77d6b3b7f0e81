/*
 * Wraps a Block model and builds immutable lists of child view models once, in the constructor,
 * while linking the model back to this instance. AlarmedItems is a fresh iterator on every access.
 * It yields alarmed components, then global alarms, then unrecognized barcodes, then bad marks.
 * NeedCheck and IsChecked are computed from these lists on each read, and Refresh reaches only the
 * alarmed components.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml.Data;
using System.Collections;
using System.Collections.Immutable;

namespace Peldevio.AOI.SPC
{
    public class BlockViewModel
    {
        public Block Model { get; private set; }

        public IImmutableList<AlarmedComponentViewModel> AlarmedComponents { get; private set; }

        public IImmutableList<GlobalAlarmViewModel> GlobalAlarms { get; private set; }

        public IImmutableList<BarcodeViewModel> Barcodes { get; private set; }

        public IImmutableList<BadMarkViewModel> BadMarks { get; private set; }

        public IEnumerable<AlarmedItemViewModel> AlarmedItems => GetAlarmedItems();

        private IEnumerable<AlarmedItemViewModel> GetAlarmedItems()
        {
            foreach (var alarmedComponent in AlarmedComponents)
            {
                yield return alarmedComponent;
            }

            foreach (var globalAlarm in GlobalAlarms)
            {
                yield return globalAlarm;
            }

            // Barcodes that were recognized are skipped, so only unrecognized ones count as
            // alarmed items.
            foreach (var barcode in Barcodes.Where(b => !b.IsRecognized))
            {
                yield return barcode;
            }

            foreach (var badMark in BadMarks)
            {
                yield return badMark;
            }
        }

        /// <summary>
        /// False for a bad block; bad marks are not considered here, unlike in AlarmedItems.
        /// </summary>
        public bool NeedCheck => !IsBad && (AlarmedComponents.Any() || GlobalAlarms.Any() || Barcodes.Any(b => !b.IsRecognized));

        internal BlockViewModel(Block model)
        {
            Model = model;
            // The back-reference is set before the child lists are built.
            Model.ViewModel = this;
            AlarmedComponents = model.AlarmedComponents.Select(m => new AlarmedComponentViewModel(m)).ToImmutableList();
            GlobalAlarms = model.GlobalAlarms.Select(m => new GlobalAlarmViewModel(m)).ToImmutableList();
            Barcodes = model.Barcodes.Select(m => new BarcodeViewModel(m)).ToImmutableList();
            BadMarks = model.BadMarks.Select(m => new BadMarkViewModel(m)).ToImmutableList();
        }

        public InspectionViewModel Inspection => (InspectionViewModel)Model.Inspection.ViewModel;

        public void Refresh()
        {
            foreach (var alarmedComponent in AlarmedComponents)
            {
                alarmedComponent.Refresh();
            }
        }

        /// <summary>
        /// A block with no alarmed items counts as checked. AlarmedItems is enumerated twice, and
        /// each enumeration rebuilds the iterator.
        /// </summary>
        public bool IsChecked => AlarmedItems.Any() ? AlarmedItems.All(i => InspectionState.IsChecked(i.State)) : true;

        public bool IsBad => Model.IsBad;

        /// <summary>
        /// Lists every component's main image first, then all reference images of all components.
        /// </summary>
        public IEnumerable<ImageViewModel> PreloadImages => AlarmedComponents.Select(c => c.Image).Concat(AlarmedComponents.SelectMany(c => c.ReferenceImages));
    }
}
