/*
 * Provides an OData client for inspection data: SPCContext tracks entity sets for inspections,
 * blocks, alarmed components, alarms, bad marks, barcodes, offsets and their images, queries them,
 * and posts queued inserts back to the server. The server host is kept in the app's local
 * settings, and every service root, resource Uri and service client built here reads it at call
 * time, so a host change affects later calls but not a context or client that already exists. The
 * parameterless constructor first chains to the Uri constructor, which wires type-name mapping and
 * the shared schema model, and then adds the request header and missing-property handling. Query
 * properties lazily create and cache one root query per set on each context, the AddTo methods
 * only queue entities, and SaveChangesAsync sends what is queued. A nested static holder parses
 * the schema once from three string parts and hands the same model to every context.
 */
namespace Peldevio.AOI.SPC {
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;
    using System.Linq;
    using System.Threading.Tasks;
    
    
    /// <summary>
    /// There are no comments for Peldevio.AOI.SPC.SPCContext in the schema.
    /// </summary>
    public class SPCContext : DataServiceContext {
		/// <summary>
		/// Host for every endpoint built below, persisted in ApplicationData.Current.LocalSettings
		/// under the key "SPCServer" so it survives restarts. The value is inserted verbatim
		/// between the http scheme and each path, so a value such as name:8080 also carries a port,
		/// and it must not contain a scheme or a trailing slash.
		/// </summary>
		public static String SPCServer
		{
			// Reading can write: when no usable value is stored, the getter persists the default
			// before returning it.
			get
			{
				// The settings container is read on every access instead of being cached, so a
				// write through the setter, or any other write to the same key, is seen on the
				// very next read.
				var container = Windows.Storage.ApplicationData.Current.LocalSettings.Values;
				// The `as string` cast turns a stored value of any other type into null, which the
				// following check treats the same as an empty value.
				var host = container["SPCServer"] as string;
				// Null, empty and whitespace-only values all take the fallback path; for example,
				// a stored "   " is overwritten and the default host is returned in its place.
				if (string.IsNullOrWhiteSpace(host))
				{
					// Default host used until a real server is configured through the setter.
					host = "localhost";
					// Writing the default back keeps the settings store and the returned value in
					// agreement, so later reads take the fast path and skip this branch.
					container["SPCServer"] = host;
				}

				// The returned value is not trimmed, so surrounding spaces in a non-blank stored
				// host end up inside the built Uri strings.
				return host;
			}

			// Stores the value exactly as given, with no trimming or validation. Storing null or
			// whitespace is allowed, and the next read of the getter then replaces it with the
			// default.
			set
			{
				// Same container and key as the getter; the two must stay in step or reads and
				// writes would diverge.
				var container = Windows.Storage.ApplicationData.Current.LocalSettings.Values;
				// Contexts and service clients created before this write keep their old addresses;
				// only objects and Uri values built afterwards use the new host, so callers that
				// change the host need to create new ones.
				container["SPCServer"] = value;
			}
		}

        /// <summary>
        /// Used by GetDefault. The chained Uri constructor runs first and sets up name mapping and
        /// the model; the two settings below are applied only to contexts built this way, never to
        /// ones created through the Uri constructor directly.
        /// </summary>
        public SPCContext()
            : this(DefaultServiceRoot)
        {
            // Lets responses carry properties that the client entity classes do not declare
            // without materialization failing; such extra properties are skipped instead of
            // raising an error.
            IgnoreMissingProperties = true;
            // The handler is attached per instance and runs for every request this context sends,
            // queries and saves alike, for the whole life of the context.
            this.SendingRequest2 += (sender, eventArgs) =>
            {
                // Sets the DataServiceVersion header of each outgoing request message to the value
                // "3.0;NetFx", regardless of the V2 protocol version passed to the base
                // constructor.
                eventArgs.RequestMessage.SetHeader("DataServiceVersion", "3.0;NetFx");
            };
        }

		/// <summary>
		/// Root of the OData endpoint, recomputed on every read from the current host, so it
		/// reflects the latest setting each time a new context is made.
		/// </summary>
		public static Uri DefaultServiceRoot
		{
			// No caching here: two reads separated by a host change return two different roots.
			get
			{
				// Plain http with the spcservice.svc path; a host that already includes a scheme
				// or a trailing slash would give a doubled scheme or slash, and a host with
				// invalid characters makes the Uri constructor throw UriFormatException.
				return new Uri("http://" + SPCServer + "/spcservice.svc");
			}
		}

		/// <summary>
		/// Address of the defect definitions resource on the same host; only the Uri is built,
		/// nothing is fetched here.
		/// </summary>
		public static Uri DefectDefinitionsUrl
		{
			// Built fresh on every read, like the service root, so it follows host changes.
			get
			{
				// The path config/defectdefinitions sits directly under the host, not under the
				// OData service root.
				return new Uri("http://" + SPCServer + "/config/defectdefinitions");
			}
		}

		/// <summary>
		/// Each call returns a new checking service client pointed at checkingservice.svc on the
		/// current host; the caller owns that instance and is responsible for closing it.
		/// </summary>
		public static Peldevio.AOI.Checking.CheckingServiceClient GetCheckingService()
		{
			// The named endpoint configuration supplies the BasicHttpBinding settings, while the
			// address string given here sets where the client sends its calls.
			return new Peldevio.AOI.Checking.CheckingServiceClient(Peldevio.AOI.Checking.CheckingServiceClient.EndpointConfiguration.BasicHttpBinding_ICheckingService,
				"http://" + SPCServer + "/checkingservice.svc");
		}

		/// <summary>
		/// Each call creates a new version service client for the current host; holding one across
		/// a host change keeps the old address.
		/// </summary>
		public static Peldevio.AOI.Ver.VersionServiceClient GetVersionService()
		{
			// Same pattern as the checking service, with the versionservice.svc path and the
			// matching BasicHttpBinding endpoint configuration.
			return new Peldevio.AOI.Ver.VersionServiceClient(Peldevio.AOI.Ver.VersionServiceClient.EndpointConfiguration.BasicHttpBinding_IVersionService,
				"http://" + SPCServer + "/versionservice.svc");
		}

		/// <summary>
		/// Each call creates a new reporting service client for the current host; the caller closes
		/// it when done.
		/// </summary>
		public static Peldevio.AOI.Reporting.ReportingServiceClient GetReportingService()
		{
			// Same pattern again, with the reportingservice.svc path and its BasicHttpBinding
			// endpoint configuration.
			return new Peldevio.AOI.Reporting.ReportingServiceClient(Peldevio.AOI.Reporting.ReportingServiceClient.EndpointConfiguration.BasicHttpBinding_IReportingService,
				"http://" + SPCServer + "/reportingservice.svc");
		}

		/// <summary>
		/// Returns a new context on every call, so change tracking is never shared between callers:
		/// an entity added on one instance is not sent by SaveChangesAsync on another.
		/// </summary>
		public static SPCContext GetDefault()
		{
			// Goes through the parameterless constructor, so the returned context gets the header
			// handler and IgnoreMissingProperties as well as the name mapping.
			return new SPCContext();
		}

		/// <summary>
		/// Uri of the badge availables resource on the current host, built fresh on every call.
		/// </summary>
		public static Uri GetAvailablesBadgeUri()
		{
			// string.Format with the host as {0} gives the same result as the concatenations used
			// elsewhere in this class.
			return new Uri(string.Format("http://{0}/badge/availables", SPCServer));
		}

