// Stand-in for the SPC server's OData v3 feed spcservice.svc/Inspections (JSON light): $filter, $orderby, $top,
// $skip, $inlinecount, $expand, $select and server paging with odata.nextLink.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace SpcServer
{
    sealed class ODataException : Exception
    {
        public int Status { get; }

        public ODataException(int status, string message) : base(message)
        {
            Status = status;
        }
    }

    static class ODataFeed
    {
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static async Task HandleAsync(HttpContext ctx, Store store, int pageSize)
        {
            JsonObject result;
            int status = 200;
            try
            {
                result = Query(ctx, store, pageSize);
            }
            catch (ODataException e)
            {
                status = e.Status;
                result = new JsonObject
                {
                    ["odata.error"] = new JsonObject
                    {
                        ["code"] = "",
                        ["message"] = new JsonObject { ["lang"] = "en-US", ["value"] = e.Message },
                    },
                };
            }
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; odata=minimalmetadata; charset=utf-8";
            ctx.Response.Headers["DataServiceVersion"] = "3.0;";
            await ctx.Response.WriteAsync(result.ToJsonString(JsonOptions));
        }

        static JsonObject Query(HttpContext ctx, Store store, int pageSize)
        {
            var set = ((string)ctx.Request.RouteValues["set"]).Replace("()", "");
            if (set != "Inspections")
                throw new ODataException(404, $"Resource not found for the segment '{set}'.");
            var q = ctx.Request.Query;
            var filter = q.ContainsKey("$filter") ? new FilterParser(q["$filter"]).Parse() : null;
            var orderBy = ParseOrderBy(q["$orderby"]);
            var top = ParseCount(q, "$top");
            var skip = ParseCount(q, "$skip") ?? 0;
            var inlineCount = (string)q["$inlinecount"];
            if (inlineCount != null && inlineCount != "allpages" && inlineCount != "none")
                throw new ODataException(400, $"Unknown $inlinecount option '{inlineCount}'.");
            var expand = new HashSet<string>();
            foreach (var path in Split(q["$expand"]))
            {
                Resolve(path);
                for (int i = path.IndexOf('/'); i >= 0; i = path.IndexOf('/', i + 1))
                    expand.Add(path.Substring(0, i));
                expand.Add(path);
            }
            List<string> select = q.ContainsKey("$select") ? Split(q["$select"]).ToList() : null;
            foreach (var item in select ?? new List<string>())
            {
                var slash = item.LastIndexOf('/');
                var type = slash < 0 ? "Inspection" : Resolve(item.Substring(0, slash));
                var name = item.Substring(slash + 1);
                if (name != "*" && !Store.Types[type].ContainsKey(name))
                    Resolve(item);
            }

            lock (store)
            {
                IEnumerable<JsonObject> items = store.Inspections;
                if (filter != null)
                    items = items.Where(i => filter(i) is bool b ? b : throw new ODataException(400, "The $filter expression must be a Boolean."));
                IOrderedEnumerable<JsonObject> ordered = items.OrderBy(i => 0);
                foreach (var (property, descending) in orderBy)
                    ordered = descending ? ordered.ThenByDescending(i => Value(i[property]), Comparer)
                        : ordered.ThenBy(i => Value(i[property]), Comparer);
                var all = ordered.ThenBy(i => Store.Get<long>(i, "Id")).ToList();
                var page = all.Skip(skip).Take(top ?? int.MaxValue).ToList();
                var result = new JsonObject
                {
                    ["odata.metadata"] = $"{ctx.Request.Scheme}://{ctx.Request.Host}{ctx.Request.PathBase}/spcservice.svc/$metadata#Inspections",
                };
                if (inlineCount == "allpages")
                    result["odata.count"] = all.Count.ToString(CultureInfo.InvariantCulture);
                result["value"] = new JsonArray(page.Take(pageSize)
                    .Select(i => (JsonNode)Write(i, "Inspection", "", null, expand, select)).ToArray());
                if (page.Count > pageSize)
                    result["odata.nextLink"] = NextLink(ctx, skip + pageSize, top - pageSize);
                return result;
            }
        }

        static IEnumerable<string> Split(string list)
        {
            return (list ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0);
        }

        static int? ParseCount(IQueryCollection q, string option)
        {
            if (!q.ContainsKey(option))
                return null;
            if (!int.TryParse(q[option], NumberStyles.None, CultureInfo.InvariantCulture, out var n))
                throw new ODataException(400, $"Invalid value '{q[option]}' for {option}.");
            return n;
        }

        static List<(string, bool)> ParseOrderBy(string orderBy)
        {
            var result = new List<(string, bool)>();
            foreach (var item in Split(orderBy))
            {
                var parts = item.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 2 || (parts.Length == 2 && parts[1] != "asc" && parts[1] != "desc"))
                    throw new ODataException(400, $"Invalid $orderby item '{item}'.");
                CheckProperty("Inspection", parts[0]);
                result.Add((parts[0], parts.Length == 2 && parts[1] == "desc"));
            }
            return result;
        }

        internal static void CheckProperty(string type, string name)
        {
            if (!Store.Types[type].ContainsKey(name))
                throw new ODataException(400, $"Could not find a property named '{name}' on type 'Peldevio.AOI.SPC.{type}'.");
        }

        // The entity type that a navigation path leads to (from Inspection).
        static string Resolve(string path)
        {
            var type = "Inspection";
            foreach (var name in path.Split('/'))
            {
                var nav = Store.Navs.FirstOrDefault(n => n.Parent == type && n.Nav == name);
                if (nav.Type != null)
                    type = nav.Type;
                else if (Store.BackReference(type) == name)
                    type = name;
                else
                    throw new ODataException(400, $"Could not find a property named '{name}' on type 'Peldevio.AOI.SPC.{type}'.");
            }
            return type;
        }

        static bool Selected(List<string> select, string path, string property)
        {
            if (select == null)
                return true;
            var names = select.Where(s => (s.LastIndexOf('/') is var i && i < 0 ? "" : s.Substring(0, i)) == path)
                .Select(s => s.Substring(s.LastIndexOf('/') + 1)).ToList();
            return names.Count == 0 || names.Contains("*") || names.Contains(property);
        }

        static string Join(string path, string name)
        {
            return path.Length == 0 ? name : path + "/" + name;
        }

        static JsonObject Write(JsonObject e, string type, string path, JsonObject parent, HashSet<string> expand, List<string> select)
        {
            var o = new JsonObject();
            foreach (var property in Store.Types[type].Select(kv => kv.Key))
                if (Selected(select, path, property))
                    o[property] = e[property]?.DeepClone();
            foreach (var nav in Store.Navs.Where(n => n.Parent == type && expand.Contains(Join(path, n.Nav))))
                o[nav.Nav] = new JsonArray(Store.Items(e, nav.Nav)
                    .Select(c => (JsonNode)Write(c, nav.Type, Join(path, nav.Nav), e, expand, select)).ToArray());
            var back = Store.BackReference(type);
            if (back != null && parent != null && expand.Contains(Join(path, back)))
                o[back] = Write(parent, back, "", null, new HashSet<string>(), null);
            return o;
        }

        static string NextLink(HttpContext ctx, int skip, int? top)
        {
            var parts = (ctx.Request.QueryString.Value ?? "").TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Where(p => Uri.UnescapeDataString(p.Split('=')[0]) is var k && k != "$skip" && k != "$top").ToList();
            if (top != null)
                parts.Add("$top=" + top);
            parts.Add("$skip=" + skip);
            return $"{ctx.Request.Scheme}://{ctx.Request.Host}{ctx.Request.PathBase}{ctx.Request.Path}?{string.Join("&", parts)}";
        }

        internal static object Value(JsonNode node)
        {
            switch (node?.GetValueKind())
            {
            case null:
            case JsonValueKind.Null:
                return null;
            case JsonValueKind.Number:
                return node.Deserialize<double>();
            case JsonValueKind.String:
                return node.GetValue<string>();
            case JsonValueKind.True:
            case JsonValueKind.False:
                return node.Deserialize<bool>();
            default:
                throw new ODataException(400, "Only primitive properties can be compared.");
            }
        }

        internal static readonly Comparer<object> Comparer = Comparer<object>.Create(Compare);

        internal static int Compare(object a, object b)
        {
            if (a == null || b == null)
                return a == null ? (b == null ? 0 : -1) : 1;
            if (a is double x && b is double y)
                return x.CompareTo(y);
            if (a is string s && b is string t)
                return string.CompareOrdinal(s, t);
            if (a is bool p && b is bool r)
                return p.CompareTo(r);
            throw new ODataException(400, $"Cannot compare '{a}' with '{b}'.");
        }
    }

    // $filter: or, and, not, eq ne gt ge lt le, parentheses, Inspection properties, and the literals null, true,
    // false, numbers (5, 5L, 1.5, 1.5M), 'strings' ('' escapes ') and typed strings (datetime'...', guid'...').
    sealed class FilterParser
    {
        /// <summary>
        /// Number suffixes L, M, D and F are matched and dropped, and so is the prefix of a typed
        /// string such as datetime or guid. The parser therefore sees only numbers and plain
        /// strings, unlike OData v3, where 5L is an Edm.Int64 and datetime'...' is an Edm.DateTime
        /// value.
        /// </summary>
        static readonly Regex Token = new Regex(
            @"\G\s*(?:(?<p>[()])|(?<s>'(?:[^']|'')*')|[A-Za-z]+(?<s>'(?:[^']|'')*')|(?<n>-?\d+(?:\.\d+)?(?:[eE][+-]?\d+)?)[LlMmDdFf]?|(?<w>[A-Za-z_]\w*))\s*");

        readonly List<(char Kind, string Text)> tokens = new List<(char, string)>();
        int pos;

        public FilterParser(string text)
        {
            int at = 0;
            while (at < text.Length)
            {
                var m = Token.Match(text, at);
                if (!m.Success || m.Length == 0)
                    throw new ODataException(400, $"Syntax error at position {at} in '{text}'.");
                var g = new[] { "p", "s", "n", "w" }.First(n => m.Groups[n].Success);
                var value = m.Groups[g].Value;
                tokens.Add((g[0], g == "s" ? value.Substring(1, value.Length - 2).Replace("''", "'") : value));
                at += m.Length;
            }
        }

        public Func<JsonObject, object> Parse()
        {
            var e = Or();
            if (pos < tokens.Count)
                throw new ODataException(400, $"Syntax error in $filter at '{tokens[pos].Text}'.");
            return e;
        }

        bool Accept(char kind, string text)
        {
            if (pos < tokens.Count && tokens[pos].Kind == kind && tokens[pos].Text == text)
            {
                pos++;
                return true;
            }
            return false;
        }

        Func<JsonObject, object> Or()
        {
            var left = And();
            while (Accept('w', "or"))
            {
                var (a, b) = (left, And());
                left = i => Bool(a(i)) || Bool(b(i));
            }
            return left;
        }

        Func<JsonObject, object> And()
        {
            var left = Comparison();
            while (Accept('w', "and"))
            {
                var (a, b) = (left, Comparison());
                left = i => Bool(a(i)) && Bool(b(i));
            }
            return left;
        }

        static bool Bool(object value)
        {
            return value is bool b ? b : throw new ODataException(400, "'and', 'or' and 'not' need Boolean operands.");
        }

        Func<JsonObject, object> Comparison()
        {
            if (Accept('w', "not"))
            {
                var operand = Comparison();
                return i => !Bool(operand(i));
            }
            var left = Primary();
            foreach (var op in new[] { "eq", "ne", "gt", "ge", "lt", "le" })
                if (Accept('w', op))
                {
                    var right = Primary();
                    Func<int, bool> test = op switch
                    {
                        "eq" => c => c == 0, "ne" => c => c != 0, "gt" => c => c > 0,
                        "ge" => c => c >= 0, "lt" => c => c < 0, _ => c => c <= 0,
                    };
                    return i =>
                    {
                        var (a, b) = (left(i), right(i));
                        if ((a == null || b == null) && op != "eq" && op != "ne")
                            return false;
                        return test(ODataFeed.Compare(a, b));
                    };
                }
            return left;
        }

        /// <summary>
        /// Only parentheses, literals and bare property names are understood. The OData v3 built-in
        /// functions such as startswith or substringof, and the arithmetic operators add, sub, mul,
        /// div and mod, all end in a 400 error in this stub.
        /// </summary>
        Func<JsonObject, object> Primary()
        {
            if (pos >= tokens.Count)
                throw new ODataException(400, "Unexpected end of the $filter expression.");
            var (kind, text) = tokens[pos++];
            switch (kind)
            {
            case 'p' when text == "(":
                var inner = Or();
                if (!Accept('p', ")"))
                    throw new ODataException(400, "')' expected in $filter.");
                return inner;
            case 's':
                return i => text;
            case 'n':
                // Every numeric literal becomes a double here, so an Int64 literal above 2^53
                // loses precision, which a typed OData v3 literal would not.
                var number = double.Parse(text, CultureInfo.InvariantCulture);
                return i => number;
            case 'w' when text == "null":
                return i => null;
            case 'w' when text == "true" || text == "false":
                var flag = text == "true";
                return i => flag;
            case 'w':
                ODataFeed.CheckProperty("Inspection", text);
                return i => ODataFeed.Value(i[text]);
            default:
                throw new ODataException(400, $"Syntax error in $filter at '{text}'.");
            }
        }
    }
}
