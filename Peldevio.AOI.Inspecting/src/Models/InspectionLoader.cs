/*
 * Keeps a bounded list of inspections pulled from the SPC data service for operators to review,
 * and sends their checking results or deletions back. Start runs a loop that drops held
 * inspections the server no longer lists as waiting, fetches the oldest waiting one not already
 * held while fewer than MaxCount are held, and refreshes a waiting-count label. Stop and the loop
 * coordinate through the shared _tcsStop, and list changes wake the paused loop through
 * _tcsResume. Every inspection query uses one expand/select string built once from the nested
 * Expand helpers. CheckVersion caches the server version, which decides which service calls and
 * defect-definition source are used.
 */
using Peldevio.AOI.SPC;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Immutable;
using System.Data.Services.Client;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Windows.Networking.Connectivity;
using DS = Peldevio.AOI.DefectDefinitions;
using System.Net;
using System.IO;

namespace Peldevio.AOI.Inspecting
{
    class InspectionLoader : BindableBase
    {
        /// <summary>
        /// A chain of named navigation levels, each linked to its parent; All builds the tree from
        /// an empty-named root through Block down to Alarm under AlarmedComponent.
        /// </summary>
        private class QueryPath
        {
            public string Name;
            public QueryPath Parent;

            public QueryPath(string name, QueryPath parent)
            {
                Name = name;
                Parent = parent;
            }

            public static IEnumerable<QueryPath> All
            {
                get
                {
                    var inspection = new QueryPath("", null);
                    var block = new QueryPath("Block", inspection);
                    var badMark = new QueryPath("BadMark", block);
                    var barcode = new QueryPath("Barcode", block);
                    var globalAlarm = new QueryPath("GlobalAlarm", block);
                    var comp = new QueryPath("AlarmedComponent", block);
                    var alarm = new QueryPath("Alarm", comp);
                    return new QueryPath[] { inspection, block, badMark, barcode, globalAlarm, comp, alarm };
                }
            }
        }

        public ObservableCollection<InspectionViewModel> Inspections { get; private set; }
        public string WaitingPCBs
        {
            get { return _waitingPCBs; }
            private set
            {
                SetProperty(ref _waitingPCBs, value);
                OnPropertyChanged("WaitingPCBs");
            }
        }

        /// <summary>
        /// Cap on held inspections in auto mode; at this count the loop stops fetching and waits
        /// instead.
        /// </summary>
        const int MaxCount = 5;

        bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            private set
            {
                SetProperty(ref _isLoading, value);
                // IsBusy is derived from this flag and IsUploading, so it is raised here as well
                // as the flag itself.
                OnPropertyChanged("IsBusy");
            }
        }

        bool _isUploading;
        public bool IsUploading
        {
            get { return _isUploading; }
            private set
            {
                SetProperty(ref _isUploading, value);
                OnPropertyChanged("IsBusy");
            }
        }

        public bool IsBusy
        {
            get { return IsUploading || IsLoading; }
        }

        bool _isAutoMode;
        public bool IsAutoMode
        {
            get { return _isAutoMode; }
            set { _isAutoMode = value; OnPropertyChanged("IsAutoMode"); }
        }
        Version _serverVersion;

        /// <summary>
        /// _tcsStop is created by Start, completed by Stop and set back to null by the loop when it
        /// exits, which is what Stop waits for. _tcsResume is replaced each time the loop pauses at
        /// capacity.
        /// </summary>
        TaskCompletionSource<bool> _tcsStop, _tcsResume;

        public InspectionLoader()
        {
            Inspections = new ObservableCollection<InspectionViewModel>();
            Inspections.CollectionChanged += Inspections_CollectionChanged;
        }

