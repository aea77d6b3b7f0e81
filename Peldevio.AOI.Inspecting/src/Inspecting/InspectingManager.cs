/*
 * Drives the review of alarmed components for one inspection. A view over the alarmed items of the
 * non-bad blocks holds the current selection. Three defect-button groups (common OK, the current
 * item's alarms, other defects) are shown as one grouped view. Changing the current item through
 * Next, MoveToNext, MoveToPrevious or Select fires OnComponentChanged, which narrows the alarm
 * group, marks the selected item and recolors the buttons. CheckIn writes an OK or NG verdict onto
 * the current item. The groups must exist before the first selection change, so the constructor
 * builds them before calling Next.
 */
using Windows.UI.Xaml.Data;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Peldevio.AOI.Inspecting
{
    class InspectingManager : Peldevio.BindableBase
    {
        public Peldevio.AOI.SPC.InspectionViewModel Inspection { get; private set; }

        public DefectDefinitions DefectDefinitions => Inspection.DefectDefinitions;

        public ICollectionView DefectsView { get; private set; }
        public ICollectionView AlarmedItemsView { get; private set; }
        public ZoomManager ZoomManager { get; private set; }

        private DefectGroup _commonDefectGroup = new DefectGroup { Name = Strings.GetString("_Common") };
        private DefectGroup _alarmedDefectGroup = new DefectGroup { Name = Strings.GetString("_Alarm") };
        private DefectGroup _etcDefectGroup = new DefectGroup { Name = Strings.GetString("_Etc") };
        private bool _isZoomOut;
        private CollectionViewSource _alarmedItemsViewSource;

        public InspectingManager(Peldevio.AOI.SPC.InspectionViewModel inspection)
        {
            Inspection = inspection;

            // Barcode items sort after all others, and OrderBy is stable, so block order is kept
            // within each part. ToList makes a fixed copy, so items added to the blocks later are
            // not shown.
            _alarmedItemsViewSource = new CollectionViewSource()
            {
                Source = inspection.Blocks
                    .Where(b => !b.IsBad)
                    .SelectMany(b => b.AlarmedItems)
                    .OrderBy(x => x.IsBarcode ? 1 : 0)
                    .ToList()
            };
            AlarmedItemsView = _alarmedItemsViewSource.View;
            // Starts with no current item so that Next below scans from position 0 for the first
            // item in Alarmed state.
            AlarmedItemsView.MoveCurrentToPosition(-1);
            AlarmedItemsView.CurrentChanged += (s,e) => OnComponentChanged();

            // Must run before Next, because OnComponentChanged filters and recolors the groups
            // filled here.
            InitDefectsView(inspection.Model);
            Next();

            ZoomManager = ZoomManager.Current;
        }

        public bool MoveToPrevious()
        {
            var current = AlarmedItemsView;
            // Position 0, or -1 when nothing is selected, has no earlier item.
            if (current.CurrentPosition <= 0)
                return false;

            if (Inspection.InRepairMode)
            {
                // Repair mode skips items already judged OK by taking the highest earlier index
                // that is not OK. For example, with current 4 and items 1 and 3 not OK, it moves
                // to 3.
                var found = Enumerable.Range(0, current.CurrentPosition)
                    .Where(i => !((SPC.AlarmedItemViewModel)current[i]).IsOK)
                    .Reverse().Take(1).ToArray();
                if (found.Length == 0)
                    return false;

                return current.MoveCurrentToPosition(found[0]);
            }

            return AlarmedItemsView.CurrentPosition > 0 && current.MoveCurrentToPrevious();
        }

        public bool MoveToNext()
        {
            var current = AlarmedItemsView;
            var i0 = current.CurrentPosition;
            if (i0 >= current.Count)
                return false;

            if (Inspection.InRepairMode)
            {
                // Scans from the item after the current one to the end for the first item that is
                // not OK. From -1 the scan starts at 0.
                var found = Enumerable.Range(i0 + 1, current.Count - (i0 + 1))
                    .Where(i => !((SPC.AlarmedItemViewModel)current[i]).IsOK)
                    .Take(1).ToArray();
                if (found.Length == 0)
                    return false;

                return current.MoveCurrentToPosition(found[0]);
            }

            // Outside repair mode it steps one item and refuses to move past the last.
            return AlarmedItemsView.CurrentPosition < AlarmedItemsView.Count - 1 && current.MoveCurrentToNext();
        }

        public bool IsZoomOut
        {
            get { return _isZoomOut; }
            set { _isZoomOut = value; OnPropertyChanged(); }
        }

        private void InitDefectsView(Peldevio.AOI.SPC.Inspection inspection)
        {
            _commonDefectGroup.Source = new List<DefectButtonItem>
            {
                new DefectButtonItem
                {
                    Name = "OK",
                    DisplayName = Strings.GetString("_OK"),
                    Cat = Strings.GetString("_Common"),
                    IsOK = true,
                    Color = "Green",
                    ShortcutKey = "+"
                }
            };
            // The always-true filter copies the whole Source into the group, making the OK button
            // visible.
            _commonDefectGroup.Filter(_ => true);

            // OK and NG definitions are left out; they are covered by the common OK button and
            // NGItem.
            var defects = this.DefectDefinitions.Defects
                .Where(x => !DefectDefinitions.EqualsOKorNG(x))
                .Distinct().ToList();
            var keyDict = new Dictionary<string, string>();
            // The first nine defects get shortcut keys "1" to "9"; getKey returns an empty key for
            // the rest.
            defects.Take(9).ForEachIndexed((i, n) => keyDict[n] = (i + 1).ToString());
            Func<string, string> getKey = n =>
            {
                string v;
                return keyDict.TryGetValue(n, out v) ? v : "";
            };

            // Offers every defect plus any alarm type found on an alarmed component, including
            // ones absent from the definitions. The group stays empty until OnComponentChanged
            // filters it to the current item's alarm types.
            var alarmedDefects = defects.Concat(inspection.Blocks.SelectMany(b => b.AlarmedComponents
                    .SelectMany(c => c.Alarms.Select(a => a.AlarmType))))
                .Distinct().Select(n => new DefectButtonItem
                {
                    Name = n,
                    DisplayName = this.DefectDefinitions.Get(n),
                    Color = "Red",
                    ShortcutKey = getKey(n)
                }).ToList();

            _alarmedDefectGroup.Source = alarmedDefects;

            // Holds the same defects in the same order as the key assignment, so shortcut N
            // matches GetDefectButtonItemByNum(N).
            _etcDefectGroup.Source = defects.Select(n =>
                new DefectButtonItem
                {
                    Name = n,
                    DisplayName = this.DefectDefinitions.Get(n),
                    Color = "#FF3F3F3F",
                    ShortcutKey = getKey(n),
                })
                .ToList();
            _etcDefectGroup.Filter(_ => true);

            // Groups appear in the order common, alarm, other.
            DefectsView = new CollectionViewSource
            {
                IsSourceGrouped = true,
                Source = new[]
                {
                    _commonDefectGroup,
                    _alarmedDefectGroup,
                    _etcDefectGroup
                },
            }.View;
        }

        public DefectButtonItem OKItem
        {
            get { return _commonDefectGroup.FirstOrDefault(); }
        }
        public DefectButtonItem NGItem
        {
            get
            {
                // Returns the first visible alarm button. When none is shown, it builds a new NG
                // button that belongs to no group and so is never recolored.
                return _alarmedDefectGroup.FirstOrDefault()
                    ?? new DefectButtonItem
                    {
                        Name = "NG",
                        DisplayName = this.DefectDefinitions.Get("NG"),
                        Color = "#FF3F3F3F",
                    };
            }
        }

        public DefectButtonItem GetDefectButtonItemByNum(int num)
        {
            // num is 1-based: 1 returns the first button, which carries key "1".
            return _etcDefectGroup.Skip(num - 1).FirstOrDefault();
        }

        private void OnComponentChanged()
        {
            var current = CurrentComponent;
            if (current == null)
            {
                // With no current item, the alarm group is emptied.
                _alarmedDefectGroup.Filter(item => false);
            }
            else
            {
                var alarmNames = current.AlarmTypes.ToImmutableHashSet();
                _alarmedDefectGroup.Filter(item => alarmNames.Contains(item.Name));
            }

            foreach(SPC.AlarmedItemViewModel i in AlarmedItemsView)
            {
                i.IsSelected = (i == current);
            }

            ChangeDefectItemColors();

            OnPropertyChanged("CurrentComponent");
        }
        private void ChangeDefectItemColors()
        {
            var current = CurrentComponent;

            // Every button goes back to grey first, so only the rules below set any other color.
            foreach (var i in _commonDefectGroup.Concat(_alarmedDefectGroup).Concat(_etcDefectGroup))
                i.Color = "#FF3F3F3F";

            if (current != null)
            {
                // An unchecked item shows OK in green and all of its alarm buttons in dark red as
                // prompts.
                if (!SPC.InspectionState.IsChecked(current.Model.State))
                {
                    OKItem.Color = "Green";

                    foreach (var i in _alarmedDefectGroup)
                        i.Color = "DarkRed";
                }
                else
                {
                    if (SPC.InspectionState.IsOK(current.Model.State))
                    {
                        OKItem.Color = "LimeGreen";
                    }
                    else
                    {
                        var defects = current.Model.Defects;
                        // Buttons whose Name equals the stored Defects value turn red. A name
                        // present in both the alarm and other groups colors both buttons.
                        Func<DefectButtonItem, bool> s = i => defects == i.Name;

                        foreach (var i in _commonDefectGroup.Concat(_alarmedDefectGroup).Concat(_etcDefectGroup)
                            .Where(s))
                            i.Color = "Red";
                    }
                }
            }
        }

        public SPC.AlarmedItemViewModel CurrentComponent => AlarmedItemsView.CurrentItem as SPC.AlarmedItemViewModel;

        public void Select(SPC.AlarmedItemViewModel component)
        {
            AlarmedItemsView.MoveCurrentTo(component);
        }

        public void CheckIn(DefectButtonItem item)
        {
            if(item == null)
                return;

            var current = CurrentComponent;
            if (current == null)
                return;

            if (item.IsOK)
            {
                // OK clears the defect name; NG stores the chosen button's name.
                current.SetDefects(SPC.InspectionState.OK, "");
            }
            else
            {
                current.SetDefects(SPC.InspectionState.NG, item.Name);
            }

            ChangeDefectItemColors();

            Inspection.Refresh();
        }

        /// <summary>
        /// Finds the next item still in Alarmed state after the current one, wrapping to the start.
        /// For example, with 5 items, current 3 and only item 1 Alarmed, the forward scan ends at
        /// 5, the wrap scan stops at 1, and 1 becomes current.
        /// </summary>
        public bool Next()
        {
            var items = AlarmedItemsView;
            if (items.Count == 0)
                return false;

            var currentIndex = items.CurrentPosition;
            var i = currentIndex + 1;
            for (; i < items.Count; ++i)
            {
                var x = (SPC.AlarmedItemViewModel) items[i];
                if (x.Model.State == SPC.InspectionState.Alarmed)
                    break;
            }

            if (i >= items.Count)
            {
                i = 0;
                for (; i < currentIndex; ++i)
                {
                    var x = (SPC.AlarmedItemViewModel) items[i];
                    if (x.Model.State == SPC.InspectionState.Alarmed)
                        break;
                }
            }

            // When no other item is Alarmed, the wrap scan stops at currentIndex and false is
            // returned. With nothing selected (-1) and no Alarmed item, i ends at 0, so the first
            // item is selected anyway.
            if (i != currentIndex)
            {
                items.MoveCurrentToPosition(i);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A visible button list that keeps the full Source aside and shows the subset passing the
        /// last filter.
        /// </summary>
        private class DefectGroup : ObservableCollection<DefectButtonItem>
        {
            public IList<DefectButtonItem> Source { get; set; }

            public string Name { get; set; }

            /// <summary>
            /// Brings the visible list in line with the filtered Source in place, inserting or
            /// removing single entries so bindings see small changes. For each kept item at target
            /// position i, a failed lookup inserts it at i; otherwise the i2 - i entries in front
            /// of it are removed. For example, [A,B,C] filtered to [A,C] keeps A at 0, finds C at
            /// 2, and removes B.
            /// </summary>
            public void Filter(Func<DefectButtonItem, bool> filter)
            {
                var i = 0;
                foreach (var item in Source.Where(filter))
                {
                    int i2;
                    if ((i2 = this.IndexOf(item, i)) < 0)
                    {
                        InsertItem(i, item);
                    }
                    else
                    {
                        for (var k = 0; k < i2 - i; ++k)
                            this.RemoveAt(i);
                    }
                    ++i;
                }
                // Entries past the last kept position are ones the filter dropped.
                for (var k = this.Count - 1; k >= i; --k)
                    this.RemoveAt(k);
            }
        }
    }
}