		/// <summary>
		/// Builds an absolute http Uri for an image by putting the value of image.Uri after the
		/// host and one slash. A relative value such as images/7.png becomes that path on the
		/// current host, while a value that already starts with a slash gives a double slash. A
		/// null image throws NullReferenceException when image.Uri is read.
		/// </summary>
		public static Uri GetImageUrl(IImage image)
		{
			// The value of image.Uri is formatted as text, so whatever its string form is gets
			// inserted into the path.
			return new Uri(string.Format("http://{0}/{1}", SPCServer, image.Uri));
		}

		/// <summary>
		/// Turns the context's Begin/EndSaveChanges pair into an awaitable Task, using the
		/// context's current SaveChangesOptions. Everything tracked as changed is sent, including
		/// entities queued through the AddTo methods; errors raised by EndSaveChanges reach the
		/// caller as the exception of the awaited Task.
		/// </summary>
		public async Task<DataServiceResponse> SaveChangesAsync()
		{
			// Begin is called before anything is awaited, so the save starts as soon as the method
			// is called; the callback is null because FromAsync attaches its own completion
			// handling to the returned IAsyncResult.
			IAsyncResult result = BeginSaveChanges(null, null);
			// FromAsync calls EndSaveChanges once the operation completes and uses its
			// DataServiceResponse, which holds the per-operation results, as the Task result.
			return await Task.Factory.FromAsync<DataServiceResponse>(result, this.EndSaveChanges);
		}

