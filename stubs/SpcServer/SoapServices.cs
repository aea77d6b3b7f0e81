// Stand-in for the SPC server's WCF services versionservice.svc, checkingservice.svc and reportingservice.svc:
// SOAP 1.1 as BasicHttpBinding sends it (SOAPAction header, WCF's wrapper elements, DataContractSerializer arrays).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;
using InspectionState = Peldevio.AOI.SPC.InspectionState;

namespace SpcServer
{
    sealed class SoapFault : Exception
    {
        public SoapFault(string message) : base(message) { }
    }

    static class SoapServices
    {
        static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/",
            Xsi = "http://www.w3.org/2001/XMLSchema-instance",
            Arrays = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";

        // Address, contract namespace and contract name of each service.
        public static readonly (string Address, string Ns, string Contract)[] Services =
        {
            ("versionservice.svc", "http://aoi.vendor.example/", "IVersionService"),
            ("checkingservice.svc", "http://aoi.vendor.example/spc", "ICheckingService"),
            ("reportingservice.svc", "http://aoi.vendor.example/spc/", "IReportingService"),
        };

        public static async Task HandleAsync(HttpContext ctx, (string Address, string Ns, string Contract) service,
            Store store, string version, string requiredClientVersion)
        {
            XNamespace ns = service.Ns;
            XElement reply;
            try
            {
                var action = ctx.Request.Headers["SOAPAction"].ToString().Trim('"');
                var prefix = service.Ns.TrimEnd('/') + "/" + service.Contract + "/";
                XElement op;
                try
                {
                    var doc = await XDocument.LoadAsync(ctx.Request.Body, LoadOptions.None, ctx.RequestAborted);
                    op = doc.Root?.Element(S + "Body")?.Elements().FirstOrDefault();
                }
                catch (XmlException e)
                {
                    throw new SoapFault("The request is not a SOAP message: " + e.Message);
                }
                var name = action.StartsWith(prefix) ? action.Substring(prefix.Length) : null;
                if (name == null || op?.Name != ns + name)
                    throw new SoapFault($"The message with Action '{action}' cannot be processed at the receiver.");
                object result = service.Contract switch
                {
                    "IVersionService" => Version(name, op, version, requiredClientVersion),
                    "ICheckingService" => Checking(name, op, store),
                    _ => Reporting(name, op, store),
                };
                reply = new XElement(ns + (name + "Response"),
                    result == null ? null : new XElement(ns + (name + "Result"), result));
            }
            catch (Exception e) when (e is SoapFault || e is FormatException || e is OverflowException)
            {
                ctx.Response.StatusCode = 500;
                reply = new XElement(S + "Fault",
                    new XElement("faultcode", "s:Client"),
                    new XElement("faultstring", new XAttribute(XNamespace.Xml + "lang", "en-US"), e.Message));
            }
            var envelope = new XElement(S + "Envelope", new XAttribute(XNamespace.Xmlns + "s", S), new XElement(S + "Body", reply));
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            await ctx.Response.Body.WriteAsync(Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting)));
        }

        static object Version(string name, XElement op, string version, string requiredClientVersion)
        {
            switch (name)
            {
            case "GetVersion":
                return version;
            case "GetRequiredClientVersion":
                return requiredClientVersion;
            default:
                throw NotSupported(name);
            }
        }

        static object Checking(string name, XElement op, Store store)
        {
            if (name != "Check" && name != "CheckWithStation" && name != "DeleteInspection")
                throw NotSupported(name);
            var id = Long(op, "inspectionId");
            lock (store)
            {
                var inspection = store.Find(id) ?? throw new SoapFault($"The inspection {id} does not exist.");
                switch (name)
                {
                case "Check":
                    return XmlConvert.ToString(Check(inspection, op, null));
                case "CheckWithStation":
                    return XmlConvert.ToString(Check(inspection, op, Arg(op, "station")?.Value ?? ""));
                default: // DeleteInspection
                    store.Inspections.Remove(inspection);
                    return null;
                }
            }
        }

        static short Check(JsonObject inspection, XElement op, string station)
        {
            var changes = new List<(JsonObject Item, string Type, string Value)>();
            foreach (var (arg, type) in new[] { ("componentCheckings", "AlarmedComponent"), ("globalAlarmCheckings", "GlobalAlarm"), ("barcodeCheckings", "Barcode") })
            {
                var items = Store.Descendants(inspection, "Inspection").Where(d => d.Type == type)
                    .ToDictionary(d => Store.Get<long>(d.E, "Id"), d => d.E);
                foreach (var (key, value) in Dictionary(op, arg))
                {
                    if (!items.TryGetValue(key, out var item))
                        throw new SoapFault($"The {type} {key} is not part of the inspection {Store.Get<long>(inspection, "Id")}.");
                    changes.Add((item, type, value ?? ""));
                }
            }
            foreach (var (item, type, value) in changes)
            {
                if (type == "Barcode")
                    item["Value"] = value;
                else
                {
                    item["Defects"] = value;
                    item["State"] = value.Length == 0 ? InspectionState.OK : InspectionState.NG;
                }
            }
            if (station != null)
                inspection["Operator"] = station;
            return Store.UpdateState(inspection);
        }

        static object Reporting(string name, XElement op, Store store)
        {
            Func<short, bool> counted;
            switch (name)
            {
            case "GetInspectionIdsByBarcode":
                var barcode = (Arg(op, "barcode")?.Value ?? "").Trim();
                var top = (int)Long(op, "top");
                lock (store)
                {
                    var ids = store.Inspections
                        .Where(i => Store.Descendants(i, "Inspection").Any(d => d.Type == "Barcode" &&
                            string.Equals(Store.Get<string>(d.E, "Value")?.Trim(), barcode, StringComparison.OrdinalIgnoreCase)))
                        .OrderByDescending(Store.InspectedTime).Take(Math.Max(top, 0))
                        .Select(i => new XElement(Arrays + "long", XmlConvert.ToString(Store.Get<long>(i, "Id")))).ToList();
                    return new object[] { new XAttribute(XNamespace.Xmlns + "a", Arrays), ids };
                }
            case "GetTotalCount":
                counted = s => true;
                break;
            case "GetAlarmedCount":
                counted = s => s != InspectionState.PassOK;
                break;
            case "GetDefectCount":
                counted = InspectionState.IsNG;
                break;
            case "GetPassOKCount":
                counted = s => s == InspectionState.PassOK;
                break;
            case "GetIncomingCount":
                counted = s => s == InspectionState.Alarmed;
                break;
            default:
                throw NotSupported(name);
            }
            var src = Arg(op, "src");
            string Field(string field) => src == null ? null : Arg(src, field)?.Value;
            DateTime? Time(string field) => string.IsNullOrWhiteSpace(Field(field)) ? null
                : XmlConvert.ToDateTime(Field(field), XmlDateTimeSerializationMode.RoundtripKind) is var t && t.Kind == DateTimeKind.Utc ? t.ToLocalTime() : t;
            var (board, station, begin, end) = (Field("BoardName"), Field("Station"), Time("BeginTime"), Time("EndTime"));
            lock (store)
            {
                return XmlConvert.ToString(store.Inspections.Count(i =>
                    (string.IsNullOrWhiteSpace(board) || string.Equals(Store.Get<string>(i, "BoardName"), board.Trim(), StringComparison.OrdinalIgnoreCase)) &&
                    (string.IsNullOrWhiteSpace(station) || string.Equals(Store.Get<string>(i, "Station"), station.Trim(), StringComparison.OrdinalIgnoreCase)) &&
                    (begin == null || Store.InspectedTime(i) >= begin) && (end == null || Store.InspectedTime(i) <= end) &&
                    counted(Store.Get<short>(i, "State"))));
            }
        }

        static SoapFault NotSupported(string name)
        {
            return new SoapFault($"The operation '{name}' is not supported by this server.");
        }

        // A child element by local name, null when it is missing or i:nil.
        static XElement Arg(XElement parent, string name)
        {
            var e = parent.Elements().FirstOrDefault(x => x.Name.LocalName == name);
            return e == null || (string)e.Attribute(Xsi + "nil") == "true" ? null : e;
        }

        static long Long(XElement op, string name)
        {
            return XmlConvert.ToInt64(Arg(op, name)?.Value ?? throw new SoapFault($"The argument '{name}' is missing."));
        }

        // A Dictionary<long, string> as DataContractSerializer writes it (ArrayOfKeyValueOflongstring).
        static IEnumerable<(long, string)> Dictionary(XElement op, string name)
        {
            return (Arg(op, name)?.Elements() ?? Enumerable.Empty<XElement>())
                .Where(e => e.Name.LocalName == "KeyValueOflongstring")
                .Select(e => (XmlConvert.ToInt64(Arg(e, "Key")?.Value ?? ""), Arg(e, "Value")?.Value))
                .ToList();
        }
    }
}
