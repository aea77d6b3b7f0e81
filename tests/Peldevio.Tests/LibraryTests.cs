/*
 * Checks the client libraries' rules without a running server, against an in-memory board built by
 * Board and the shared default defect table in Defs. Each test builds its own objects, asserts on
 * derived values, and restores any static state it changes in a finally block: cultures through
 * InCulture, SPCContext.SPCServer, and Settings. The view-model tests use Board's shape: three
 * blocks, with block 2 bad and block 1 carrying an extra barcode and a bad mark. They trace how
 * millimetre values become pixel sizes, counts and check states.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using OxyPlot.Axes;
using OxyPlot.Series;
using Peldevio.AOI;
using Peldevio.AOI.Inspecting;
using Peldevio.AOI.Reporting;
using Peldevio.AOI.SPC;
using Peldevio.Xaml.Converters;
using Windows.Foundation;
using Xunit;

namespace Peldevio.Tests
{
    /// <summary>The libraries' rules without the server: defect definitions, states, view models, reporting, extensions, settings.</summary>
    public class LibraryTests
    {
        /// <summary>
        /// One shared default definition table, used by every view-model test and by the
        /// default-table assertions.
        /// </summary>
        internal static readonly DefectDefinitions Defs = DefectDefinitions.GetDefault();

        /// <summary>
        /// Sets both the formatting and UI culture, because lookups such as Get and DisplayDefects
        /// go by culture. The finally block puts both back even when an assertion throws, so a
        /// failure cannot leak a culture into later tests.
        /// </summary>
        internal static void InCulture(string name, Action action)
        {
            var (c, ui) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(name);
            try { action(); }
            finally { CultureInfo.CurrentCulture = c; CultureInfo.CurrentUICulture = ui; }
        }

        /// <summary>A board as the OData client gives it: blocks 0 and 1, bad block 2; 0.1 mm a pixel.</summary>
        internal static Inspection Board(short state = InspectionState.Alarmed, bool gd = false)
        {
            // At 0.1 mm a pixel, the view model turns 100 by 50 into 1000 by 500 pixels; component
            // X 10 becomes 100 and alarm width 0.5 becomes 5.
            var insp = new Inspection { Id = 7, BoardName = "B1", Station = "s1", MMPerPixel = 0.1, BoardWidth = 100, BoardHeight = 50, State = state, GDEnabled = gd };
            // These 10 bytes, plus 5 per component image and 3 per alarm image in each of the
            // three blocks, give ImageDataSize 10 + 3 * (5 + 3) = 34. The bad block is included in
            // that sum.
            insp.Images.Add(new BoardImage { Id = Guid.NewGuid(), Width = 100, Height = 50, Content = new byte[10], Inspection = insp });
            for (var i = 0; i < 3; i++)
            {
                var b = new Block { Id = i + 1, Index = i, IsBad = i == 2, Inspection = insp };
                // State -1 with empty Defects leaves every component unchecked. Block 1's
                // 90-degree angle swaps its bounds to 21 by 41, where the others get 41 by 21.
                var c = new AlarmedComponent { Name = "C" + i, X = 10, Y = 5, Width = 4, Height = 2, Angle = i == 1 ? 90 : 0, State = -1, Defects = "", AlarmedGeometry = "M 0,0 L 1,1", Block = b };
                c.Images.Add(new AlarmedComponentImage { Id = Guid.NewGuid(), Width = 6, Height = 4, Content = new byte[5], AlarmedComponent = c });
                var a = new Alarm { AlarmType = "偏移", X = 10, Y = 5, Width = 0.5, Height = 0.5, AlarmedComponent = c };
                a.Images.Add(new AlarmImage { Id = Guid.NewGuid(), Width = 1, Height = 1, Content = new byte[3], Alarm = a });
                c.Alarms.Add(a);
                b.AlarmedComponents.Add(c);
                // Every block, the bad one included, gets one unchecked global alarm.
                b.GlobalAlarms.Add(new GlobalAlarm { X = 20, Y = 20, Width = 1, Height = 1, State = -1, Defects = "", Block = b });
                b.Barcodes.Add(new Barcode { Name = "bc", Value = "BC" + i, IsRecognized = true, Block = b });
                insp.Blocks.Add(b);
            }
            var b1 = insp.Blocks[1];
            // The value "abc" fails the pattern, and IsRecognized is left unset. That makes this
            // the only barcode that shows up as an alarmed item and starts invalid.
            b1.Barcodes.Add(new Barcode { Name = "bc2", Value = "abc", Pattern = "[A-Z]{3}", Block = b1 });
            b1.BadMarks.Add(new BadMark { Name = "BM", X = 1, Y = 1, Width = 1, Height = 1, Block = b1 });
            return insp;
        }

        [Fact]
        public void DefectDefinitions_LoadFromXml_FallsBackByCulture()
        {
            // Two entries, one with a blank default and one with none, are dropped. OK is kept out
            // of Defects but still maps back through RevertDictionary.
            const string xml = "<defects><defect><default>OK</default><en>Good</en></defect>" +
                "<defect><default>X1</default><en>Name-en</en><en-US>Name-US</en-US></defect>" +
                "<defect><default> </default><en>blank</en></defect><defect><en>nocode</en></defect>" +
                "<defect><default>X2</default><en>Name-en</en></defect></defects>";
            var defs = DefectDefinitions.Load(xml);
            Assert.Equal(new[] { "X1", "X2" }, defs.Defects);
            // Lookup falls back from the exact culture to its parent and then to the code itself:
            // en-US finds Name-US, en-GB finds the en name, and fr-FR gets X1.
            Assert.Equal("Name-US", defs.Dictionary.GetValueOrDefault(new CultureInfo("en-US"), "X1"));
            Assert.Equal("Name-en", defs.Dictionary.GetValueOrDefault(new CultureInfo("en-GB"), "X1"));
            Assert.Equal("X1", defs.Dictionary.GetValueOrDefault(new CultureInfo("fr-FR"), "X1"));
            Assert.Equal("X1", defs.RevertDictionary["Name-US"]);
            // X1 and X2 both have the en name Name-en, and the reverse map keeps X1, the first one
            // read.
            Assert.Equal("X1", defs.RevertDictionary["Name-en"]);
            Assert.Equal("OK", defs.RevertDictionary["Good"]);
            Assert.False(defs.RevertDictionary.ContainsKey("blank"));
            InCulture("en-GB", () =>
            {
                Assert.Equal("Name-en", defs.Get("X1"));
                // An unknown code comes back unchanged and null stays null.
                Assert.Equal("unknown", defs.Get("unknown"));
                Assert.Null(defs.Get(null));
            });
            // OK and NG are matched without regard to case.
            Assert.True(DefectDefinitions.EqualsOK("ok") && DefectDefinitions.EqualsNG("Ng"));
            Assert.True(DefectDefinitions.EqualsOKorNG("nG") && !DefectDefinitions.EqualsOKorNG("X1") && !DefectDefinitions.EqualsOK("NG"));
        }

        [Fact]
        public void DefectDefinitions_Default_And_MultiLangDictionary()
        {
            // The default table has 20 codes in a fixed order, beginning with NG and without OK.
            Assert.Equal(20, Defs.Defects.Count);
            Assert.Equal(new[] { "NG", "缺件" }, Defs.Defects.Take(2));
            Assert.Equal("通孔", Defs.Defects.Last());
            Assert.DoesNotContain("OK", Defs.Defects);
            Assert.Equal("缺件", Defs.RevertDictionary["Missing"]);
            InCulture("zh-CN", () => Assert.Equal("合格", Defs.Get("OK")));
            InCulture("en-US", () => Assert.Equal("Foreign material", Defs.Get("异物")));

            var empty = MultiLangDictionary<string, string>.Empty;
            // SetItem returns a new dictionary; the following asserts show that Empty still lacks
            // the key afterwards.
            var dict = empty.SetItem(new CultureInfo("en"), "k", "v");
            // en-US finds the value stored under its parent en, while zh-CN has no such parent and
            // falls through to the default.
            Assert.True(dict.TryGetValue(new CultureInfo("en-US"), "k", out var v) && v == "v");
            Assert.False(empty.TryGetValue(new CultureInfo("en"), "k", out _));
            Assert.False(dict.TryGetValue(new CultureInfo("zh-CN"), "k", out _));
            Assert.False(dict.TryGetValue(new CultureInfo("en"), "other", out _));
            Assert.Equal("d", dict.GetValueOrDefault(new CultureInfo("zh-CN"), "k", "d"));
        }

        [Fact]
        public void InspectionState_Rules_And_ColorConverter()
        {
            short P = InspectionState.PassOK, O = InspectionState.OK, A = InspectionState.Alarmed, N = InspectionState.NG, F = InspectionState.Fixed;
            // Aggregation cases: no states gives PassOK; any Alarmed wins; NG outranks Fixed; all
            // PassOK stays PassOK; PassOK with OK gives OK, and PassOK with Fixed gives Fixed.
            Assert.Equal(P, InspectionState.Check(new short[0]));
            Assert.Equal(A, InspectionState.Check(new[] { N, A, O }));
            Assert.Equal(N, InspectionState.Check(new[] { F, N, O }));
            Assert.Equal(P, InspectionState.Check(new[] { P, P }));
            Assert.Equal(O, InspectionState.Check(new[] { P, O }));
            Assert.Equal(F, InspectionState.Check(new[] { P, F }));
            Assert.True(P.IsChecked() && N.IsChecked() && !A.IsChecked());
            Assert.True(InspectionState.IsOK(P) && InspectionState.IsOK(O) && !InspectionState.IsOK(A));
            Assert.True(InspectionState.IsNG(N) && InspectionState.IsNG(F) && !InspectionState.IsNG(A));
            // Values outside the five states print as "?".
            Assert.Equal(new[] { "PASS OK", "OK", "ALARMED", "NG", "FIXED", "?" }, new short[] { P, O, A, N, F, 5 }.Select(InspectionState.ToString));

            var full = new InspectionStateToColorConverter();
            var simple = new InspectionStateToColorConverter { IsSimple = true };
            // In full mode, Alarmed is transparent; simple mode paints it red like NG.
            Assert.Equal(new object[] { "LimeGreen", "LimeGreen", "Red", "#00000000" }, new[] { O, P, N, A }.Select(s => full.Convert(s, typeof(object), null, "")));
            Assert.Equal("Red", simple.Convert(A, typeof(object), null, ""));
        }

        [Fact]
        public void InspectionViewModel_Counts_Barcodes_Size()
        {
            var vm = new InspectionViewModel(null, Defs, Board());
            // Only the two good blocks count toward the alarm total. With GD enabled, a second
            // figure is added after a slash.
            Assert.Equal("2", vm.AlarmCountDisplay);
            Assert.Equal("0", vm.NGCountDisplay);
            // Barcodes are joined in block order, including the bad block's barcode.
            Assert.Equal("BC0,BC1,abc,BC2", vm.Barcodes);
            Assert.Equal(1, vm.BadBlockCount);
            // The station is read back upper-cased.
            Assert.Equal("S1", vm.Station);
            Assert.Equal((1000.0, 500.0), (vm.Width, vm.Height));
            Assert.Equal(10 + 3 * (5 + 3), vm.ImageDataSize);
            Assert.True(vm.NeedCheck);
            vm.Blocks[0].AlarmedComponents[0].SetDefects(InspectionState.NG, "缺件");
            vm.Blocks[2].AlarmedComponents[0].SetDefects(InspectionState.NG, "缺件");
            vm.Blocks[0].GlobalAlarms[0].SetDefects(InspectionState.NG, "异物");
            // Three NG marks yield 1: the mark in bad block 2 is ignored, and block 0's two marks
            // count once.
            Assert.Equal("1", vm.NGCountDisplay);

            var gd = new InspectionViewModel(null, Defs, Board(gd: true));
            Assert.Equal("2/2", gd.AlarmCountDisplay);
            gd.Blocks[0].AlarmedComponents[0].SetDefects(InspectionState.NG, "缺件");
            gd.Blocks[1].GlobalAlarms[0].SetDefects(InspectionState.NG, "异物");
            // NG marks in two different good blocks give 2 when GD is enabled.
            Assert.Equal("2", gd.NGCountDisplay);
        }

        [Fact]
        public void InspectionViewModel_SingleBoard_And_Modes()
        {
            // The barcode is matched after trimming and without regard to case. Single-board mode
            // then keeps only block 1, in the view model and in the underlying model alike.
            var single = new InspectionViewModel(null, Defs, Board(), " bc1 ");
            Assert.True(single.InSingleBoardReparingMode);
            Assert.Equal(new[] { 1 }, single.Blocks.Select(b => b.Model.Index));
            Assert.Single(single.Model.Blocks);

            // Matching block 0's barcode, or no barcode at all, keeps every block and does not
            // enter single-board mode.
            var whole = new InspectionViewModel(null, Defs, Board(), "BC0");
            Assert.False(whole.InSingleBoardReparingMode);
            Assert.Equal(3, whole.Blocks.Count);
            var unmatched = new InspectionViewModel(null, Defs, Board(), "none");
            Assert.False(unmatched.InSingleBoardReparingMode);
            Assert.Equal(3, unmatched.Blocks.Count);

            // An OK board opens in reclassification mode, so the barcode does not narrow it to one
            // block. An NG board opens in repair mode.
            var reclass = new InspectionViewModel(null, Defs, Board(InspectionState.OK), "BC1");
            Assert.True(reclass.InReclassificationMode && !reclass.InRepairMode && !reclass.InSingleBoardReparingMode);
            Assert.Equal(3, reclass.Blocks.Count);
            Assert.True(new InspectionViewModel(null, Defs, Board(InspectionState.NG)).InRepairMode);
        }

        [Fact]
        public void InspectionViewModel_IsChecked_After_Every_Item()
        {
            var vm = new InspectionViewModel(null, Defs, Board());
            var b1 = vm.Blocks[1];
            // Items come in a fixed order: components, global alarms, barcodes, bad marks. Block 0
            // has just a component and a global alarm, because its recognized barcode is not an
            // alarmed item.
            Assert.Equal(new[] { typeof(AlarmedComponentViewModel), typeof(GlobalAlarmViewModel), typeof(BarcodeViewModel), typeof(BadMarkViewModel) },
                b1.AlarmedItems.Select(i => i.GetType()));
            Assert.Equal(2, vm.Blocks[0].AlarmedItems.Count());
            Assert.True(b1.NeedCheck && !vm.Blocks[2].NeedCheck);
            // Every item in the good blocks is marked OK, but block 1 stays unchecked while its
            // barcode fails the pattern.
            foreach (var item in vm.Blocks.Where(b => !b.IsBad).SelectMany(b => b.AlarmedItems))
                item.SetDefects(InspectionState.OK, "");
            Assert.False(vm.IsChecked);
            Assert.False(b1.IsChecked);

            var barcode = b1.Barcodes[1];
            Assert.False(barcode.IsValid);
            // A value that matches the pattern makes the barcode valid and sets it to OK; the
            // recognized barcode reads as PassOK.
            barcode.Value = "ABC";
            Assert.True(barcode.IsValid && barcode.Model.State == InspectionState.OK);
            Assert.Equal(InspectionState.PassOK, b1.Barcodes[0].Model.State);
            Assert.True(b1.IsChecked);
            // The good blocks now aggregate to OK, and the NG count shows "P". The whole
            // inspection still counts as unchecked until the bad block's items are also set.
            Assert.Equal(InspectionState.OK, vm.UpdateState());
            Assert.Equal("P", vm.NGCountDisplay);
            Assert.False(vm.IsChecked);
            foreach (var item in vm.Blocks[2].AlarmedItems)
                item.SetDefects(InspectionState.OK, "");
            Assert.True(vm.IsChecked);
        }

        [Fact]
        public void AlarmedItemViewModels_Geometry_Names_Defects()
        {
            var vm = new InspectionViewModel(null, Defs, Board());
            var c0 = vm.Blocks[0].AlarmedComponents[0];
            var c1 = vm.Blocks[1].AlarmedComponents[0];
            // Millimetres become pixels: 10 / 0.1 = 100 and 4 / 0.1 = 40.
            Assert.Equal((100.0, 50.0, 40.0, 20.0), (c1.X, c1.Y, c1.Width, c1.Height));
            Assert.Equal((5.0, 5.0), (c0.Alarms[0].Width, c0.Alarms[0].Height));
            Assert.Equal(41, c0.BoundsSize.Width, 6);
            Assert.Equal(21, c0.BoundsSize.Height, 6);
            Assert.Equal(21, c1.BoundsSize.Width, 6);
            Assert.Equal(41, c1.BoundsSize.Height, 6);
            // The block 0 name has no suffix, while block 1's component shows "@1".
            Assert.Equal(("C0", "C1@1"), (c0.NameWithBlock, c1.ToString()));
            Assert.Same(vm, c1.Block.Inspection);
            Assert.Equal(new[] { "偏移" }, c1.AlarmTypes);
            // The global alarm reports its type although the board gives it no alarm records.
            Assert.Equal(new[] { "异物" }, vm.Blocks[0].GlobalAlarms[0].AlarmTypes);
            c1.SetDefects(InspectionState.NG, "缺件,偏移");
            // Stored defects stay comma-separated codes; the display form translates each code and
            // joins them with "|".
            InCulture("en-US", () => Assert.Equal("Missing|Shifted", c1.DisplayDefects));
            Assert.Equal((InspectionState.NG, "缺件,偏移"), (c1.State, c1.Defects));
        }

        [Fact]
        public void ImageViewModel_Url_And_Size()
        {
            // SPCServer is static, so the test saves it and restores it in finally.
            var old = SPCContext.SPCServer;
            SPCContext.SPCServer = "127.0.0.1:5999";
            try
            {
                var vm = new InspectionViewModel(null, Defs, Board());
                var image = vm.BoardImage;
                Assert.Equal((1000.0, 500.0), (image.Width, image.Height));
                // The image URL is the server address, the image kind and the image Id, and the
                // image source loads from that same URI.
                Assert.Equal(new Uri("http://127.0.0.1:5999/images/BoardImage/" + image.Model.Id), image.Url);
                Assert.Equal(image.Url, image.ImageSource.UriSource);
            }
            finally { SPCContext.SPCServer = old; }
        }

        [Fact]
        public void Reporting_Summaries_And_Source_Names()
        {
            var s = new InspectionSummary { TotalCount = 8, NGCount = 2, PassOKCount = 3, NGComponentCount = 4, AlarmedComponentCount = 10, TotalComponentCount = 4000, PCBs = new ObservableCollection<string> { "A", "B" } };
            // With 8 boards, 2 NG and 3 PassOK: OK is 6/8 = 75%, NG is 2/8 = 25%, PassOK is 3/8 =
            // 37.5%.
            InCulture("en-US", () => Assert.Equal(("75%", "25%", "37.5%"), (s.OKRate, s.NGRate, s.PassOKRate)));
            // False alarms are 10 - 4 = 6; DPU is 4 / 8 = 0.5; DPM is 4 / 4000 * 1e6 = 1000; FPM
            // is 6 / 4000 * 1e6 = 1500.
            Assert.Equal((6, 6, 0.5, 1000.0, 1500.0), (s.OKCount, s.FalseAlarmedComponentCount, s.DPU, s.DPM, s.FPM));
            Assert.Equal("A, B", s.PCBList);
            // With no PCBs set, the list is empty rather than null.
            Assert.Equal("", new InspectionSummary().PCBList);
            var pcb = new PCBSummary { TotalCount = 3, NGCount = 1 };
            // The per-PCB rate is 2/3, shown rounded as "67" with no percent sign.
            Assert.Equal((2, "67"), (pcb.OKCount, pcb.OKRate));

            Assert.Equal("", InspectionsSource.Empty.UniqueName);
            // Both parts are trimmed and joined as "B1 @S1". A time range appends from_ and to_
            // parts that contain no colon.
            var src = new InspectionsSource { BoardName = " B1 ", Station = " S1 " };
            Assert.Equal("B1 @S1", src.UniqueName);
            src.BeginTime = new DateTime(2026, 12, 1, 8, 0, 0);
            src.EndTime = new DateTime(2026, 12, 2, 8, 0, 0);
            Assert.StartsWith("B1 @S1 from_", src.UniqueName);
            Assert.Contains(" to_", src.UniqueName);
            Assert.DoesNotContain(":", src.UniqueName);
        }

        [Fact]
        public void Reporting_Charts_PlotModels_And_Click()
        {
            // Of the points 1, 2 and 5, only 5 lies outside the limits 0.5 to 3, so BeyondLimits
            // is 1.
            var chart = new ControlChart { UCL = 3, LCL = 0.5, CL = 1.5, MaxSamples = 10, Points = new ObservableCollection<double> { 1, 2, 5 } };
            InCulture("en-US", () =>
            {
                var plot = chart.PlotModel;
                // The three limit lines come first, titled with two decimals; the fourth series
                // holds the data points.
                Assert.Equal(new[] { "UCL = 3.00", "LCL = 0.50", "CL = 1.50" }, plot.Series.Take(3).Select(x => x.Title));
                // Each limit line ends at X = MaxSamples - 1 = 9.
                Assert.Equal(9, ((LineSeries)plot.Series[0]).Points[1].X);
                Assert.Equal(3, ((LineSeries)plot.Series[3]).Points.Count);
                Assert.Equal((-1.0, 6.0), (plot.DefaultYAxis.Minimum, plot.DefaultYAxis.Maximum));
            });
            Assert.Equal(1, chart.BeyondLimits);
            // A chart with no points has no plot model; an empty bar chart below behaves the same.
            Assert.Null(new ControlChart().PlotModel);

            var bar = new BarChart { Items = new ObservableCollection<KeyValuePair<string, int>> { new("a", 3), new("b", 1), new("c", 2) } };
            var model = bar.PlotModel;
            // Bars are sorted by value in ascending order, and the category labels follow that
            // order: b, c, a.
            Assert.Equal(new[] { 1.0, 2, 3 }, ((BarSeries)model.Series.Single()).Items.Select(i => i.Value));
            Assert.Equal(new[] { "b", "c", "a" }, ((CategoryAxis)model.DefaultYAxis).Labels);
            Assert.Null(new BarChart { Items = new ObservableCollection<KeyValuePair<string, int>>() }.PlotModel);
            // Click does nothing before a handler is set, and counts once after.
            bar.Click();
            var clicks = 0;
            bar.Clicked = () => clicks++;
            bar.Click();
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void DefectTypeProvider_Shortcuts_Paging_Selection()
        {
            var p = new DefectTypeProvider();
            var selected = new List<string>();
            p.DefectItemSelected += (s, name) => selected.Add(name);
            // Three fixed entries sit on keys +, - and . and are followed by ten defects on the
            // digit keys 0 to 9, for 13 items.
            Assert.Equal(new[] { "合格", "不良", "更多..." }, p.DefectItems.Take(3).Select(i => i.Name));
            Assert.Equal(new[] { "+", "-", "." }, p.DefectItems.Take(3).Select(i => i.Key));
            Assert.Equal(13, p.DefectItems.Count);
            Assert.Equal(("缺件", "0", "虚焊", "9"), (p.DefectItems[3].Name, p.DefectItems[3].Key, p.DefectItems[12].Name, p.DefectItems[12].Key));
            // Item 2 pages through the defects. The default table holds 19 codes besides NG, so
            // page one shows 10 of them and page two the other 9, for 3 + 9 = 12 items. A second
            // select returns to page one.
            p.DefectItems[2].Select();
            Assert.Equal(12, p.DefectItems.Count);
            Assert.Equal(("翘脚", "通孔"), (p.DefectItems[3].Name, p.DefectItems[11].Name));
            p.DefectItems[2].Select();
            Assert.Equal("缺件", p.DefectItems[3].Name);
            p.DefectItems[0].Select();
            p.DefectItems[4].Select();
            // Only the two real selections raise DefectItemSelected; paging raises nothing.
            Assert.Equal(new[] { "合格", "偏移" }, selected);
        }

        [Fact]
        public void CommonExtensions()
        {
            IEnumerable<string> items = new[] { "a", "b", "c" };
            // An empty or null separator joins the items with nothing between them.
            Assert.Equal(("a,b,c", "abc", "abc"), (items.Concat(","), items.Concat(""), items.Concat(null)));
            // The limit covers the dots: 5 gives two letters plus "...". Shorter text and null
            // pass through unchanged.
            Assert.Equal(("ab...", "abc"), ("abcdef".Truncate(5), "abc".Truncate(5)));
            Assert.Null(((string)null).Truncate(5));
            var seen = new List<string>();
            items.ForEach(seen.Add);
            items.ForEachIndexed((i, s) => seen.Add(i + s));
            Assert.Equal(new[] { "a", "b", "c", "0a", "1b", "2c" }, seen);

            IReadOnlyList<int> list = new[] { 1, 2, 3, 2 };
            // For {1, 2, 3, 2}: searching from index 2 finds 3; a count of 1 covers only the 3 and
            // gives -1; a count past the end is clipped, giving 1; a missing value gives -1. A
            // negative count throws.
            Assert.Equal((3, -1, 1, -1), (list.IndexOf(2, 2), list.IndexOf(2, 2, 1), list.IndexOf(2, 0, 99), list.IndexOf(9, 0)));
            Assert.Throws<ArgumentOutOfRangeException>(() => list.IndexOf(2, 0, -1));

            // (6,8) + (2,2) = (8,10), minus 1 = (7,9), times (2,1) = (14,9), divided by 2 =
            // (7,4.5).
            var p = new Point(6, 8).Add(new Point(2, 2)).Sub(1).Mul(new Point(2, 1)).Div(2);
            Assert.Equal((7.0, 4.5), (p.X, p.Y));
            // (4,6) * 2 = (8,12), divided by (2,3) = (4,4), plus (1,1) = (5,5), minus 0.5 =
            // (4.5,4.5).
            var z = new Size(4, 6).Mul(2).Div(new Size(2, 3)).Add(new Size(1, 1)).Sub(0.5);
            Assert.Equal((4.5, 4.5), (z.Width, z.Height));
        }

        [Fact]
        public void Strings_Read_The_Program_Resources()
        {
            Assert.Equal("Preferences", Strings.GetString("Preferences"));
            Assert.Equal("{0} waiting PCBs", Strings.GetPropertyString("WaitingPCBsFormat"));
            // A plain-key entry is not found through the property form, and a missing key reads as
            // "" rather than null.
            Assert.Equal("", Strings.GetPropertyString("Preferences", "Text"));
            Assert.Equal("", Strings.GetString("NoSuchKey"));
        }

        [Fact]
        public void Settings_Rules_And_Defaults()
        {
            try
            {
                // Settings are static shared state, so the finally block puts back the defaults
                // asserted here.
                Settings.StationFilter = "  S1 ";
                Assert.Equal("S1", Settings.StationFilter);
                Settings.StationFilter = "  ";
                Assert.Equal("", Settings.StationFilter);
                // A 60-character title is cut to 47 characters plus "...", 50 in all.
                Settings.CustomizeTitle = new string('x', 60);
                Assert.Equal(new string('x', 47) + "...", Settings.CustomizeTitle);
                Assert.True(Settings.EnableBlinkAlarms && Settings.EnableFillAlarms && !Settings.EnableSingleBoardReparing);
                Settings.EnableBlinkAlarms = false;
                Settings.EnableFillAlarms = false;
                Settings.EnableSingleBoardReparing = true;
                Assert.True(!Settings.EnableBlinkAlarms && !Settings.EnableFillAlarms && Settings.EnableSingleBoardReparing);
            }
            finally
            {
                Settings.StationFilter = Settings.CustomizeTitle = null;
                Settings.EnableBlinkAlarms = Settings.EnableFillAlarms = true;
                Settings.EnableSingleBoardReparing = false;
            }
            // A title set to null reads back as "".
            Assert.Equal("", Settings.CustomizeTitle);
        }
    }
}