        /// <summary>
        /// Initialize a new SPCContext object.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public SPCContext(System.Uri serviceRoot) : 
                base(serviceRoot, global::System.Data.Services.Common.DataServiceProtocolVersion.V2) {
            // Maps client types to the server type names written into request payloads, for
            // example when an added entity is serialized.
            this.ResolveName = new global::System.Func<global::System.Type, string>(this.ResolveNameFromType);
            // Maps type names read from responses back to client types, so materialized entities
            // get the matching class.
            this.ResolveType = new global::System.Func<string, global::System.Type>(this.ResolveTypeFromName);
            // Supplies the schema model on demand; GetInstance returns the single model parsed
            // once by the nested holder, so every context shares the same model object.
            this.Format.LoadServiceModel = GeneratedEdmModel.GetInstance;
        }
        /// <summary>
        /// Since the namespace configured for this service reference
        /// in Visual Studio is different from the one indicated in the
        /// server schema, use type-mappers to map between the two.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected global::System.Type ResolveTypeFromName(string typeName) {
            // Server and client namespaces are both Peldevio.AOI.SPC, so the lookup is direct: the
            // wire name Peldevio.AOI.SPC.Alarm resolves to the Alarm class in this namespace.
            global::System.Type resolvedType = this.DefaultResolveType(typeName, "Peldevio.AOI.SPC", "Peldevio.AOI.SPC");
            // A non-null result means a client type was found for the name.
            if ((resolvedType != null)) {
                // A match is returned as is.
                return resolvedType;
            }
            // Null means no client type matched the name; both branches give the same value when
            // nothing matched.
            return null;
        }
        /// <summary>
        /// Since the namespace configured for this service reference
        /// in Visual Studio is different from the one indicated in the
        /// server schema, use type-mappers to map between the two.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected string ResolveNameFromType(global::System.Type clientType) {
            // Ordinal, case-sensitive comparison: only types declared exactly in this namespace
            // are mapped, and a type in a nested or any other namespace gets no name.
            if (clientType.Namespace.Equals("Peldevio.AOI.SPC", global::System.StringComparison.Ordinal)) {
                // For example, the Block class becomes Peldevio.AOI.SPC.Block, which matches the
                // EntityType name declared in the schema model.
                return ("Peldevio.AOI.SPC." + clientType.Name);
            }
            // Null tells the context that no server name is known for this type.
            return null;
        }
        /// <summary>
        /// There are no comments for AlarmedComponentImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<AlarmedComponentImage> AlarmedComponentImages {
            // Root query for the set, created on the first read and then cached in the backing
            // field, so every later read on this context returns the same DataServiceQuery object.
            // LINQ operators applied to it build new queries and leave the cached root unchanged.
            get {
                // The backing field starts out null, so the first read on each context takes this
                // branch.
                if ((this._AlarmedComponentImages == null)) {
                    // The string passed to CreateQuery becomes the entity set segment of the
                    // request URL and must match an EntitySet name in the server's container.
                    this._AlarmedComponentImages = base.CreateQuery<AlarmedComponentImage>("AlarmedComponentImages");
                }
                // Later reads on the same context skip creation and return the cached object.
                return this._AlarmedComponentImages;
            }
        }
        /// <summary>
        /// There are no comments for AlarmedComponents in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<AlarmedComponent> AlarmedComponents {
            // Same lazy, per-context caching as the query above; the root query is made only once
            // per context.
            get {
                if ((this._AlarmedComponents == null)) {
                    // The set name must match the AlarmedComponents EntitySet in the schema model.
                    this._AlarmedComponents = base.CreateQuery<AlarmedComponent>("AlarmedComponents");
                }
                return this._AlarmedComponents;
            }
        }
        /// <summary>
        /// There are no comments for Alarms in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<Alarm> Alarms {
            // Cached root query for the Alarms set; each context holds its own.
            get {
                if ((this._Alarms == null)) {
                    this._Alarms = base.CreateQuery<Alarm>("Alarms");
                }
                return this._Alarms;
            }
        }
        /// <summary>
        /// There are no comments for AlarmImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<AlarmImage> AlarmImages {
            // Cached root query for the AlarmImages set, whose rows carry binary Content next to
            // their Width and Height.
            get {
                if ((this._AlarmImages == null)) {
                    this._AlarmImages = base.CreateQuery<AlarmImage>("AlarmImages");
                }
                return this._AlarmImages;
            }
        }
        /// <summary>
        /// There are no comments for Blocks in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<Block> Blocks {
            // Cached root query for the Blocks set; queries built on it can follow the navigation
            // properties declared for Block, such as AlarmedComponents or Barcodes.
            get {
                if ((this._Blocks == null)) {
                    this._Blocks = base.CreateQuery<Block>("Blocks");
                }
                return this._Blocks;
            }
        }
        /// <summary>
        /// There are no comments for BadMarks in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<BadMark> BadMarks {
            // Cached root query for the BadMarks set.
            get {
                if ((this._BadMarks == null)) {
                    this._BadMarks = base.CreateQuery<BadMark>("BadMarks");
                }
                return this._BadMarks;
            }
        }
        /// <summary>
        /// There are no comments for Barcodes in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<Barcode> Barcodes {
            // Cached root query for the Barcodes set.
            get {
                if ((this._Barcodes == null)) {
                    this._Barcodes = base.CreateQuery<Barcode>("Barcodes");
                }
                return this._Barcodes;
            }
        }
        /// <summary>
        /// There are no comments for BarcodeImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<BarcodeImage> BarcodeImages {
            // Cached root query for the BarcodeImages set.
            get {
                if ((this._BarcodeImages == null)) {
                    this._BarcodeImages = base.CreateQuery<BarcodeImage>("BarcodeImages");
                }
                return this._BarcodeImages;
            }
        }
        /// <summary>
        /// There are no comments for ComponentOffsets in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<ComponentOffset> ComponentOffsets {
            // Cached root query for the ComponentOffsets set.
            get {
                if ((this._ComponentOffsets == null)) {
                    this._ComponentOffsets = base.CreateQuery<ComponentOffset>("ComponentOffsets");
                }
                return this._ComponentOffsets;
            }
        }
        /// <summary>
        /// There are no comments for GlobalAlarmes in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<GlobalAlarm> GlobalAlarmes {
            // The set name is spelled GlobalAlarmes, matching the EntitySet in the schema model,
            // while the navigation property on Block is GlobalAlarms. Renaming either spelling on
            // the client alone breaks either the set URL or the navigation lookup.
            get {
                if ((this._GlobalAlarmes == null)) {
                    // This string must match the spelling in the container of the schema model
                    // exactly.
                    this._GlobalAlarmes = base.CreateQuery<GlobalAlarm>("GlobalAlarmes");
                }
                return this._GlobalAlarmes;
            }
        }
        /// <summary>
        /// There are no comments for GlobalAlarmImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<GlobalAlarmImage> GlobalAlarmImages {
            // Cached root query for the GlobalAlarmImages set.
            get {
                if ((this._GlobalAlarmImages == null)) {
                    this._GlobalAlarmImages = base.CreateQuery<GlobalAlarmImage>("GlobalAlarmImages");
                }
                return this._GlobalAlarmImages;
            }
        }
        /// <summary>
        /// There are no comments for Inspections in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<Inspection> Inspections {
            // Cached root query for the Inspections set; in the schema model an Inspection links
            // to its Blocks and Images and to another Inspection through Link.
            get {
                if ((this._Inspections == null)) {
                    this._Inspections = base.CreateQuery<Inspection>("Inspections");
                }
                return this._Inspections;
            }
        }
        /// <summary>
        /// There are no comments for BoardImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<BoardImage> BoardImages {
            // Cached root query for the BoardImages set.
            get {
                if ((this._BoardImages == null)) {
                    this._BoardImages = base.CreateQuery<BoardImage>("BoardImages");
                }
                return this._BoardImages;
            }
        }
        /// <summary>
        /// There are no comments for ComponentReferenceImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Data.Services.Client.DataServiceQuery<ComponentReferenceImage> ComponentReferenceImages {
            // Cached root query for the ComponentReferenceImages set.
            get {
                if ((this._ComponentReferenceImages == null)) {
                    this._ComponentReferenceImages = base.CreateQuery<ComponentReferenceImage>("ComponentReferenceImages");
                }
                return this._ComponentReferenceImages;
            }
        }
        /// <summary>
        /// There are no comments for AlarmedComponentImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToAlarmedComponentImages(AlarmedComponentImage alarmedComponentImage) {
            // Queues the entity as Added under the named set; nothing is sent until
            // SaveChangesAsync runs. AddObject throws when the entity is null or already tracked
            // by this context, so the same object cannot be queued twice.
            base.AddObject("AlarmedComponentImages", alarmedComponentImage);
        }
        /// <summary>
        /// There are no comments for AlarmedComponents in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToAlarmedComponents(AlarmedComponent alarmedComponent) {
            // Queues an alarmed component for insertion; it is sent on the next save.
            base.AddObject("AlarmedComponents", alarmedComponent);
        }
        /// <summary>
        /// There are no comments for Alarms in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToAlarms(Alarm alarm) {
            // Queues an alarm for insertion; the set name must match the Alarms EntitySet.
            base.AddObject("Alarms", alarm);
        }
        /// <summary>
        /// There are no comments for AlarmImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToAlarmImages(AlarmImage alarmImage) {
            // Queues an alarm image for insertion, including its binary Content.
            base.AddObject("AlarmImages", alarmImage);
        }
        /// <summary>
        /// There are no comments for Blocks in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToBlocks(Block block) {
            // Queues a block for insertion.
            base.AddObject("Blocks", block);
        }
        /// <summary>
        /// There are no comments for BadMarks in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToBadMarks(BadMark badMark) {
            // Queues a bad mark for insertion.
            base.AddObject("BadMarks", badMark);
        }
        /// <summary>
        /// There are no comments for Barcodes in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToBarcodes(Barcode barcode) {
            // Queues a barcode for insertion.
            base.AddObject("Barcodes", barcode);
        }
        /// <summary>
        /// There are no comments for BarcodeImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToBarcodeImages(BarcodeImage barcodeImage) {
            // Queues a barcode image for insertion.
            base.AddObject("BarcodeImages", barcodeImage);
        }
        /// <summary>
        /// There are no comments for ComponentOffsets in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToComponentOffsets(ComponentOffset componentOffset) {
            // Queues a component offset for insertion.
            base.AddObject("ComponentOffsets", componentOffset);
        }
        /// <summary>
        /// There are no comments for GlobalAlarmes in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToGlobalAlarmes(GlobalAlarm globalAlarm) {
            // Uses the GlobalAlarmes spelling, the same string as the query property above.
            base.AddObject("GlobalAlarmes", globalAlarm);
        }
        /// <summary>
        /// There are no comments for GlobalAlarmImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToGlobalAlarmImages(GlobalAlarmImage globalAlarmImage) {
            // Queues a global alarm image for insertion.
            base.AddObject("GlobalAlarmImages", globalAlarmImage);
        }
        /// <summary>
        /// There are no comments for Inspections in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToInspections(Inspection inspection) {
            // Queues an inspection for insertion.
            base.AddObject("Inspections", inspection);
        }
        /// <summary>
        /// There are no comments for BoardImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToBoardImages(BoardImage boardImage) {
            // Queues a board image for insertion.
            base.AddObject("BoardImages", boardImage);
        }
        /// <summary>
        /// There are no comments for ComponentReferenceImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public void AddToComponentReferenceImages(ComponentReferenceImage componentReferenceImage) {
            // Queues a component reference image for insertion; it is sent together with any other
            // pending changes on the next save.
            base.AddObject("ComponentReferenceImages", componentReferenceImage);
        }
        /// <summary>
        /// There are no comments for AlarmedComponentImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<AlarmedComponentImage> _AlarmedComponentImages;
        /// <summary>
        /// There are no comments for AlarmedComponents in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<AlarmedComponent> _AlarmedComponents;
        /// <summary>
        /// There are no comments for Alarms in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<Alarm> _Alarms;
        /// <summary>
        /// There are no comments for AlarmImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<AlarmImage> _AlarmImages;
        /// <summary>
        /// There are no comments for Blocks in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<Block> _Blocks;
        /// <summary>
        /// There are no comments for BadMarks in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<BadMark> _BadMarks;
        /// <summary>
        /// There are no comments for Barcodes in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<Barcode> _Barcodes;
        /// <summary>
        /// There are no comments for BarcodeImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<BarcodeImage> _BarcodeImages;
        /// <summary>
        /// There are no comments for ComponentOffsets in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<ComponentOffset> _ComponentOffsets;
        /// <summary>
        /// There are no comments for GlobalAlarmes in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<GlobalAlarm> _GlobalAlarmes;
        /// <summary>
        /// There are no comments for GlobalAlarmImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<GlobalAlarmImage> _GlobalAlarmImages;
        /// <summary>
        /// There are no comments for Inspections in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<Inspection> _Inspections;
        /// <summary>
        /// There are no comments for BoardImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<BoardImage> _BoardImages;
        /// <summary>
        /// There are no comments for ComponentReferenceImages in the schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Data.Services.Client.DataServiceQuery<ComponentReferenceImage> _ComponentReferenceImages;

		
        /// <summary>
        /// Provides access to the GeneratedEdmModel singleton Edm.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private abstract class GeneratedEdmModel {

            /// <summary>
            /// First part of the EDMX schema the client loads as its model. It declares entity
            /// types with their keys, where record types use an Int64 Id and image types use a Guid
            /// Id with binary Content, IPE, Width and Height, and their navigation properties. The
            /// cut points fall inside tokens, so the parts form valid XML only when joined in the
            /// order 0, 1, 2.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
            private const string ModelPart0 = "<edmx:Edmx Version=\"1.0\" xmlns:edmx=\"http://schemas.microsoft.com/ado/2007/06/edmx" +