        void Inspections_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // When a removal brings the list below the cap, the paused loop wakes at once instead
            // of waiting out its 3 second timer; TrySetResult tolerates a task that is already
            // completed.
            if (Inspections.Count < MaxCount && _tcsResume != null)
            {
                _tcsResume.TrySetResult(true);
            }
        }

        /// <summary>
        /// Returns the path unchanged; the other helpers call it for every image collection.
        /// </summary>
        static string ExpandImage(string image)
        {
            return string.Format("{0}", image);
        }

        /// <summary>
        /// For "X/Alarms" this yields "X/Alarms,X/Alarms/AlarmedComponent,X/Alarms/Images": the
        /// collection, its back-reference and its images.
        /// </summary>
        static string ExpandAlarm(string alarm)
        {
            return string.Format("{0},{0}/AlarmedComponent,{1}", alarm,
                ExpandImage(alarm + "/Images")
            );
        }

        /// <summary>
        /// Adds the component's block and reference images, then its alarms expanded one level
        /// deeper with their own back-references and images.
        /// </summary>
        static string ExpandAlarmedComponent(string comp)
        {
            return string.Format("{0},{0}/Block,{0}/ReferenceImages,{1},{2}", comp,
                ExpandImage(comp + "/Images"),
                ExpandAlarm(comp + "/Alarms")
            );
        }

        static string ExpandGlobalAlarm(string alarm)
        {
            return string.Format("{0},{0}/Block,{1}", alarm,
                ExpandImage(alarm + "/Images")
            );
        }

        static string ExpandBarcode(string barcode)
        {
            return string.Format("{0},{0}/Block,{1}", barcode,
                ExpandImage(barcode + "/Images")
            );
        }

        static string ExpandBadMark(string badmark)
        {
            return string.Format("{0},{0}/Block", badmark);
        }

        /// <summary>
        /// Nests every child collection of a block under the given prefix, so each path below it
        /// starts with that prefix.
        /// </summary>
        static string ExpandBlock(string block)
        {
            return string.Format("{0},{0}/Inspection,{1},{2},{3},{4}", block,
                ExpandBadMark(block + "/BadMarks"),
                ExpandBarcode(block + "/Barcodes"),
                ExpandAlarmedComponent(block + "/AlarmedComponents"),
                ExpandGlobalAlarm(block + "/GlobalAlarms")
            );
        }

        /// <summary>
        /// The full $expand list, starting
        /// "Images,Blocks,Blocks/Inspection,Blocks/BadMarks,Blocks/BadMarks/Block,..." and reaching
        /// down to the alarm images.
        /// </summary>
        static string ExpandInspection()
        {
            return string.Format("{0},{1}", 
                ExpandImage("Images"),
                ExpandBlock("Blocks")
            );
        }

        /// <summary>
        /// Builds the $select list: all scalar properties of each entity level, the back-reference
        /// navigations, and for each image collection only Id, Width, Height and the parent key, so
        /// other image properties are left out of responses.
        /// </summary>
        static IEnumerable<string> SelectImageProperties()
        {
            yield return "*";
            yield return "Blocks/*";
            yield return "Blocks/BadMarks/*";
            yield return "Blocks/Barcodes/*";
            yield return "Blocks/GlobalAlarms/*";
            yield return "Blocks/AlarmedComponents/*";
            yield return "Blocks/AlarmedComponents/Alarms/*";
            yield return "Blocks/Inspection";
            yield return "Blocks/BadMarks/Block";
            yield return "Blocks/Barcodes/Block";
            yield return "Blocks/GlobalAlarms/Block";
            yield return "Blocks/AlarmedComponents/Block";
            yield return "Blocks/AlarmedComponents/Alarms/AlarmedComponent";

            var imageTypes = new string[] {
                    "Images",
                    "Blocks/Barcodes/Images",
                    "Blocks/AlarmedComponents/Images",
                    "Blocks/AlarmedComponents/ReferenceImages",
                    "Blocks/GlobalAlarms/Images",
                    "Blocks/AlarmedComponents/Alarms/Images" };

            foreach (var it in imageTypes)
            {
                yield return it + "/Id";
                yield return it + "/Width";
                yield return it + "/Height";
                // The parent key comes from the segment before the last, minus its final letter.
                // "Blocks/AlarmedComponents/ReferenceImages" gives "AlarmedComponents", then
                // "AlarmedComponentId"; a single segment such as "Images" keeps "Inspection",
                // giving "InspectionId".
                var split = it.Split('/');
                var parent = "Inspection";
                if (split.Length > 1)
                {
                    parent = split.Reverse().Skip(1).Take(1).Single();
                    parent = parent.Remove(parent.Length - 1);
                }
                yield return it + "/" + parent + "Id";
            }
        }

        /// <summary>
        /// Built once when the type is first used. The select paths follow "&amp;$select=" so that
        /// the single Expand argument also carries a $select option.
        /// </summary>
        static string queryExpandAndSelect = ExpandInspection() + "&$select=" +
            SelectImageProperties().Concat(",");

        /// <summary>
        /// Fetches at most one inspection with the given id and returns null when none exists.
        /// Defect definitions come from the shared Current instance, so they are downloaded once
        /// across all callers.
        /// </summary>
        public static async Task<InspectionViewModel> LoadInspectionByIdAsync(
            SPCContext ctx, long id, string singleBoardBarcode = null)
        {
            var fetches = from i in ctx.Inspections.Expand(queryExpandAndSelect)
                          where i.Id == id
                          select i;
            var r = await ctx.ExecuteAsync(fetches.Take(1));
            var v = r.SingleOrDefault();
            if (v != null)
                return new InspectionViewModel(ctx, await Current.LoadDefectDefinitions(), v,
                    singleBoardBarcode);
            else
                return null;
        }

        /// <summary>
        /// Builds i =&gt; i.Station == s1 || i.Station == s2 || ... as an expression tree so the
        /// query provider can send it to the server; for ["A","B"] the body is i.Station == "A" ||
        /// i.Station == "B". Aggregate throws on an empty array, so callers pass only a non-empty
        /// list.
        /// </summary>
        private static Expression<Func<Inspection, bool>> GetStationFilterExpr(string[] stations)
        {
            var param = Expression.Parameter(typeof(Inspection), "i");
            var stationPtyExpr = Expression.PropertyOrField(param, "Station");
            var addExpr = stations.Select(s =>
                Expression.Equal(stationPtyExpr, Expression.Constant(s))).
                Aggregate((a, b) => Expression.OrElse(a, b));
            return Expression.Lambda<Func<Inspection, bool>>(addExpr, param);
        }


        /// <summary>
        /// Matches text such as "id: 123" or " ID:45 ", case-insensitively, capturing only the
        /// digits.
        /// </summary>
        static readonly Regex rxId = new Regex(@"^\s*id\s*:\s*(?<id>[0-9]+)\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Shared instance used by the UI and by LoadInspectionByIdAsync for its cached defect
        /// definitions.
        /// </summary>
        public static InspectionLoader Current = new InspectionLoader();

        /// <summary>
        /// Returns the oldest waiting inspection, by InspectedTime, that matches the station filter
        /// and is not in excludeIds, or null if none remains. Each excluded id adds its own Where
        /// clause to the query.
        /// </summary>
        async static Task<Inspection> LoadInspectionAsync(SPCContext ctx, Int64[] excludeIds)
        {
            // " A, ,B" becomes ["A","B"]; an empty or blank setting gives no stations, and then no
            // station filter is applied.
            var stations = Settings.StationFilter.Split(',').Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()).ToArray();
            var query = from i in ctx.Inspections.Expand(queryExpandAndSelect) select i;
            if (stations.Length > 0)
            {
                query = query.Where(GetStationFilterExpr(stations));
            }
            var fetches = from i in query
                          where i.State == DataStatus.Waiting
                          select i;

            foreach (var id in excludeIds)
            {
                fetches = from i in fetches
                          where i.Id != id
                          select i;
            }

            fetches = (from i in fetches
                       orderby i.InspectedTime
                       select i).Take(1);

            var r = await ctx.ExecuteAsync(fetches);

            return r.SingleOrDefault();
        }

        string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set { _errorMessage = value; OnPropertyChanged("ErrorMessage"); }
        }

        async Task UpdateWaitingPCBs(SPCContext ctx)
        {
            try
            {
                // Take(0) with IncludeTotalCount asks only for the count of matching waiting
                // inspections, with no rows.
                var q = ctx.Inspections.IncludeTotalCount();

                var fetches = from i in q
                              where i.State == DataStatus.Waiting
                              select i;

                var stations = Settings.StationFilter.Split(',').Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()).ToArray();
                if (stations.Length > 0)
                {
                    fetches = fetches.Where(GetStationFilterExpr(stations));
                }

                // The cast to DataServiceQuery gives access to BeginExecute/EndExecute, and the
                // response cast to QueryOperationResponse exposes TotalCount.
                DataServiceQuery<Inspection> q0 = fetches.Take(0) as DataServiceQuery<Inspection>;
                var r = await Task<IEnumerable<Inspection>>.Factory.FromAsync(q0.BeginExecute(null, null),
                       new Func<IAsyncResult, IEnumerable<Inspection>>(q0.EndExecute));

                var r0 = (QueryOperationResponse<Inspection>)r;

                var count = r0.TotalCount;
                // Counts above 999 are shown as "999+". Any failure, including a failed cast,
                // blanks the label instead of propagating.
                WaitingPCBs = string.Format(Strings.GetString("WaitingPCBsFormat"), count > 999 ? "999+" : count.ToString());
            }
            catch { WaitingPCBs = ""; }
        }

        /// <summary>
        /// On first use, asks the version service for the server version and the minimum client
        /// version for "inspecting". It throws if the server is below 1.1.0 (for example "1.0.9")
        /// or if the required version exceeds this assembly's version. The result is cached only on
        /// success, so a failed check is repeated on the next call.
        /// </summary>
        async Task<Version> CheckVersion()
        {
            if (_serverVersion == null)
            {
                var client = SPCContext.GetVersionService();
                var clientVersion = typeof(InspectionLoader).GetTypeInfo().Assembly.GetName().Version;
                var version = await client.GetVersionAsync();
                var ver = Version.Parse(version);
                var minVersion = new Version(1, 1, 0);
                var required = await client.GetRequiredClientVersionAsync("inspecting");
                if (ver < minVersion)
                {
                    throw new InvalidOperationException(string.Format(
                        Strings.GetString("Message-LowServerVersion"), minVersion));
                }
                else if (Version.Parse(required) > clientVersion)
                {
                    throw new InvalidOperationException(string.Format(
                        Strings.GetString("Message-LowClientVersion"), required));
                }
                _serverVersion = ver;
            }

            return _serverVersion;
        }

        DefectDefinitions _defectDefinitions;
        public DefectDefinitions DefectDefinitions { get { return _defectDefinitions; } }

        async Task<DefectDefinitions> LoadDefectDefinitions()
        {
            if (_defectDefinitions == null)
            {
                var version = await CheckVersion();
                if (version >= new Version(1, 4, 22, 0))
                {
                    var request = WebRequest.Create(SPCContext.DefectDefinitionsUrl);
                    using (var response = await request.GetResponseAsync())
                    using (var stream = response.GetResponseStream())
                    {
                        _defectDefinitions = DS.Load(stream);
                    }
                }
                else
                {
                    _defectDefinitions = DS.GetDefault();
                }
            }

            return _defectDefinitions;
        }

        /// <summary>
        /// Runs until Stop completes _tcsStop. Each pass prunes, then either fetches one more
        /// inspection or waits, then checks for stop. Being async void, it reports errors only
        /// through ErrorMessage.
        /// </summary>
        public async void Start()
        {
            IsAutoMode = true;
            _tcsStop = new TaskCompletionSource<bool>();

            while (true)
            {
                try
                {
                    // Pruning: asks which held ids are still Waiting on the server and removes the
                    // rest. With {1,2,3} held and {1,3} returned, inspection 2 is removed.
                    // Failures here are shown but do not stop the fetch step.
                    var exceptIds = Inspections.Select(i => i.Id).ToArray();

                    if (exceptIds.Length > 0)
                    {
                        var ctx = new SPCContext();
                        var fetches = from i in ctx.Inspections
                                      where i.State == DataStatus.Waiting
                                      select i;

                        fetches = fetches.WhereIn(i => i.Id, exceptIds);

                        var r = await ctx.ExecuteAsync(fetches.Select(i => new { i.Id }));
                        var compared = r.Select(i => i.Id);

                        var removeIds = exceptIds.ToImmutableHashSet().Except(compared);

                        var removes = Inspections.Where(i => removeIds.Contains(i.Id)).ToArray();
                        removes.ForEach(Remove);
                    }
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                }

                if (Inspections.Count < MaxCount)
                {
                    // IsLoading is raised only when the list is empty, so the busy state appears
                    // only while nothing is shown yet.
                    if (Inspections.Count == 0)
                    {
                        IsLoading = true;
                    }

                    try
                    {
                        await CheckVersion();
                        // Held ids are read again after pruning so freed inspections may be
                        // fetched again.
                        var ids = Inspections.Select(i => i.Id).ToArray();
                        var ctx = new SPCContext();

                        // Each fetched inspection keeps its own context, which its view model uses
                        // later.
                        var q = await Task.Run(() => LoadInspectionAsync(ctx, ids));

                        if (q != null)
                        {
                            var defs = await LoadDefectDefinitions();
                            Inspections.Add(new InspectionViewModel(ctx, defs, q, null));
                            ErrorMessage = null;
                        }

                        await UpdateWaitingPCBs(ctx);
                    }
                    catch (EndpointNotFoundException e) { ErrorMessage = e.Message; }
                    catch (Exception ex) { ErrorMessage = ex.Message; }

                    IsLoading = false;
                    // One inspection per pass with a 2 second gap, so filling the list from empty
                    // to five takes at least five passes.
                    await Task.Delay(2000);
                }
                else
                {
                    // At capacity the loop sleeps until a removal signals _tcsResume, Stop
                    // completes _tcsStop, or 3 seconds pass, and then refreshes the waiting count.
                    _tcsResume = new TaskCompletionSource<bool>();
                    await Task.WhenAny(_tcsResume.Task, _tcsStop.Task, Task.Delay(3000));
                    await UpdateWaitingPCBs(new SPCContext());
                }

                // Stop is noticed only here, after the current fetch, delay or wait has finished.
                // Clearing _tcsStop is what releases Stop.
                if (_tcsStop.Task.IsCompleted) // to stop
                {
                    _tcsStop = null;
                    IsAutoMode = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Signals the loop and polls every 100 ms until the loop sets _tcsStop back to null; if
        /// the loop is not running, it returns at once. The field is copied first because the loop
        /// may clear it at any moment.
        /// </summary>
        public async Task Stop()
        {
            var tcs = _tcsStop;

            if (tcs != null)
            {
                tcs.TrySetResult(true);
            }
            while (_tcsStop != null)
            {
                await Task.Delay(100);
            }
        }

        string _title = "";
        string _waitingPCBs = "";
        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }

        bool _noSearchResults;
        public bool NoSearchResults
        {
            get { return _noSearchResults; }
            set { _noSearchResults = value; OnPropertyChanged("NoSearchResults"); }
        }

        public void Clear()
        {
            Inspections.Clear();
            NoSearchResults = false;
        }

        /// <summary>
        /// Canonical name of the first domain-name host entry for this device, or "" if there is
        /// none.
        /// </summary>
        private string GetHostName()
        {
            return NetworkInformation.GetHostNames().Where(n => n.Type == Windows.Networking.HostNameType.DomainName).
                Select(n => n.CanonicalName).FirstOrDefault() ?? "";
        }

        /// <summary>
        /// Does nothing in repair mode, when UpdateState().IsChecked() is false, when the
        /// inspection is no longer held, or while another upload runs. Otherwise it sends the
        /// per-item results keyed by Id and removes the inspection. The 1 second delay starts on
        /// entry, so a successful upload keeps IsUploading set for at least that long.
        /// </summary>
        public async Task CommitAsync(InspectionViewModel inspection)
        {
            var delay = Task.Delay(1000);
            var uploading = false;
            try
            {
                if (!inspection.InRepairMode)
                {
                    // Update State
                    if (inspection.UpdateState().IsChecked() && Inspections.Contains(inspection))
                    {
                        if (!IsUploading)
                        {
                            IsUploading = uploading = true;

                            var componentCheckings = new Dictionary<long, string>();
                            foreach (var c in inspection.Model.Blocks.SelectMany(b => b.AlarmedComponents))
                            {
                                // Dictionary.Add throws on a repeated Id; that error ends in
                                // ErrorMessage and nothing is sent.
                                componentCheckings.Add(c.Id, c.Defects);
                            }

                            var globalAlarmCheckings = new Dictionary<long, string>();
                            foreach (var c in inspection.Model.Blocks.SelectMany(b => b.GlobalAlarms))
                            {
                                globalAlarmCheckings.Add(c.Id, c.Defects);
                            }

                            var barcodeCheckings = new Dictionary<long, string>();
                            foreach (var c in inspection.Model.Blocks.SelectMany(b => b.Barcodes))
                            {
                                barcodeCheckings.Add(c.Id, c.Value);
                            }
                            var cc = SPCContext.GetCheckingService();
                            var ver = await CheckVersion();
                            if (ver >= new Version("1.4.20.0"))
                            {
                                await cc.CheckWithStationAsync(GetHostName(), inspection.Model.Id, componentCheckings, globalAlarmCheckings, barcodeCheckings);
                            }
                            else
                            {
                                await cc.CheckAsync(inspection.Model.Id, componentCheckings, globalAlarmCheckings, barcodeCheckings);
                            }

                            Inspections.Remove(inspection);
                            await delay;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
            }
            finally
            {
                // Only the call that set IsUploading clears it, so a skipped call cannot end
                // another call's upload state.
                if (uploading)
                    IsUploading = false;
            }
        }

        /// <summary>
        /// The inspection is removed from the list only after the server deletes it; on failure it
        /// stays and the message is shown. The 1 second delay started on entry keeps IsUploading
        /// set for at least that long.
        /// </summary>
        public async Task DeleteAsync(InspectionViewModel inspection)
        {
            var delay = Task.Delay(1000);
            try
            {
                IsUploading = true;
                var cc = SPCContext.GetCheckingService();

                await cc.DeleteInspectionAsync(inspection.Model.Id);

                Inspections.Remove(inspection);
                await delay;
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
            }
            finally
            {
                IsUploading = false;
            }
        }

        public void Remove(InspectionViewModel inspection)
        {
            Inspections.Remove(inspection);
        }

        /// <summary>
        /// "ID: 42" gives 42; a bare "42" gives null because the prefix is required, and digits
        /// that overflow a long also give null.
        /// </summary>
        static long? TryGetId(string text)
        {
            var m = rxId.Match(text);
            long id;
            return (m.Success && long.TryParse(m.Groups["id"].Value, out id)) ? (long?)id : null;
        }

        /// <summary>
        /// Replaces the list with search results. Text matching rxId loads that single id; other
        /// text is treated as a barcode, and the version checks are repeated inline before asking
        /// the reporting service for up to maxCount + 1 ids. Only the first maxCount ids are
        /// loaded, each with its own context, and ids with no inspection are skipped.
        /// </summary>
        internal async Task LoadByIdOrBarcodeAsync(string barcode)
        {
            try
            {
                const int maxCount = 3;
                Inspections.Clear();
                NoSearchResults = false;

                var id = TryGetId(barcode);

                IEnumerable<Int64> ids = new long[] {};
                string singleBoardBarcode = null;

                if (id == null)
                {
                    var client = SPCContext.GetVersionService();
                    var clientVersion = typeof(InspectionLoader).GetTypeInfo().Assembly.GetName().Version;
                    var version = await client.GetVersionAsync();
                    var minVersion = new Version(1, 1, 0);
                    var required = await client.GetRequiredClientVersionAsync("inspecting");
                    if (Version.Parse(version) < minVersion)
                    {
                        throw new InvalidOperationException(string.Format(
                            Strings.GetString("Message-LowServerVersion"), minVersion));
                    }
                    else if (Version.Parse(required) > clientVersion)
                    {
                        throw new InvalidOperationException(string.Format(
                            Strings.GetString("Message-LowClientVersion"), required));
                    }

                    ids = await SPCContext.GetReportingService().GetInspectionIdsByBarcodeAsync(barcode, maxCount + 1);
                    Title = string.Format("\"{0}\"", Strings.GetString("Barcode") + ": " + barcode);

                    if(Settings.EnableSingleBoardReparing)
                    {
                        // With single-board repairing enabled, the trimmed barcode is passed to
                        // every loaded view model.
                        singleBoardBarcode = barcode.Trim();
                    }
                }
                else
                {
                    ids = new long[] { id.Value };
                    Title = string.Format("\"ID: {0}\"", id.Value);
                }

                foreach (var i in ids.Take(maxCount))
                {
                    var ctx = new SPCContext();
                    var v = await Task.Run(
                        async () => await LoadInspectionByIdAsync(ctx, i, singleBoardBarcode));
                    if(v != null)
                        Inspections.Add(v);
                }

                // Also true when ids were found but none of them could be loaded.
                NoSearchResults = Inspections.Count == 0;
                ErrorMessage = null;
            }
            catch(EndpointNotFoundException e) { ErrorMessage = e.Message; }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
            }
        }
    }
}
