// Stand-in for the OData v3 client's JSON light materializer (internal in the real library): entities, navigations, identity.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace System.Data.Services.Client
{
    sealed class Materializer
    {
        readonly DataServiceContext context;
        readonly Dictionary<(Type, object), object> identities;

        internal Materializer(DataServiceContext context, Dictionary<(Type, object), object> identities)
        {
            this.context = context;
            this.identities = identities;
        }

        internal static bool IsPrimitive(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t == typeof(string) || t == typeof(DateTime) || t == typeof(Guid) || t == typeof(byte[]);
        }

        internal object Value(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
            if (e.ValueKind == JsonValueKind.Object)
                return Entity(e, t);
            t = Nullable.GetUnderlyingType(t) ?? t;
            string s = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(string) || t == typeof(object)) return s;
            if (t == typeof(byte[])) return Convert.FromBase64String(s);
            if (t == typeof(Guid)) return Guid.Parse(s);
            if (t == typeof(DateTime)) return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        // One instance per entity type and Id: a back-reference (Blocks/Inspection) is the entity already being read.
        object Entity(JsonElement e, Type t)
        {
            JsonElement v;
            if (e.TryGetProperty("odata.type", out v) && context.ResolveType != null)
            {
                var resolved = context.ResolveType(v.GetString());
                if (resolved != null && t.IsAssignableFrom(resolved))
                    t = resolved;
            }
            object entity = null;
            var key = default((Type, object));
            var id = t.GetProperty("Id");
            if (id != null && e.TryGetProperty("Id", out v))
            {
                key = (t, Value(v, id.PropertyType));
                identities.TryGetValue(key, out entity);
            }
            if (entity == null)
            {
                entity = Activator.CreateInstance(t);
                if (key.Item1 != null)
                    identities[key] = entity;
            }
            foreach (var p in e.EnumerateObject())
            {
                if (p.Name.Contains('.') || p.Name.Contains('@'))
                    continue;
                var pi = t.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
                if (pi == null)
                {
                    if (!context.IgnoreMissingProperties)
                        throw new InvalidOperationException(string.Format("The property '{0}' does not exist on type '{1}'.", p.Name, t.FullName));
                    continue;
                }
                if (p.Value.ValueKind == JsonValueKind.Array)
                    Fill(entity, pi, p.Value);
                else if (pi.SetMethod != null && pi.SetMethod.IsPublic)
                    pi.SetValue(entity, Value(p.Value, pi.PropertyType));
            }
            return entity;
        }

        // An expanded collection: its items are added to the entity's collection (created when null), each once.
        void Fill(object entity, PropertyInfo pi, JsonElement array)
        {
            var enumerable = pi.PropertyType.GetInterfaces().Append(pi.PropertyType)
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            if (enumerable == null || pi.PropertyType == typeof(string))
                return;
            var element = enumerable.GetGenericArguments()[0];
            var target = pi.GetValue(entity);
            if (target == null)
            {
                if (pi.SetMethod == null || !pi.SetMethod.IsPublic)
                    return;
                var list = typeof(List<>).MakeGenericType(element);
                target = Activator.CreateInstance(pi.PropertyType.IsAssignableFrom(list) ? list : pi.PropertyType);
                pi.SetValue(entity, target);
            }
            var collection = typeof(ICollection<>).MakeGenericType(element);
            MethodInfo contains = collection.GetMethod("Contains"), add = collection.GetMethod("Add");
            foreach (var item in array.EnumerateArray())
            {
                var value = new[] { Value(item, element) };
                if (!(bool)contains.Invoke(target, value))
                    add.Invoke(target, value);
            }
        }
    }
}