"\"><edmx:DataServices m:DataServiceVersion=\"1.0\" m:MaxDataServiceVersion=\"3.0\" x" +
"mlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\"><Schema N" +
"amespace=\"Peldevio.AOI.SPC\" xmlns=\"http://schemas.microsoft.com/ado/2009/11/edm\"><Enti" +
"tyType Name=\"AlarmedComponentImage\"><Key><PropertyRef Name=\"Id\" /></Key><Property " +
"Name=\"Id\" Type=\"Edm.Guid\" Nullable=\"false\" /><Property Name=\"AlarmedComponentId\" " +
"Type=\"Edm.Int64\" Nullable=\"false\" /><Property Name=\"IPE\" Type=\"Edm.String\" /><Prop" +
"erty Name=\"Width\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Height\" T" +
"ype=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Content\" Type=\"Edm.Binary\" /" +
"><NavigationProperty Name=\"AlarmedComponent\" Relationship=\"Peldevio.AOI.SPC.AlarmedCo" +
"mponentImage_AlarmedComponent_AlarmedComponent_Images\" ToRole=\"AlarmedComponent_I" +
"mages\" FromRole=\"AlarmedComponentImage_AlarmedComponent\" /></EntityType><EntityTy" +
"pe Name=\"AlarmedComponent\"><Key><PropertyRef Name=\"Id\" /></Key><Property Name=\"I" +
"d\" Type=\"Edm.Int64\" Nullable=\"false\" /><Property Name=\"Name\" Type=\"Edm.String\" /" +
"><Property Name=\"Defects\" Type=\"Edm.String\" /><Property Name=\"X\" Type=\"Edm.Dou" +
"ble\" Nullable=\"false\" /><Property Name=\"Y\" Type=\"Edm.Double\" Nullable=\"false\" />" +
"<Property Name=\"Angle\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Widt" +
"h\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Height\" Type=\"Edm.Doubl" +
"e\" Nullable=\"false\" /><Property Name=\"AlarmedGeometry\" Type=\"Edm.String\" /><Prop" +
"erty Name=\"State\" Type=\"Edm.Int16\" Nullable=\"false\" /><Property Name=\"Group\" Ty" +
"pe=\"Edm.String\" /><Property Name=\"BlockId\" Type=\"Edm.Int64\" Nullable=\"false\" /><" +
"NavigationProperty Name=\"Alarms\" Relationship=\"Peldevio.AOI.SPC.AlarmedComponent_Alar" +
"ms_Alarm_AlarmedComponent\" ToRole=\"Alarm_AlarmedComponent\" FromRole=\"AlarmedCompo" +
"nent_Alarms\" /><NavigationProperty Name=\"Block\" Relationship=\"Peldevio.AOI.SPC.Alarmed" +
"Component_Block_Block_AlarmedComponents\" ToRole=\"Block_AlarmedComponents\" FromRol" +
"e=\"AlarmedComponent_Block\" /><NavigationProperty Name=\"Images\" Relationship=\"Peldevio" +
".AOI.SPC.AlarmedComponentImage_AlarmedComponent_AlarmedComponent_Images\" ToRole=\"" +
"AlarmedComponentImage_AlarmedComponent\" FromRole=\"AlarmedComponent_Images\" /><Navi" +
"gationProperty Name=\"ReferenceImages\" Relationship=\"Peldevio.AOI.SPC.AlarmedComponent_" +
"ReferenceImages_ComponentReferenceImage_AlarmedComponent\" ToRole=\"ComponentRefere" +
"nceImage_AlarmedComponent\" FromRole=\"AlarmedComponent_ReferenceImages\" /></EntityT" +
"ype><EntityType Name=\"Alarm\"><Key><PropertyRef Name=\"Id\" /></Key><Property Name=\"" +
"Id\" Type=\"Edm.Int64\" Nullable=\"false\" /><Property Name=\"AlarmType\" Type=\"Edm.Str" +
"ing\" /><Property Name=\"X\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Y" +
"\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Angle\" Type=\"Edm.Double\" " +
"Nullable=\"false\" /><Property Name=\"Width\" Type=\"Edm.Double\" Nullable=\"false\" /><" +
"Property Name=\"Height\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Wind" +
"owId\" Type=\"Edm.Guid\" Nullable=\"false\" /><Property Name=\"AlarmedComponentId\" Type" +
"=\"Edm.Int64\" Nullable=\"false\" /><NavigationProperty Name=\"AlarmedComponent\" Relat" +
"ionship=\"Peldevio.AOI.SPC.AlarmedComponent_Alarms_Alarm_AlarmedComponent\" ToRole=\"Alar" +
"medComponent_Alarms\" FromRole=\"Alarm_AlarmedComponent\" /><NavigationProperty Name" +
"=\"Images\" Relationship=\"Peldevio.AOI.SPC.Alarm_Images_AlarmImage_Alarm\" ToRole=\"AlarmImage" +
"_Alarm\" FromRole=\"Alarm_Images\" /></EntityType><EntityType Name=\"AlarmImage\">" +
"<Key><PropertyRef Name=\"Id\" /></Key><Property Name=\"Id\" Type=\"Edm.Guid\" Nullable=" +
"\"false\" /><Property Name=\"AlarmId\" Type=\"Edm.Int64\" Nullable=\"false\" /><Property" +
" Name=\"IPE\" Type=\"Edm.String\" /><Property Name=\"Width\" Type=\"Edm.Double\" Nullabl" +
"e=\"false\" /><Property Name=\"Height\" Type=\"Edm.Double\" Nullable=\"false\" /><Proper" +
"ty Name=\"Content\" Type=\"Edm.Binary\" /><NavigationProperty Name=\"Alarm\" Relationsh" +
"ip=\"Peldevio.AOI.SPC.Alarm_Images_AlarmImage_Alarm\" ToRole=\"Alarm_Images\" FromRole=\"Ala" +
"rmImage_Alarm\" /></EntityType><EntityType Name=\"Block\"><Key><PropertyRef Name=\"Id\" " +
"/></Key><Property Name=\"Id\" Type=\"Edm.Int64\" Nullable=\"false\" /><Property Name=\"I" +
"ndex\" Type=\"Edm.Int32\" Nullable=\"false\" /><Property Name=\"Side\" Type=\"Edm.Int16\" " +
"Nullable=\"false\" /><Property Name=\"IsBad\" Type=\"Edm.Boolean\" Nullable=\"false\" /><P" +
"roperty Name=\"State\" Type=\"Edm.Int16\" Nullable=\"false\" /><Property Name=\"TotalComp" +
"onents\" Type=\"Edm.Int32\" Nullable=\"false\" /><Property Name=\"InspectionId\" Type=\"E" +
"dm.Int64\" Nullable=\"false\" /><NavigationProperty Name=\"AlarmedComponents\" Relatio" +
"nship=\"Peldevio.AOI.SPC.AlarmedComponent_Block_Block_AlarmedComponents\" ToRole=\"Alarme" +
"dComponent_Block\" FromRole=\"Block_AlarmedComponents\" /><NavigationProperty Name=\"" +
"BadMarks\" Relationship=\"Peldevio.AOI.SPC.Block_BadMarks_BadMark_Block\" ToRole=\"BadMark" +
"_Block\" FromRole=\"Block_BadMarks\" /><NavigationProperty Name=\"Barcodes\" Relations" +
"hip=\"Peldevio.AOI.SPC.Block_Barcodes_Barcode_Block\" ToRole=\"Barcode_Block\" FromRole=\"B" +
"lock_Barcodes\" /><NavigationProperty Name=\"ComponentOffsets\" Relationship=\"Peldevio.AOI" +
".SPC.Block_ComponentOffsets_ComponentOffset_Block\" ToRole=\"ComponentOffset_Block\" " +
"FromRole=\"Block_ComponentOffsets\" /><NavigationProperty Name=\"GlobalAlarms\" Relat" +
"ionship=\"Peldevio.AOI.SPC.Block_GlobalAlarms_GlobalAlarm_Block\" ToRole=\"GlobalAlarm_Bl" +
"ock\" FromRole=\"Block_GlobalAlarms\" /><NavigationProperty Name=\"Inspection\" Relati" +
"onship=\"Peldevio.AOI.SPC.Block_Inspection_Inspection_Blocks\" ToRole=\"Inspection_Blocks" +
"\" FromRole=\"Block_Inspection\" /></EntityType><EntityType Name=\"BadMark\"><Key><Prop" +
"ertyRef Name=\"Id\" /></Key><Property Name=\"Id\" Type=\"Edm.Int64\" Nullable=\"false\" /" +
"><Property Name=\"Name\" Type=\"Edm.String\" /><Property Name=\"X\" Type=\"Edm.Double\" N" +
"ullable=\"false\" /><Property Name=\"Y\" Type=\"Edm.Double\" Nullable=\"false\" /><Propert" +
"y Name=\"Angle\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Width\" Type=" +
"\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Height\" Type=\"Edm.Double\" Nullab" +
"le=\"false\" /><Property Name=\"BlockId\" Type=\"Edm.Int64\" Nullable=\"false\" /><Navig" +
"ationProperty Name=\"Block\" Relationship=\"Peldevio.AOI.SPC.Block_BadMarks_BadMark_Block\"" +
" ToRole=\"Block_BadMarks\" FromRole=\"BadMark_Block\" /></EntityType><EntityType Name=" +
"\"Barcode\"><Key><PropertyRef Name=\"Id\" /></Key><Property Name=\"Id\" Type=\"Edm.Int6" +
"4\" Nullable=\"false\" /><Property Name=\"Name\" Type=\"Edm.String\" /><Property Name=" +
"\"Value\" Type=\"Edm.String\" /><Property Name=\"Pattern\" Type=\"Edm.String\" /><Proper" +
"ty Name=\"X\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Y\" Type=\"Edm.D" +
"ouble\" Nullable=\"false\" /><Property Name=\"Angle\" Type=\"Edm.Double\" Nullable=\"fal" +
"se\" /><Property Name=\"Width\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name" +
"=\"Height\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"IsRecognized\" Typ" +
"e=\"Edm.Boolean\" Nullable=\"false\" /><Property Name=\"BlockId\" Type=\"Edm.Int64\" Null" +
"able=\"false\" /><NavigationProperty Name=\"Block\" Relationship=\"Peldevio.AOI.SPC.Block_B" +
"arcodes_Barcode_Block\" ToRole=\"Block_Barcodes\" FromRole=\"Barcode_Block\" /><Navigat" +
"ionProperty Name=\"Images\" Relationship=\"Peldevio.AOI.SPC.Barcode_Images_BarcodeImage_Ba" +
"rcode\" ToRole=\"BarcodeImage_Barcode\" FromRole=\"Barcode_Images\" /></EntityType><Enti" +
"tyType Name=\"BarcodeImage\"><Key><PropertyRef Name=\"Id\" /></Key><Property Name=\"Id\"" +
" Type=\"Edm.Guid\" Nullable=\"false\" /><Property Name=\"BarcodeId\" Type=\"Edm.Int64\" Nu" +
"llable=\"false\" /><Property Name=\"IPE\" Type=\"Edm.String\" /><Property Name=\"Width\" T" +
"ype=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Height\" Type=\"Edm.Double\" Null" +
"able=\"false\" /><Property Name=\"Content\" Type=\"Edm.Binary\" /><Nav";

            /// <summary>
            /// Second part, starting in the middle of an element name. It declares ComponentOffset,
            /// GlobalAlarm, GlobalAlarmImage, Inspection with a nullable LinkId, BoardImage and
            /// ComponentReferenceImage, then begins the associations, each pairing a many end with
            /// a 0..1 end.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
            private const string ModelPart1 = "igationProperty Name=\"Barcode\" Relationship=\"Peldevio.AOI.SPC.Barcode_Images_BarcodeI" +
