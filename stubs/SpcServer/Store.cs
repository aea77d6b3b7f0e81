// Stand-in for the SPC server's database: the entity model and the inspections, kept in memory as JSON trees.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using InspectionState = Peldevio.AOI.SPC.InspectionState;

namespace SpcServer
{
    public sealed class Store
    {
        // The collection navigations: parent type, navigation, child type. A child's back-reference is named after
        // its parent type, and its foreign key is that name + "Id".
        internal static readonly (string Parent, string Nav, string Type)[] Navs =
        {
            ("Inspection", "Blocks", "Block"), ("Inspection", "Images", "BoardImage"),
            ("Block", "AlarmedComponents", "AlarmedComponent"), ("Block", "BadMarks", "BadMark"),
            ("Block", "Barcodes", "Barcode"), ("Block", "ComponentOffsets", "ComponentOffset"),
            ("Block", "GlobalAlarms", "GlobalAlarm"),
            ("AlarmedComponent", "Alarms", "Alarm"), ("AlarmedComponent", "Images", "AlarmedComponentImage"),
            ("AlarmedComponent", "ReferenceImages", "ComponentReferenceImage"),
            ("Alarm", "Images", "AlarmImage"), ("Barcode", "Images", "BarcodeImage"),
            ("GlobalAlarm", "Images", "GlobalAlarmImage"),
        };

        // The structural properties of each entity type with their defaults (the EDM of SPCContext).
        internal static readonly Dictionary<string, JsonObject> Types = CreateTypes();

        static Dictionary<string, JsonObject> CreateTypes()
        {
            var types = JsonNode.Parse("""
                {"Inspection":{"Id":0,"BoardName":null,"Station":null,"MMPerPixel":0,"BoardWidth":0,"BoardHeight":0,
                  "InspectedTime":"0001-01-01T00:00:00","Operator":null,"State":0,"ShopFlowUsed":false,"Line":null,
                  "Flags":0,"MarkErrors":0,"GDEnabled":false,"LinkId":null},
                 "Block":{"Id":0,"Index":0,"Side":0,"IsBad":false,"State":0,"TotalComponents":0,"InspectionId":0},
                 "AlarmedComponent":{"Id":0,"Name":null,"Defects":"","X":0,"Y":0,"Angle":0,"Width":0,"Height":0,
                  "AlarmedGeometry":null,"State":0,"Group":null,"BlockId":0},
                 "Alarm":{"Id":0,"AlarmType":null,"X":0,"Y":0,"Angle":0,"Width":0,"Height":0,
                  "WindowId":"00000000-0000-0000-0000-000000000000","AlarmedComponentId":0},
                 "BadMark":{"Id":0,"Name":null,"X":0,"Y":0,"Angle":0,"Width":0,"Height":0,"BlockId":0},
                 "Barcode":{"Id":0,"Name":null,"Value":"","Pattern":null,"X":0,"Y":0,"Angle":0,"Width":0,"Height":0,
                  "IsRecognized":false,"BlockId":0},
                 "ComponentOffset":{"Id":0,"OffsetX":0,"OffsetY":0,"OffsetAngle":0,"ComponentName":null,"BlockId":0},
                 "GlobalAlarm":{"Id":0,"Defects":"","X":0,"Y":0,"Width":0,"Height":0,"AlarmedGeometry":null,"State":0,
                  "BlockId":0}}
                """).AsObject();
            var result = types.ToDictionary(kv => kv.Key, kv => kv.Value.AsObject());
            foreach (var nav in Navs.Where(n => n.Type.EndsWith("Image")))
                result[nav.Type] = new JsonObject
                {
                    ["Id"] = Guid.Empty.ToString(), [nav.Parent + "Id"] = 0, ["IPE"] = null,
                    ["Width"] = 0, ["Height"] = 0, ["Content"] = null,
                };
            return result;
        }

        public List<JsonObject> Inspections { get; }

        public Store(string dataFile)
        {
            var array = JsonNode.Parse(File.ReadAllText(dataFile), null,
                new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsArray();
            Inspections = array.Select(n => n.AsObject()).ToList();
            array.Clear();
            foreach (var inspection in Inspections)
                Normalize(inspection, "Inspection", null);
        }

        static void Normalize(JsonObject e, string type, JsonObject parent)
        {
            foreach (var kv in Types[type])
                if (!e.ContainsKey(kv.Key))
                    e[kv.Key] = kv.Value?.DeepClone();
            if (parent != null)
                e[BackReference(type) + "Id"] = parent["Id"].DeepClone();
            foreach (var nav in Navs.Where(n => n.Parent == type))
            {
                if (e[nav.Nav] is not JsonArray)
                    e[nav.Nav] = new JsonArray();
                foreach (var child in e[nav.Nav].AsArray())
                    Normalize(child.AsObject(), nav.Type, e);
            }
        }

        internal static string BackReference(string type)
        {
            return Navs.FirstOrDefault(n => n.Type == type).Parent;
        }

        internal static IEnumerable<(JsonObject E, string Type)> Descendants(JsonObject e, string type)
        {
            yield return (e, type);
            foreach (var nav in Navs.Where(n => n.Parent == type))
                foreach (var child in e[nav.Nav].AsArray())
                    foreach (var d in Descendants(child.AsObject(), nav.Type))
                        yield return d;
        }

        internal static T Get<T>(JsonObject e, string property)
        {
            return e[property] is JsonNode n ? n.Deserialize<T>() : default;
        }

        internal static IEnumerable<JsonObject> Items(JsonObject e, string nav)
        {
            return e[nav].AsArray().Select(n => n.AsObject());
        }

        public JsonObject Find(long id)
        {
            return Inspections.FirstOrDefault(i => Get<long>(i, "Id") == id);
        }

        public static DateTime InspectedTime(JsonObject inspection)
        {
            return DateTime.Parse(Get<string>(inspection, "InspectedTime"), System.Globalization.CultureInfo.InvariantCulture);
        }

        static short BarcodeState(JsonObject barcode)
        {
            if (Get<bool>(barcode, "IsRecognized"))
                return InspectionState.PassOK;
            var value = Get<string>(barcode, "Value");
            var pattern = Get<string>(barcode, "Pattern");
            return !string.IsNullOrEmpty(value) && (string.IsNullOrEmpty(pattern) || Regex.IsMatch(value, pattern))
                ? InspectionState.OK : InspectionState.Alarmed;
        }

        // Each good block's state from its items, the inspection's from its good blocks, by the project's own rule.
        public static short UpdateState(JsonObject inspection)
        {
            var blocks = Items(inspection, "Blocks").Where(b => !Get<bool>(b, "IsBad")).ToList();
            foreach (var block in blocks)
            {
                var states = Items(block, "AlarmedComponents").Concat(Items(block, "GlobalAlarms"))
                    .Select(c => Get<short>(c, "State"))
                    .Concat(Items(block, "Barcodes").Select(BarcodeState)).ToList();
                block["State"] = InspectionState.Check(states);
            }
            var state = InspectionState.Check(blocks.Select(b => Get<short>(b, "State")).ToList());
            inspection["State"] = state;
            return state;
        }
    }
}
