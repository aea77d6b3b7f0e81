/*
 * Runs the inspecting program's InspectionLoader and InspectingManager in process against the
 * shared server fixture. The loader's queue fills in the background after Start, so tests poll
 * with Until, and they restart or stop the fixture to produce connection and version errors. Other
 * tests load single inspections, check them item by item with InspectingManager, then commit or
 * delete them through a loader and read the result back from the server with Find. Static Settings
 * that a test changes are put back in finally blocks so that later tests start from the defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Peldevio.AOI;
using Peldevio.AOI.Inspecting;
using Peldevio.AOI.SPC;
using Windows.UI.Xaml.Data;
using Xunit;

namespace Peldevio.Tests
{
    /// <summary>The inspecting program's queue, search, checking and commit through InspectionLoader and InspectingManager.</summary>
    [Collection("server")]
    public class InspectingTests
    {
        readonly ServerFixture fixture;
        /// <summary>
        /// Empty dictionaries passed as CheckAsync's last two arguments.
        /// </summary>
        static readonly Dictionary<long, string> None = new Dictionary<long, string>();

        public InspectingTests(ServerFixture fixture) { this.fixture = fixture; }

        /// <summary>
        /// Polls every 100 ms until the condition holds or ms milliseconds pass, then tests the
        /// condition once more so the result also covers the final moment.
        /// </summary>
        static async Task<bool> Until(Func<bool> condition, int ms = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < ms)
                await Task.Delay(100);
            return condition();
        }

        static long[] Ids(InspectionLoader loader) => loader.Inspections.ToArray().Select(i => i.Id).ToArray();

        static async Task<Inspection> Find(long id)
        {
            var ctx = new SPCContext();
            return (await ctx.ExecuteAsync(ctx.Inspections.Where(i => i.Id == id))).SingleOrDefault();
        }

        static Task<InspectionViewModel> Load(long id) => InspectionLoader.LoadInspectionByIdAsync(new SPCContext(), id);

        /// <summary>
        /// The do-while checks the first item before Next is ever called, and the loop ends when
        /// Next returns false, so every item is marked OK.
        /// </summary>
        static async Task<InspectionViewModel> QueueChecked(InspectionLoader loader, long id)
        {
            var vm = await Load(id);
            loader.Inspections.Add(vm);
            var m = new InspectingManager(vm);
            do m.CheckIn(m.OKItem); while (m.Next());
            return vm;
        }

        [Fact]
        public async Task QueueLoadsStationBoardsOldestFirstAndDropsChecked()
        {
            fixture.Restart();
            // Settings are static; with the filter S2 the queue holds only boards 2 and 4, oldest
            // first, and the finally block clears the filter again.
            Settings.StationFilter = "S2";
            var s2 = new InspectionLoader();
            s2.Start();
            try
            {
                Assert.True(await Until(() => s2.Inspections.Count >= 2));
                Assert.Equal(new long[] { 2, 4 }, Ids(s2));
                Assert.Equal(string.Format(Strings.GetString("WaitingPCBsFormat"), 2), s2.WaitingPCBs);
                // Both components get empty defects, so board 4 is checked on the server and the
                // loader drops it on a later poll.
                await SPCContext.GetCheckingService().CheckAsync(4, new Dictionary<long, string> { { 411, "" }, { 412, "" } }, None, None);
                Assert.True(await Until(() => !Ids(s2).Contains(4)));
                Assert.Equal(new long[] { 2 }, Ids(s2));
            }
            finally
            {
                await s2.Stop();
                Settings.StationFilter = "";
            }
        }

        [Fact]
        public async Task QueueShowsErrorsThenLoadsOldestWaiting()
        {
            // With the server stopped the loader shows an error, and the queue stays empty while
            // the error lasts.
            fixture.Dispose();
            var loader = new InspectionLoader();
            loader.Start();
            try
            {
                Assert.True(await Until(() => !string.IsNullOrEmpty(loader.ErrorMessage)));
                fixture.Restart(version: "1.0.0");
                var lowServer = string.Format(Strings.GetString("Message-LowServerVersion"), new Version(1, 1, 0));
                await Until(() => loader.ErrorMessage == lowServer);
                // Until's result is not asserted above, so this check reports the actual message
                // if it never matched.
                Assert.Equal(lowServer, loader.ErrorMessage);
                fixture.Restart(requiredClientVersion: "9.0.0.0");
                var lowClient = string.Format(Strings.GetString("Message-LowClientVersion"), "9.0.0.0");
                await Until(() => loader.ErrorMessage == lowClient);
                Assert.Equal(lowClient, loader.ErrorMessage);
                Assert.Empty(loader.Inspections);
                // After a normal restart the error is cleared and the queue shows 4 waiting
                // boards, with board 1 first.
                fixture.Restart();
                var waiting = string.Format(Strings.GetString("WaitingPCBsFormat"), 4);
                Assert.True(await Until(() => loader.WaitingPCBs == waiting));
                Assert.Equal(1, Ids(loader).First());
                Assert.Null(loader.ErrorMessage);
            }
            finally
            {
                await loader.Stop();
                fixture.Restart();
            }
        }

        [Fact]
        public async Task SearchByIdOrBarcode()
        {
            fixture.Restart();
            var loader = new InspectionLoader();
            // The spaces around "ID" and ":" are tolerated, and the title shows the query in a
            // normalised form.
            await loader.LoadByIdOrBarcodeAsync(" ID : 3 ");
            Assert.Equal(new long[] { 3 }, Ids(loader));
            Assert.Equal("\"ID: 3\"", loader.Title);
            Assert.False(loader.NoSearchResults);

            // A barcode can match several boards, here 2 and 5; outside single board mode the
            // whole board with both blocks is loaded.
            await loader.LoadByIdOrBarcodeAsync("MB100A02");
            Assert.Equal(new long[] { 2, 5 }, Ids(loader));
            Assert.Contains("MB100A02", loader.Title);
            Assert.False(loader.Inspections[0].InSingleBoardReparingMode);
            Assert.Equal(2, loader.Inspections[0].Blocks.Count);

            // A barcode with no match sets NoSearchResults without setting an error.
            await loader.LoadByIdOrBarcodeAsync("NOSUCH1");
            Assert.Empty(loader.Inspections);
            Assert.True(loader.NoSearchResults);
            Assert.Null(loader.ErrorMessage);

            Settings.EnableSingleBoardReparing = true;
            try
            {
                // In single board mode only block 21 of board 2 is loaded.
                await loader.LoadByIdOrBarcodeAsync("MB100A02");
                var board = loader.Inspections[0];
                Assert.Equal(2, board.Id);
                Assert.True(board.InSingleBoardReparingMode);
                Assert.Equal(new long[] { 21 }, board.Blocks.Select(b => b.Model.Id));
            }
            finally { Settings.EnableSingleBoardReparing = false; }
        }

        /// <summary>
        /// Turns the grouped defect view into one list of buttons per group, in display order.
        /// </summary>
        static List<List<DefectButtonItem>> Groups(InspectingManager m) => m.DefectsView.CollectionGroups
            .Cast<ICollectionViewGroup>().Select(g => g.GroupItems.Cast<DefectButtonItem>().ToList()).ToList();

        [Fact]
        public async Task CheckInspectionItemByItem()
        {
            fixture.Restart();
            var m = new InspectingManager(await Load(1));
            Assert.Equal("R12", m.CurrentComponent.Model.Name);
            var defects = m.DefectDefinitions.Defects.Where(d => !DefectDefinitions.EqualsOKorNG(d)).ToList();
            var groups = Groups(m);
            // Group 0 holds only OK, group 1 the current component's own alarm, and group 2 every
            // other defect in definition order, where the first nine get shortcut keys 1 to 9 and
            // the rest none.
            Assert.Equal(new[] { "OK" }, groups[0].Select(i => i.Name));
            Assert.Equal(new[] { "偏移" }, groups[1].Select(i => i.Name));
            Assert.Equal(defects, groups[2].Select(i => i.Name));
            Assert.Equal(Enumerable.Range(1, 9).Select(i => i.ToString()), groups[2].Take(9).Select(i => i.ShortcutKey));
            Assert.All(groups[2].Skip(9), i => Assert.Equal("", i.ShortcutKey));

            m.CheckIn(m.OKItem);
            Assert.True(m.CurrentComponent.IsOK);
            // The board counts as checked only once every item is, so one OK item is not enough.
            Assert.False(m.Inspection.IsChecked);
            Assert.True(m.Next());
            Assert.Equal("C7", m.CurrentComponent.Model.Name);
            Assert.Equal(new[] { "缺件" }, Groups(m)[1].Select(i => i.Name));

            var first = m.GetDefectButtonItemByNum(1);
            Assert.Equal("1", first.ShortcutKey);
            m.CheckIn(first);
            Assert.Equal(defects[0], m.CurrentComponent.Defects);
            Assert.False(m.CurrentComponent.IsOK);
            // Next returns false at the last item, and by then both items are checked.
            Assert.False(m.Next());
            Assert.True(m.Inspection.IsChecked);

            // MoveToPrevious and MoveToNext return false at the ends without moving.
            Assert.True(m.MoveToPrevious());
            Assert.Equal("R12", m.CurrentComponent.Model.Name);
            Assert.False(m.MoveToPrevious());
            Assert.True(m.MoveToNext());
            Assert.Equal("C7", m.CurrentComponent.Model.Name);
            Assert.False(m.MoveToNext());
        }

        [Fact]
        public async Task RepairModeSkipsOKItems()
        {
            fixture.Restart();
            // Inspection 1 is checked on the server first, with one component given a defect and
            // the other left OK, so reloading it puts it in repair mode.
            await SPCContext.GetCheckingService().CheckAsync(1, new Dictionary<long, string> { { 111, "缺锡" }, { 112, "" } }, None, None);
            var m = new InspectingManager(await Load(1));
            Assert.True(m.Inspection.InRepairMode);
            Assert.Equal("R12", m.CurrentComponent.Model.Name);
            // Only the component with a defect is visited, so there is no next item and the
            // current one stays R12.
            Assert.False(m.MoveToNext());
            Assert.Equal("R12", m.CurrentComponent.Model.Name);
        }

        [Fact]
        public async Task CommitUploadsCheckedBoardAndDropsIt()
        {
            fixture.Restart();
            var loader = new InspectionLoader();
            // A fully checked board is uploaded as OK with this machine's host name as operator
            // and leaves the queue.
            await loader.CommitAsync(await QueueChecked(loader, 1));
            Assert.Empty(loader.Inspections);
            Assert.Null(loader.ErrorMessage);
            var server = await Find(1);
            Assert.Equal(InspectionState.OK, server.State);
            Assert.Equal(Dns.GetHostName(), server.Operator);

            fixture.Restart(version: "1.4.19.0");
            loader = new InspectionLoader();
            await loader.CommitAsync(await QueueChecked(loader, 1));
            Assert.Empty(loader.Inspections);
            server = await Find(1);
            Assert.Equal(InspectionState.OK, server.State);
            Assert.Null(server.Operator);
            fixture.Restart();
        }

        [Fact]
        public async Task CommitSkipsUncheckedAndRepairBoardsAndDeleteRemoves()
        {
            fixture.Restart();
            var loader = new InspectionLoader();
            var unchecked1 = await Load(1);
            loader.Inspections.Add(unchecked1);
            var repaired = await QueueChecked(loader, 6);
            Assert.True(repaired.InRepairMode);
            Assert.True(repaired.IsChecked);
            // Neither the unchecked board nor the repair-mode board is uploaded: both stay queued
            // and their server states stay Alarmed and NG.
            await loader.CommitAsync(unchecked1);
            await loader.CommitAsync(repaired);
            Assert.Equal(new long[] { 1, 6 }, Ids(loader));
            Assert.Equal(InspectionState.Alarmed, (await Find(1)).State);
            Assert.Equal(InspectionState.NG, (await Find(6)).State);

            // Delete removes the board both from the queue and from the server.
            await loader.DeleteAsync(repaired);
            Assert.Equal(new long[] { 1 }, Ids(loader));
            Assert.Null(await Find(6));

            fixture.Dispose();
            try
            {
                // With the server stopped, delete sets an error and leaves the board queued.
                await loader.DeleteAsync(unchecked1);
                Assert.False(string.IsNullOrEmpty(loader.ErrorMessage));
                Assert.Equal(new long[] { 1 }, Ids(loader));
            }
            finally { fixture.Restart(); }
        }
    }
}