"mage_Barcode\" ToRole=\"Barcode_Images\" FromRole=\"BarcodeImage_Barcode\" /></EntityT" +
"ype><EntityType Name=\"ComponentOffset\"><Key><PropertyRef Name=\"Id\" /></Key><Proper" +
"ty Name=\"Id\" Type=\"Edm.Int64\" Nullable=\"false\" /><Property Name=\"OffsetX\" Type=" +
"\"Edm.Double\" Nullable=\"false\" /><Property Name=\"OffsetY\" Type=\"Edm.Double\" Nulla" +
"ble=\"false\" /><Property Name=\"OffsetAngle\" Type=\"Edm.Double\" Nullable=\"false\" /><" +
"Property Name=\"ComponentName\" Type=\"Edm.String\" /><Property Name=\"BlockId\" Type=\"" +
"Edm.Int64\" Nullable=\"false\" /><NavigationProperty Name=\"Block\" Relationship=\"Peldevio." +
"AOI.SPC.Block_ComponentOffsets_ComponentOffset_Block\" ToRole=\"Block_ComponentOffset" +
"s\" FromRole=\"ComponentOffset_Block\" /></EntityType><EntityType Name=\"GlobalAlarm\">" +
"<Key><PropertyRef Name=\"Id\" /></Key><Property Name=\"Id\" Type=\"Edm.Int64\" Nullable=" +
"\"false\" /><Property Name=\"Defects\" Type=\"Edm.String\" /><Property Name=\"X\" Type=" +
"\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Y\" Type=\"Edm.Double\" Nullable=\"fa" +
"lse\" /><Property Name=\"Width\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name" +
"=\"Height\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"AlarmedGeometry\" " +
"Type=\"Edm.String\" /><Property Name=\"State\" Type=\"Edm.Int16\" Nullable=\"false\" /><" +
"Property Name=\"BlockId\" Type=\"Edm.Int64\" Nullable=\"false\" /><NavigationProperty Na" +
"me=\"Block\" Relationship=\"Peldevio.AOI.SPC.Block_GlobalAlarms_GlobalAlarm_Block\" ToRole=" +
"\"Block_GlobalAlarms\" FromRole=\"GlobalAlarm_Block\" /><NavigationProperty Name=\"Imag" +
"es\" Relationship=\"Peldevio.AOI.SPC.GlobalAlarm_Images_GlobalAlarmImage_GlobalAlarm\" ToR" +
"ole=\"GlobalAlarmImage_GlobalAlarm\" FromRole=\"GlobalAlarm_Images\" /></EntityType><E" +
"ntityType Name=\"GlobalAlarmImage\"><Key><PropertyRef Name=\"Id\" /></Key><Property Na" +
"me=\"Id\" Type=\"Edm.Guid\" Nullable=\"false\" /><Property Name=\"GlobalAlarmId\" Type=\"E" +
"dm.Int64\" Nullable=\"false\" /><Property Name=\"IPE\" Type=\"Edm.String\" /><Property Na" +
"me=\"Width\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Height\" Type=\"Edm" +
".Double\" Nullable=\"false\" /><Property Name=\"Content\" Type=\"Edm.Binary\" /><Navigat" +
"ionProperty Name=\"GlobalAlarm\" Relationship=\"Peldevio.AOI.SPC.GlobalAlarm_Images_Global" +
"AlarmImage_GlobalAlarm\" ToRole=\"GlobalAlarm_Images\" FromRole=\"GlobalAlarmImage_Gl" +
"obalAlarm\" /></EntityType><EntityType Name=\"Inspection\"><Key><PropertyRef Name=\"Id" +
"\" /></Key><Property Name=\"Id\" Type=\"Edm.Int64\" Nullable=\"false\" /><Property Name=" +
"\"BoardName\" Type=\"Edm.String\" /><Property Name=\"Station\" Type=\"Edm.String\" /><Pro" +
"perty Name=\"MMPerPixel\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Board" +
"Width\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"BoardHeight\" Type=\"Edm" +
".Double\" Nullable=\"false\" /><Property Name=\"InspectedTime\" Type=\"Edm.DateTime\" Nul" +
"lable=\"false\" /><Property Name=\"Operator\" Type=\"Edm.String\" /><Property Name=\"Stat" +
"e\" Type=\"Edm.Int16\" Nullable=\"false\" /><Property Name=\"ShopFlowUsed\" Type=\"Edm.Boo" +
"lean\" Nullable=\"false\" /><Property Name=\"Line\" Type=\"Edm.String\" /><Property Name=" +
"\"Flags\" Type=\"Edm.Int32\" Nullable=\"false\" /><Property Name=\"MarkErrors\" Type=\"Edm" +
".Int32\" Nullable=\"false\" /><Property Name=\"GDEnabled\" Type=\"Edm.Boolean\" Nullable=" +
"\"false\" /><Property Name=\"LinkId\" Type=\"Edm.Int64\" /><NavigationProperty Name=\"Blo" +
"cks\" Relationship=\"Peldevio.AOI.SPC.Block_Inspection_Inspection_Blocks\" ToRole=\"Block_Ins" +
"pection\" FromRole=\"Inspection_Blocks\" /><NavigationProperty Name=\"Images\" Relations" +
"hip=\"Peldevio.AOI.SPC.Inspection_Images_BoardImage_Inspection\" ToRole=\"BoardImage_Inspec" +
"tion\" FromRole=\"Inspection_Images\" /><NavigationProperty Name=\"Link\" Relationship=" +
"\"Peldevio.AOI.SPC.Inspection_Link\" ToRole=\"Link\" FromRole=\"Inspection\" /></EntityType><E" +
"ntityType Name=\"BoardImage\"><Key><PropertyRef Name=\"Id\" /></Key><Property Name=\"Id" +
"\" Type=\"Edm.Guid\" Nullable=\"false\" /><Property Name=\"InspectionId\" Type=\"Edm.Int64" +
"\" Nullable=\"false\" /><Property Name=\"IPE\" Type=\"Edm.String\" /><Property Name=\"Widt" +
"h\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Height\" Type=\"Edm.Double\"" +
" Nullable=\"false\" /><Property Name=\"Content\" Type=\"Edm.Binary\" /><NavigationProper" +
"ty Name=\"Inspection\" Relationship=\"Peldevio.AOI.SPC.Inspection_Images_BoardImage_Inspect" +
"ion\" ToRole=\"Inspection_Images\" FromRole=\"BoardImage_Inspection\" /></EntityType><En" +
"tityType Name=\"ComponentReferenceImage\"><Key><PropertyRef Name=\"Id\" /></Key><Proper" +
"ty Name=\"Id\" Type=\"Edm.Guid\" Nullable=\"false\" /><Property Name=\"AlarmedComponentId" +
"\" Type=\"Edm.Int64\" Nullable=\"false\" /><Property Name=\"IPE\" Type=\"Edm.String\" /><Pr" +
"operty Name=\"Width\" Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Height\" " +
"Type=\"Edm.Double\" Nullable=\"false\" /><Property Name=\"Content\" Type=\"Edm.Binary\" /" +
"><NavigationProperty Name=\"AlarmedComponent\" Relationship=\"Peldevio.AOI.SPC.AlarmedComp" +
"onent_ReferenceImages_ComponentReferenceImage_AlarmedComponent\" ToRole=\"AlarmedCom" +
"ponent_ReferenceImages\" FromRole=\"ComponentReferenceImage_AlarmedComponent\" /></Enti" +
"tyType><Association Name=\"AlarmedComponentImage_AlarmedComponent_AlarmedComponent_" +
"Images\"><End Type=\"Peldevio.AOI.SPC.AlarmedComponent\" Role=\"AlarmedComponent_Images\" Mu" +
"ltiplicity=\"0..1\" /><End Type=\"Peldevio.AOI.SPC.AlarmedComponentImage\" Role=\"AlarmedComp" +
"onentImage_AlarmedComponent\" Multiplicity=\"*\" /></Association><Association Name=\"Al" +
"armedComponent_Alarms_Alarm_AlarmedComponent\"><End Type=\"Peldevio.AOI.SPC.Alarm\" Role=\"A" +
"larm_AlarmedComponent\" Multiplicity=\"*\" /><End Type=\"Peldevio.AOI.SPC.AlarmedComponent\" " +
"Role=\"AlarmedComponent_Alarms\" Multiplicity=\"0..1\" /></Association><Association Na" +
"me=\"AlarmedComponent_Block_Block_AlarmedComponents\"><End Type=\"Peldevio.AOI.SPC.Block\" R" +
"ole=\"Block_AlarmedComponents\" Multiplicity=\"0..1\" /><End Type=\"Peldevio.AOI.SPC.Alarmed" +
"Component\" Role=\"AlarmedComponent_Block\" Multiplicity=\"*\" /></Association><Associa" +
"tion Name=\"AlarmedComponent_ReferenceImages_ComponentReferenceImage_AlarmedCompone" +
"nt\"><End Type=\"Peldevio.AOI.SPC.ComponentReferenceImage\" Role=\"ComponentReferenceImage_" +
"AlarmedComponent\" Multiplicity=\"*\" /><End Type=\"Peldevio.AOI.SPC.AlarmedComponent\" Role=" +
"\"AlarmedComponent_ReferenceImages\" Multiplicity=\"0..1\" /></Association><Associatio" +
"n Name=\"Alarm_Images_AlarmImage_Alarm\"><End Type=\"Peldevio.AOI.SPC.AlarmImage\" Role=\"Al" +
"armImage_Alarm\" Multiplicity=\"*\" /><End Type=\"Peldevio.AOI.SPC.Alarm\" Role=\"Alarm_Image" +
"s\" Multiplicity=\"0..1\" /></Association><Association Name=\"Block_BadMarks_BadMark_" +
"Block\"><End Type=\"Peldevio.AOI.SPC.BadMark\" Role=\"BadMark_Block\" Multiplicity=\"*\" /><E" +
"nd Type=\"Peldevio.AOI.SPC.Block\" Role=\"Block_BadMarks\" Multiplicity=\"0..1\" /></Associat" +
"ion><Association Name=\"Block_Barcodes_Barcode_Block\"><End Type=\"Peldevio.AOI.SPC.Barcode" +
"\" Role=\"Barcode_Block\" Multiplicity=\"*\" /><End Type=\"Peldevio.AOI.SPC.Block\" Role=\"Bloc" +
"k_Barcodes\" Multiplicity=\"0..1\" /></Association><Association Name=\"Block_ComponentOf" +
"fsets_ComponentOffset_Block\"><End Type=\"Peldevio.AOI.SPC.ComponentOffset\" Role=\"Componen" +
"tOffset_Block\" Multiplicity=\"*\" /><End Type=\"Peldevio.AOI.SPC.Block\" Role=\"Block_Compone" +
"ntOffsets\" Multiplicity=\"0..1\" /></Association><Association Name=\"Block_GlobalAlarm" +
"s_GlobalAlarm_Block\"><End Type=\"Peldevio.AOI.SPC.GlobalAlarm\" Role=\"GlobalAlarm_Block\" Mu" +
"ltiplicity=\"*\" /><End Type=\"Peldevio.AOI.SPC.Block\" Role=\"Block_GlobalAlarms\" Multiplici" +
"ty=\"0..1\" /></Association><Association Name=\"Block_Inspection_Inspection_Blocks\"><En" +
"d Type=\"Peldevio.AOI.SPC.Inspection\" Role=\"Inspection_Blocks\" Multiplicity=\"0..1\" /><End " +
"Type=\"Peldevio.AOI.SPC.Block\" Role=\"Block_Inspection\" Multiplicity=\"*\" /></Association><" +
"Association Name=\"Barcode_Images_BarcodeImage_Barcode\"><End Type=\"Peldevio.AOI.SPC.Barco" +
"deImage\" Role=\"BarcodeImage_Barcode\" M";

            /// <summary>
            /// Last part, finishing the associations, including Inspection_Link whose two ends are
            /// both Inspection, and then the SPCContext container. Its EntitySet names are the
            /// strings passed to CreateQuery and AddObject above, so changing a name on one side
            /// without the other breaks requests for that set.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
            private const string ModelPart2 = "ultiplicity=\"*\" /><End Type=\"Peldevio.AOI.SPC.Barcode\" Role=\"Barcode_Images\" Multipli" +
