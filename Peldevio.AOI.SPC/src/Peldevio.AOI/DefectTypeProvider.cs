/*
 * Keeps an observable list of selectable entries. Three fixed entries (pass, fail and "more...")
 * come first, followed by a page of up to ten defect names. Each entry carries a short key and an
 * action. Pass, fail and each defect name raise DefectItemSelected with their name. "More..."
 * replaces the page with the next names from the array and wraps back to the start after the end.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml;
using System.Collections.Immutable;

namespace Peldevio.AOI
{
    public sealed class DefectTypeProvider : BindableBase
    {
        public class DefectItem
        {
            public String Key { get; private set; }
            public String Name { get; private set; }
            public Action Select { get; private set; }

            public DefectItem(String name, String key, Action select)
            {
                Name = name;
                Key = key;
                Select = select;
            }
        }
        public ObservableCollection<DefectItem> DefectItems { get; private set; }
        public event EventHandler<String> DefectItemSelected;

        String[] _defectNames = new[]
        { 
            "缺件", "偏移", "侧立", "立碑", "反贴", "错件", "极反",
            "缺锡", "多锡", "虚焊", "翘脚", "桥连", "破损", "刮痕",
            "无引脚", "错插", "锡珠", "异物", "通孔" };

        public DefectTypeProvider()
        {
            DefectItems = new ObservableCollection<DefectItem>();
            // The fixed entries use the keys "+", "-" and ".", while page entries use the digits 0
            // to 9.
            DefectItems.Add(new DefectItem("合格", "+", () => RaiseSelectEvent("合格")));
            DefectItems.Add(new DefectItem("不良", "-", () => RaiseSelectEvent("不良")));
            DefectItems.Add(new DefectItem("更多...", ".", () => SwitchDefects()));
            SwitchDefects();
        }

        int _switchIndex;
        void SwitchDefects()
        {
            var count = 0;
            // Removes only the current page and leaves the three fixed entries in place.
            while (DefectItems.Count > 3)
            {
                DefectItems.RemoveAt(DefectItems.Count - 1);
            }

            // With 19 names, the first page shows names 0 to 9 and moves the index to 10. The
            // second page shows the remaining 9, and the index then becomes 19 % 19 = 0.
            foreach (var name in _defectNames.Skip(_switchIndex).Take(10))
            {
                // Each lambda captures its own loop variable, so every entry raises its own name.
                DefectItems.Add(new DefectItem(name, count.ToString(), () => RaiseSelectEvent(name)));
                count++;
            }
            _switchIndex += count;
            _switchIndex %= _defectNames.Length;
        }

        private void RaiseSelectEvent(string defectName)
        {
            // If there are no subscribers, the selection is silently dropped.
            if (DefectItemSelected == null)
                return;
            DefectItemSelected(this, defectName);
        }
    }

}
