/*
 * Wraps one loaded inspection for display and review. The constructor records the state as loaded
 * and can cut the model down to the blocks that match one board barcode. It then recomputes the
 * model state, builds a view model for each remaining block and links the model back to itself.
 * Display properties read the model live, and IsChecked recomputes the model state on every read.
 * Refresh is needed after alarm or component states change, since nothing else here raises
 * notifications for the counts or the checked flag.
 */
namespace Peldevio.AOI.SPC
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public class InspectionViewModel : BindableBase
    {
        public InspectionViewModel(SPCContext ctx, DefectDefinitions defectDefinitions, Inspection model, string singleBoardBarcode = null)
        {
            this.DefectDefinitions = defectDefinitions;
            this.Context = ctx;
            // Taken before any UpdateState call, so OrgState keeps the state as loaded.
            // InReclassificationMode, tested just below, reads it, so this assignment has to come
            // first.
            OrgState = model.State;
            this.BoardImage = model.Image == null ? null : new ImageViewModel(model.Image, model.MMPerPixel);
            if (!string.IsNullOrWhiteSpace(singleBoardBarcode) && !InReclassificationMode)
            {
                singleBoardBarcode = singleBoardBarcode.Trim();
                // A barcode matches after trimming and ignoring case, and a block is selected if
                // any of its barcodes matches.
                var blocks = model.Blocks.Where(b => b.Barcodes.Any(bc => string.Equals(bc.Value, singleBoardBarcode, StringComparison.OrdinalIgnoreCase))).ToList();
                // The model is cut down only when something matched and the match is not block 0
                // alone. If only block 0 matches, all blocks are kept; if block 2 matches, block 2
                // is kept and the rest are dropped.
                if (blocks.Count > 0 && (blocks.Count != 1 || blocks[0].Index != 0))
                {
                    InSingleBoardReparingMode = true;
                    // ToList copies the blocks to remove first, so model.Blocks can be changed
                    // while they are walked.
                    foreach (var block in model.Blocks.Where(b => !blocks.Contains(b)).ToList())
                    {
                        model.Blocks.Remove(block);
                    }

                    model.UpdateState();
                }
            }

            // Runs after any pruning, so the model state and the BlockViewModels built next cover
            // only the kept blocks.
            model.UpdateState();
            this.Blocks = model.Blocks.Select(m => new BlockViewModel(m)).ToList();
            this.Model = model;
            Model.ViewModel = this;
        }

        public SPCContext Context { get; set; }
        public short OrgState { get; private set; }
        public Inspection Model { get; private set; }
        public IList<BlockViewModel> Blocks { get; private set; }
        public ImageViewModel BoardImage { get; private set; }
        public bool NeedCheck => Blocks.Any(b => b.NeedCheck);
        public DefectDefinitions DefectDefinitions { get; private set; }
        public bool InSingleBoardReparingMode { get; private set; }
        public bool InRepairMode => OrgState == InspectionState.InRepairs;
        public bool InReclassificationMode => OrgState == InspectionState.InReclassification;

        public double Width
        {
            // Gives the board size in pixels: a 200 mm board at 0.02 mm per pixel is 10000 pixels
            // wide.
            get { return Model.BoardWidth / Model.MMPerPixel; }
        }

        public double Height
        {
            get { return Model.BoardHeight / Model.MMPerPixel; }
        }

        public int ImageDataSize
        {
            get
            {
                return Model.GetImageDataSize();
            }
        }

        public bool IsChecked
        {
            get
            {
                // Reading this property updates the model state as a side effect before testing
                // it.
                Model.UpdateState();
                return InspectionState.IsChecked(Model.State) && Blocks.All(b => b.IsChecked);
            }
        }

        public void Refresh()
        {
            // Raises change notifications for the three values that depend on component and alarm
            // states.
            OnPropertyChanged(nameof(IsChecked));
            OnPropertyChanged(nameof(NGCountDisplay));
            OnPropertyChanged(nameof(AlarmCountDisplay));
        }

        public short UpdateState()
        {
            return Model.UpdateState();
        }

        public DateTime InspectedTime => Model.InspectedTime;
        public string DisplayName => Model.BoardName.Truncate(100);
        public string Barcodes => Blocks.SelectMany(b => b.Barcodes).Select(bc => bc.Value).Concat(",").Truncate(100);
        public int BadBlockCount => Blocks.Count(b => b.IsBad);
        public bool HasBadBlock => Blocks.Any(b => b.IsBad);
        public string Station => Model.Station.ToUpper();
        public long Id => Model.Id;

        public string NGCountDisplay
        {
            get
            {
                // An OK inspection shows "P". Otherwise this counts the checked, not-OK alarmed
                // components of good blocks, plus such global alarms when GD is enabled. For
                // example, 3 components and 2 global alarms give "5", and a total above 99 shows
                // "99+".
                if (Model.State == InspectionState.OK) return "P";
                var count =
                    Model.Blocks.Where(b => !b.IsBad)
                    .SelectMany(b => b.AlarmedComponents)
                    .Where(c => !InspectionState.IsOK(c.State) && InspectionState.IsChecked(c.State))
                    .Count();
                if (Model.GDEnabled)
                {
                    count += Model.Blocks.Where(b => !b.IsBad)
                    .SelectMany(b => b.GlobalAlarms)
                    .Where(a => !InspectionState.IsOK(a.State) && InspectionState.IsChecked(a.State))
                    .Count();
                }

                return count > 99 ? "99+" : count.ToString();
            }
        }

        public string AlarmCountDisplay
        {
            get
            {
                // Counts every alarm in good blocks, whatever its state. With GD enabled each part
                // is capped separately, so 150 components and 4 global alarms give "99+/4". With
                // no alarms at all the text is empty.
                var componentCount =
                    Model.Blocks.Where(b => !b.IsBad)
                    .SelectMany(b => b.AlarmedComponents)
                    .Count();
                if (Model.GDEnabled)
                {
                    var globalAlarmCount = Model.Blocks.Where(b => !b.IsBad)
                    .SelectMany(b => b.GlobalAlarms)
                    .Count();

                    if (componentCount == 0 && globalAlarmCount == 0)
                    {
                        return "";
                    }
                    var componentCountText = componentCount > 99 ? "99+" : componentCount.ToString();
                    var globalAlarmCountText = globalAlarmCount > 99 ? "99+" : globalAlarmCount.ToString();
                    return componentCountText + "/" + globalAlarmCountText;
                }
                else
                {
                    if (componentCount == 0)
                    {
                        return "";
                    }
                    else
                    {
                        return componentCount > 99 ? "99+" : componentCount.ToString();
                    }
                }
            }
        }

        public bool GDEnabled
        {
            get
            {
                return Model.GDEnabled;
            }
        }

        public bool HasMarkErrors
        {
            get
            {
                return Model.MarkErrors != 0;
            }
        }

        public IEnumerable<ImageViewModel> PreloadImages
        {
            get
            {
                // Block images come first, and the board image is added last.
                return Blocks.SelectMany(b => b.PreloadImages).Concat(new ImageViewModel[] { BoardImage });
            }
        }
    }
}
