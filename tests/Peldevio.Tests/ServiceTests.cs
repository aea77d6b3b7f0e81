/*
 * Runs the SPC service clients and the OData query extensions against the in-process server from
 * ServerFixture. The "server" collection shares one fixture across these tests, and test
 * parallelization is off for the assembly. Each test first calls Restart to get a fresh store and
 * default options. Tests that change options restart again at the end, so later tests see the
 * defaults. Expected ids and counts come from the store the server starts with.
 */
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using System.Threading.Tasks;
using Peldevio.AOI.Inspecting;
using Peldevio.AOI.Reporting;
using Peldevio.AOI.SPC;
using Xunit;

namespace Peldevio.Tests
{
    /// <summary>The service clients and the OData extensions against the SPC server stand-in.</summary>
    [Collection("server")]
    public class ServiceTests
    {
        /// <summary>
        /// The shared fixture; Restart replaces both the server and the address SPCContext uses.
        /// </summary>
        readonly ServerFixture fixture;

        public ServiceTests(ServerFixture fixture) { this.fixture = fixture; }

        /// <summary>
        /// A new context for each lookup keeps entities tracked by earlier contexts out of the
        /// result; a missing id gives null.
        /// </summary>
        static async Task<Inspection> Find(long id)
        {
            var ctx = new SPCContext();
            return (await ctx.ExecuteAsync(ctx.Inspections.Where(i => i.Id == id))).SingleOrDefault();
        }

        [Fact]
        public async Task VersionServiceGivesServerAndRequiredClientVersions()
        {
            fixture.Restart();
            Assert.Equal("1.4.22.0", await SPCContext.GetVersionService().GetVersionAsync());
            Assert.Equal("1.0.0.0", await SPCContext.GetVersionService().GetRequiredClientVersionAsync("inspecting"));
            // Each restart can give the server a different version.
            fixture.Restart(version: "1.4.19.0");
            Assert.Equal("1.4.19.0", await SPCContext.GetVersionService().GetVersionAsync());
            fixture.Restart();
        }

        [Fact]
        public async Task CheckingServiceChecksAndDeletes()
        {
            fixture.Restart();
            var cc = SPCContext.GetCheckingService();
            var none = new Dictionary<long, string>();
            // One component gets a defect code and the other gets an empty string, which makes the
            // board NG; the station is then stored as its Operator.
            Assert.Equal(InspectionState.NG, await cc.CheckWithStationAsync("S9", 1,
                new Dictionary<long, string> { { 111, "缺锡" }, { 112, "" } }, none, none));
            var checkedOnce = await Find(1);
            Assert.Equal(InspectionState.NG, checkedOnce.State);
            Assert.Equal("S9", checkedOnce.Operator);
            // Clearing the defect changes the verdict to OK.
            Assert.Equal(InspectionState.OK, await cc.CheckAsync(1, new Dictionary<long, string> { { 111, "" } }, none, none));
            await cc.DeleteInspectionAsync(1);
            Assert.Null(await Find(1));
            Assert.Null(await InspectionLoader.LoadInspectionByIdAsync(new SPCContext(), 1));
        }

        [Fact]
        public async Task ReportingServiceFindsBarcodesAndCounts()
        {
            fixture.Restart();
            var rs = SPCContext.GetReportingService();
            // The second argument limits the number of ids: 4 returns both matches, and 1 returns
            // only id 2.
            Assert.Equal(new long[] { 2, 5 }, await rs.GetInspectionIdsByBarcodeAsync("MB100A02", 4));
            Assert.Equal(new long[] { 2 }, await rs.GetInspectionIdsByBarcodeAsync("MB100A02", 1));
            Assert.Empty(await rs.GetInspectionIdsByBarcodeAsync("NOSUCH", 4));
            var all = InspectionsSource.Empty;
            Assert.Equal(new[] { 7, 6, 1, 1, 4 }, new[] { await rs.GetTotalCountAsync(all), await rs.GetAlarmedCountAsync(all),
                await rs.GetDefectCountAsync(all), await rs.GetPassOKCountAsync(all), await rs.GetIncomingCountAsync(all) });
            var s2 = new InspectionsSource { Station = "S2" };
            Assert.Equal(new[] { 3, 1, 2 }, new[] { await rs.GetTotalCountAsync(s2), await rs.GetDefectCountAsync(s2),
                await rs.GetIncomingCountAsync(s2) });
        }

        [Fact]
        public async Task ExecuteAsyncGathersPagesAndWhereInFilters()
        {
            // With two items per page, the seven inspections span four pages, and ExecuteAsync
            // must follow each continuation to return all of them.
            fixture.Restart(pageSize: 2);
            var ctx = new SPCContext();
            var all = await ctx.ExecuteAsync(ctx.Inspections.OrderBy(i => i.Id));
            Assert.Equal(new long[] { 1, 2, 3, 4, 5, 6, 7 }, all.Select(i => i.Id));
            var some = await ctx.ExecuteAsync(ctx.Inspections.WhereIn(i => i.Id, new long[] { 2, 5, 7 }));
            Assert.Equal(new long[] { 2, 5, 7 }, some.Select(i => i.Id).OrderBy(i => i));
            // An empty id list adds no filter, so all seven inspections come back.
            var unfiltered = await ctx.ExecuteAsync(ctx.Inspections.WhereIn(i => i.Id, new long[0]));
            Assert.Equal(7, unfiltered.Count());
            fixture.Restart();
        }

        static async Task<DataServiceCollection<Inspection>> FirstPage()
        {
            var query = (DataServiceQuery<Inspection>)new SPCContext().Inspections.OrderBy(i => i.Id);
            // The query runs through its Begin/End pair wrapped in a task, so the collection holds
            // only the first page and its continuation.
            var r = await Task<IEnumerable<Inspection>>.Factory.FromAsync(query.BeginExecute(null, null), query.EndExecute);
            return new DataServiceCollection<Inspection>((QueryOperationResponse<Inspection>)r);
        }

        [Fact]
        public async Task LoadAllAsyncLoadsEveryPageOrReportsFailure()
        {
            fixture.Restart(pageSize: 2);
            var collection = await FirstPage();
            Assert.Equal(2, collection.Count);
            Assert.True(await collection.LoadAllAsync());
            Assert.Equal(new long[] { 1, 2, 3, 4, 5, 6, 7 }, collection.Select(i => i.Id));

            var failing = await FirstPage();
            // With the server stopped, LoadAllAsync reports failure as false; the finally block
            // brings the server back for later tests.
            fixture.Dispose();
            try
            {
                Assert.False(await failing.LoadAllAsync());
            }
            finally { fixture.Restart(); }
        }
    }
}
