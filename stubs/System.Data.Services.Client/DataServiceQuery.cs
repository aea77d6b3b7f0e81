// Stand-in for System.Data.Services.Client.DataServiceQuery<TElement> (OData v3 client): LINQ turned into the request URL.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace System.Data.Services.Client
{
    /// <summary>
    /// IQueryProvider.Execute is used by LINQ for single-result operators such as First, Single or
    /// Count. Here it always throws NotSupportedException. The real client's provider translates
    /// those operators and runs the request.
    /// </summary>
    public class DataServiceQuery<TElement> : IOrderedQueryable<TElement>, IQueryProvider
    {
        readonly DataServiceContext context;
        readonly string entitySet, expand;
        readonly bool includeCount;

        internal DataServiceQuery(DataServiceContext context, string entitySet, string expand, bool includeCount, Expression expression)
        {
            this.context = context;
            this.entitySet = entitySet;
            this.expand = expand;
            this.includeCount = includeCount;
            Expression = expression ?? Expression.Constant(this);
        }

        public Expression Expression { get; private set; }
        public Type ElementType { get { return typeof(TElement); } }
        public IQueryProvider Provider { get { return this; } }

        string RootUrl { get { return context.BaseUri.AbsoluteUri.TrimEnd('/') + "/" + entitySet; } }

        public DataServiceQuery<TElement> Expand(string path)
        {
            return new DataServiceQuery<TElement>(context, entitySet, expand == null ? path : expand + "," + path, includeCount, Expression);
        }

        public DataServiceQuery<TElement> IncludeTotalCount()
        {
            return new DataServiceQuery<TElement>(context, entitySet, expand, true, Expression);
        }

        public IAsyncResult BeginExecute(AsyncCallback callback, object state)
        {
            var plan = QueryTranslator.Translate(Expression, RootUrl, expand, includeCount);
            return DataServiceContext.ToAsyncResult(
                Threading.Tasks.Task.Run(() => context.ExecuteAsync<TElement>(new Uri(plan.Url), plan.SourceType, plan.Projector)), callback, state);
        }

        public IEnumerable<TElement> EndExecute(IAsyncResult asyncResult)
        {
            return context.EndExecute<TElement>(asyncResult);
        }

        public IEnumerator<TElement> GetEnumerator() { return EndExecute(BeginExecute(null, null)).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        IQueryable<T> IQueryProvider.CreateQuery<T>(Expression expression)
        {
            return new DataServiceQuery<T>(context, entitySet, expand, includeCount, expression);
        }

        IQueryable IQueryProvider.CreateQuery(Expression expression)
        {
            var element = expression.Type.GetInterfaces().Append(expression.Type)
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IQueryable<>)).GetGenericArguments()[0];
            return (IQueryable)Activator.CreateInstance(typeof(DataServiceQuery<>).MakeGenericType(element),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { context, entitySet, expand, includeCount, expression }, null);
        }

        object IQueryProvider.Execute(Expression expression) { throw new NotSupportedException("Use BeginExecute/EndExecute."); }
        T IQueryProvider.Execute<T>(Expression expression) { throw new NotSupportedException("Use BeginExecute/EndExecute."); }
    }

    // The URL a query's expression tree asks for: $filter, $orderby, $top, $skip, $select, $inlinecount, $expand.
    static class QueryTranslator
    {
        internal sealed class Plan { public string Url; public Type SourceType; public Func<object, object> Projector; }

        internal static Plan Translate(Expression expression, string rootUrl, string expand, bool includeCount)
        {
            var calls = new List<MethodCallExpression>();
            while (expression is MethodCallExpression call)
            {
                calls.Insert(0, call);
                expression = call.Arguments[0];
            }
            var plan = new Plan { SourceType = expression.Type.GetGenericArguments()[0] };
            var filters = new List<(string Text, string Op)>();
            var orders = new List<string>();
            string top = null, skip = null, select = null;
            foreach (var call in calls)
            {
                var arg = call.Arguments.Count > 1 ? call.Arguments[1] : null;
                var lambda = (arg is UnaryExpression u && u.NodeType == ExpressionType.Quote ? u.Operand : arg) as LambdaExpression;
                switch (call.Method.Name)
                {
                    case "Where":
                        string op;
                        filters.Add((Filter(lambda.Body, out op), op));
                        break;
                    case "OrderBy":
                    case "OrderByDescending":
                        orders.Clear();
                        goto case "ThenBy";
                    case "ThenBy":
                    case "ThenByDescending":
                        orders.Add(Path(lambda.Body) + (call.Method.Name.EndsWith("Descending") ? " desc" : ""));
                        break;
                    case "Take": top = Convert.ToString(Eval(arg), CultureInfo.InvariantCulture); break;
                    case "Skip": skip = Convert.ToString(Eval(arg), CultureInfo.InvariantCulture); break;
                    case "Select":
                        if (Strip(lambda.Body) is ParameterExpression)
                            break;
                        var scan = new Scan();
                        scan.Visit(lambda.Body);
                        select = string.Join(",", scan.Paths.Distinct());
                        Delegate selector = null;
                        plan.Projector = o => (selector ??= lambda.Compile()).DynamicInvoke(o);
                        break;
                    default:
                        throw new NotSupportedException("The method '" + call.Method.Name + "' is not supported by the data service query.");
                }
            }
            var options = new List<string>();
            if (filters.Count > 0)
                options.Add("$filter=" + Escape(string.Join(" and ",
                    filters.Select(f => filters.Count > 1 && f.Op == "or" ? "(" + f.Text + ")" : f.Text))));
            if (orders.Count > 0) options.Add("$orderby=" + Escape(string.Join(",", orders)));
            if (top != null) options.Add("$top=" + top);
            if (skip != null) options.Add("$skip=" + skip);
            if (!string.IsNullOrEmpty(select)) options.Add("$select=" + Escape(select));
            if (includeCount) options.Add("$inlinecount=allpages");
            if (expand != null) options.Add("$expand=" + expand.Replace(" ", "%20"));
            plan.Url = options.Count == 0 ? rootUrl : rootUrl + "?" + string.Join("&", options);
            return plan;
        }

        // op: "and"/"or" when the text is such a compound, so a parent with another operator parenthesizes it
        static string Filter(Expression e, out string op)
        {
            op = null;
            if (!new Scan().Uses(e))
                return Literal(Eval(e));
            e = Strip(e);
            // Any expression that is not a binary operator is read as a member path, so a Not or a
            // method call such as StartsWith throws NotSupportedException here. The real client
            // writes these as not and startswith.
            if (!(e is BinaryExpression b))
                return Path(e);
            string name;
            switch (b.NodeType)
            {
                case ExpressionType.AndAlso: name = "and"; break;
                case ExpressionType.OrElse: name = "or"; break;
                case ExpressionType.Equal: name = "eq"; break;
                case ExpressionType.NotEqual: name = "ne"; break;
                // Comparisons such as GreaterThan or LessThan, and arithmetic, throw here. The
                // real client translates them to gt, lt, ge, le, add and the like in $filter.
                default: throw new NotSupportedException("The operator '" + b.NodeType + "' is not supported by the data service query.");
            }
            string lop, rop;
            string left = Filter(b.Left, out lop), right = Filter(b.Right, out rop);
            if (lop != null && lop != name) left = "(" + left + ")";
            if (rop != null && rop != name) right = "(" + right + ")";
            if (name == "and" || name == "or") op = name;
            return left + " " + name + " " + right;
        }

        static Expression Strip(Expression e)
        {
            while (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked || e.NodeType == ExpressionType.Quote)
                e = ((UnaryExpression)e).Operand;
            return e;
        }

        static string TryPath(Expression e)
        {
            e = Strip(e);
            if (e is ParameterExpression) return "";
            if (!(e is MemberExpression m) || m.Expression == null) return null;
            string parent = TryPath(m.Expression);
            return parent == null ? null : parent.Length == 0 ? m.Member.Name : parent + "/" + m.Member.Name;
        }

        static string Path(Expression e)
        {
            string path = TryPath(e);
            if (string.IsNullOrEmpty(path))
                throw new NotSupportedException("The expression '" + e + "' is not supported by the data service query.");
            return path;
        }

        static object Eval(Expression e)
        {
            if (e is ConstantExpression c)
                return c.Value;
            if (e is MemberExpression m && (m.Expression == null || m.Expression is ConstantExpression))
            {
                object target = m.Expression == null ? null : ((ConstantExpression)m.Expression).Value;
                return m.Member is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m.Member).GetValue(target);
            }
            return Expression.Lambda<Func<object>>(Expression.Convert(e, typeof(object))).Compile(true)();
        }

        static string Literal(object v)
        {
            switch (v)
            {
                case string s: return "'" + s.Replace("'", "''") + "'";
                case long l: return l.ToString(CultureInfo.InvariantCulture) + "L";
                // Bools, Guids and DateTimes fall through to Convert.ToString, which gives True, a
                // bare Guid or a bare date. OData v3 and the real client write true, guid'...' and
                // datetime'...'.
                default: return Convert.ToString(v, CultureInfo.InvariantCulture);
            }
        }

        // percent-encodes all but the characters OData URLs keep readable (quotes, parentheses, commas, slashes)
        static string Escape(string s)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b < 128 && (char.IsLetterOrDigit((char)b) || "-._~'()*,/:@!$".IndexOf((char)b) >= 0))
                    sb.Append((char)b);
                else
                    sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        // finds whether an expression reads the lambda parameter, and the member paths it reads from it
        sealed class Scan : ExpressionVisitor
        {
            public readonly List<string> Paths = new List<string>();
            bool found;

            public bool Uses(Expression e) { Visit(e); return found; }

            protected override Expression VisitParameter(ParameterExpression node) { found = true; return node; }

            protected override Expression VisitMember(MemberExpression node)
            {
                string path = TryPath(node);
                if (string.IsNullOrEmpty(path))
                    return base.VisitMember(node);
                found = true;
                Paths.Add(path);
                return node;
            }
        }
    }
}