"city=\"0..1\" /></Association><Association Name=\"GlobalAlarm_Images_GlobalAlarmImage" +
"_GlobalAlarm\"><End Type=\"Peldevio.AOI.SPC.GlobalAlarmImage\" Role=\"GlobalAlarmImage_Globa" +
"lAlarm\" Multiplicity=\"*\" /><End Type=\"Peldevio.AOI.SPC.GlobalAlarm\" Role=\"GlobalAlarm_I" +
"mages\" Multiplicity=\"0..1\" /></Association><Association Name=\"Inspection_Images_Bo" +
"ardImage_Inspection\"><End Type=\"Peldevio.AOI.SPC.BoardImage\" Role=\"BoardImage_Inspection" +
"\" Multiplicity=\"*\" /><End Type=\"Peldevio.AOI.SPC.Inspection\" Role=\"Inspection_Images\" M" +
"ultiplicity=\"0..1\" /></Association><Association Name=\"Inspection_Link\"><End Type=" +
"\"Peldevio.AOI.SPC.Inspection\" Role=\"Link\" Multiplicity=\"0..1\" /><End Type=\"Peldevio.AOI.SPC" +
".Inspection\" Role=\"Inspection\" Multiplicity=\"*\" /></Association><EntityContainer N" +
"ame=\"SPCContext\" m:IsDefaultEntityContainer=\"true\"><EntitySet Name=\"AlarmedCompone" +
"ntImages\" EntityType=\"Peldevio.AOI.SPC.AlarmedComponentImage\" /><EntitySet Name=\"Alarme" +
"dComponents\" EntityType=\"Peldevio.AOI.SPC.AlarmedComponent\" /><EntitySet Name=\"Alarms\" " +
"EntityType=\"Peldevio.AOI.SPC.Alarm\" /><EntitySet Name=\"AlarmImages\" EntityType=\"Peldevio.AOI" +
".SPC.AlarmImage\" /><EntitySet Name=\"Blocks\" EntityType=\"Peldevio.AOI.SPC.Block\" /><Enti" +
"tySet Name=\"BadMarks\" EntityType=\"Peldevio.AOI.SPC.BadMark\" /><EntitySet Name=\"Barcodes" +
"\" EntityType=\"Peldevio.AOI.SPC.Barcode\" /><EntitySet Name=\"BarcodeImages\" EntityType=\"" +
"Peldevio.AOI.SPC.BarcodeImage\" /><EntitySet Name=\"ComponentOffsets\" EntityType=\"Peldevio.AOI." +
"SPC.ComponentOffset\" /><EntitySet Name=\"GlobalAlarmes\" EntityType=\"Peldevio.AOI.SPC.Glob" +
"alAlarm\" /><EntitySet Name=\"GlobalAlarmImages\" EntityType=\"Peldevio.AOI.SPC.GlobalAlarmI" +
"mage\" /><EntitySet Name=\"Inspections\" EntityType=\"Peldevio.AOI.SPC.Inspection\" /><EntitySe" +
"t Name=\"BoardImages\" EntityType=\"Peldevio.AOI.SPC.BoardImage\" /><EntitySet Name=\"Compone" +
"ntReferenceImages\" EntityType=\"Peldevio.AOI.SPC.ComponentReferenceImage\" /><AssociationSe" +
"t Name=\"AlarmedComponentImage_AlarmedComponent\" Association=\"Peldevio.AOI.SPC.AlarmedCom" +
"ponentImage_AlarmedComponent_AlarmedComponent_Images\"><End Role=\"AlarmedComponentIm" +
"age_AlarmedComponent\" EntitySet=\"AlarmedComponentImages\" /><End Role=\"AlarmedCompon" +
"ent_Images\" EntitySet=\"AlarmedComponents\" /></AssociationSet><AssociationSet Name=\"A" +
"larm_AlarmedComponent\" Association=\"Peldevio.AOI.SPC.AlarmedComponent_Alarms_Alarm_Alarm" +
"edComponent\"><End Role=\"AlarmedComponent_Alarms\" EntitySet=\"AlarmedComponents\" /><En" +
"d Role=\"Alarm_AlarmedComponent\" EntitySet=\"Alarms\" /></AssociationSet><AssociationSe" +
"t Name=\"AlarmedComponent_Block\" Association=\"Peldevio.AOI.SPC.AlarmedComponent_Block_Bloc" +
"k_AlarmedComponents\"><End Role=\"AlarmedComponent_Block\" EntitySet=\"AlarmedComponent" +
"s\" /><End Role=\"Block_AlarmedComponents\" EntitySet=\"Blocks\" /></AssociationSet><Asso" +
"ciationSet Name=\"ComponentReferenceImage_AlarmedComponent\" Association=\"Peldevio.AOI.SPC" +
".AlarmedComponent_ReferenceImages_ComponentReferenceImage_AlarmedComponent\"><End Rol" +
"e=\"AlarmedComponent_ReferenceImages\" EntitySet=\"AlarmedComponents\" /><End Role=\"Comp" +
"onentReferenceImage_AlarmedComponent\" EntitySet=\"ComponentReferenceImages\" /></Assoc" +
"iationSet><AssociationSet Name=\"AlarmImage_Alarm\" Association=\"Peldevio.AOI.SPC.Alarm_Imag" +
"es_AlarmImage_Alarm\"><End Role=\"Alarm_Images\" EntitySet=\"Alarms\" /><End Role=\"AlarmI" +
"mage_Alarm\" EntitySet=\"AlarmImages\" /></AssociationSet><AssociationSet Name=\"BadMark" +
"_Block\" Association=\"Peldevio.AOI.SPC.Block_BadMarks_BadMark_Block\"><End Role=\"Block_BadM" +
"arks\" EntitySet=\"Blocks\" /><End Role=\"BadMark_Block\" EntitySet=\"BadMarks\" /></Assoc" +
"iationSet><AssociationSet Name=\"Barcode_Block\" Association=\"Peldevio.AOI.SPC.Block_Barcode" +
"s_Barcode_Block\"><End Role=\"Block_Barcodes\" EntitySet=\"Blocks\" /><End Role=\"Barcode_" +
"Block\" EntitySet=\"Barcodes\" /></AssociationSet><AssociationSet Name=\"ComponentOffset" +
"_Block\" Association=\"Peldevio.AOI.SPC.Block_ComponentOffsets_ComponentOffset_Block\"><End " +
"Role=\"Block_ComponentOffsets\" EntitySet=\"Blocks\" /><End Role=\"ComponentOffset_Block" +
"\" EntitySet=\"ComponentOffsets\" /></AssociationSet><AssociationSet Name=\"GlobalAlarm" +
"_Block\" Association=\"Peldevio.AOI.SPC.Block_GlobalAlarms_GlobalAlarm_Block\"><End Role=\"Bl" +
"ock_GlobalAlarms\" EntitySet=\"Blocks\" /><End Role=\"GlobalAlarm_Block\" EntitySet=\"Glob" +
"alAlarmes\" /></AssociationSet><AssociationSet Name=\"Block_Inspection\" Association=\"" +
"Peldevio.AOI.SPC.Block_Inspection_Inspection_Blocks\"><End Role=\"Block_Inspection\" Entity" +
"Set=\"Blocks\" /><End Role=\"Inspection_Blocks\" EntitySet=\"Inspections\" /></Associati" +
"onSet><AssociationSet Name=\"BarcodeImage_Barcode\" Association=\"Peldevio.AOI.SPC.Barcode_I" +
"mages_BarcodeImage_Barcode\"><End Role=\"Barcode_Images\" EntitySet=\"Barcodes\" /><End" +
" Role=\"BarcodeImage_Barcode\" EntitySet=\"BarcodeImages\" /></AssociationSet><Associatio" +
"nSet Name=\"GlobalAlarmImage_GlobalAlarm\" Association=\"Peldevio.AOI.SPC.GlobalAlarm_Images" +
"_GlobalAlarmImage_GlobalAlarm\"><End Role=\"GlobalAlarm_Images\" EntitySet=\"GlobalAlarm" +
"es\" /><End Role=\"GlobalAlarmImage_GlobalAlarm\" EntitySet=\"GlobalAlarmImages\" /></Ass" +
"ociationSet><AssociationSet Name=\"BoardImage_Inspection\" Association=\"Peldevio.AOI.SPC.In" +
"spection_Images_BoardImage_Inspection\"><End Role=\"Inspection_Images\" EntitySet=\"Insp" +
"ections\" /><End Role=\"BoardImage_Inspection\" EntitySet=\"BoardImages\" /></Association" +
"Set><AssociationSet Name=\"Inspection_Link\" Association=\"Peldevio.AOI.SPC.Inspection_Link" +
"\"><End Role=\"Inspection\" EntitySet=\"Inspections\" /><End Role=\"Link\" EntitySet=\"Insp" +
"ections\" /></AssociationSet></EntityContainer></Schema></edmx:DataServices></edmx:Edmx" +
">";

            /// <summary>
            /// Joins the parts into one EDMX document; only this exact order gives well-formed XML.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
            private static string GetConcatenatedEdmxString() {
                // string.Concat with three arguments builds the result in a single allocation.
                return string.Concat(ModelPart0, ModelPart1, ModelPart2);
            }

            /// <summary>
            /// Holds the parsed model, built at most once before the field is first read and then
            /// shared by all contexts. An exception during parsing surfaces as a
            /// TypeInitializationException, and after that every later use of this class fails the
            /// same way.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
            private static global::Microsoft.Data.Edm.IEdmModel ParsedModel = LoadModelFromString();

            /// <summary>
            /// Returns an Edm model based on the .edmx file compiled into this
            /// assembly.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
            public static global::Microsoft.Data.Edm.IEdmModel GetInstance() {
                // No parsing happens here, so the call is cheap however many contexts request the
                // model.
                return ParsedModel;
            }

            /// <summary>
            /// Parses an in-memory string containing an Edmx document.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
            private static global::Microsoft.Data.Edm.IEdmModel LoadModelFromString() {
                // The full document is assembled first because no single part is valid on its own.
                string edmxToParse = GetConcatenatedEdmxString();
                // The reader is created outside the try block, so the finally clause only runs
                // once a reader exists.
                global::System.Xml.XmlReader reader = CreateXmlReader(edmxToParse);
                try {
                    // EdmxReader.Parse throws on malformed or invalid EDMX; the finally clause
                    // disposes the reader whether parsing succeeds or fails.
                    return global::Microsoft.Data.Edm.Csdl.EdmxReader.Parse(reader);
                }
                finally {
                    ((global::System.IDisposable)(reader)).Dispose();
                }
            }
            
            /// <summary>
            /// Create the XmlReader for the Edmx to be parsed
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
            private static global::System.Xml.XmlReader CreateXmlReader(string edmxToParse) {
                // Wraps the string in a StringReader and opens an XmlReader over it with default
                // settings.
                return global::System.Xml.XmlReader.Create(((global::System.IO.TextReader)(new global::System.IO.StringReader(edmxToParse))));
            }
        }
    }
}
