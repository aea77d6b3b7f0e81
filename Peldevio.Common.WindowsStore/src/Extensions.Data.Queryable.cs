/*
 * Filters a query to items whose selected member equals any listed value, building one OR-chained
 * expression over the selector's own parameter.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio
{
    public static partial class Extensions
    {
        public static IQueryable<T> WhereIn<T, TProp>(this IQueryable<T> source, Expression<Func<T, TProp>> memberExpr, IEnumerable<TProp> values) where T : class
        {
            ParameterExpression param = memberExpr.Parameters[0];

            var exp = values.Select(x => Expression.Equal(memberExpr.Body, Expression.Constant(x)))
                            .DefaultIfEmpty()
                            .Aggregate((accumulate, equal) => Expression.OrElse(accumulate, equal));

            // Empty values give null through DefaultIfEmpty, so the source comes back unfiltered;
            // for example, values 1 and 2 give m == 1 || m == 2.
            return exp == null ? source : source.Where(Expression.Lambda<Func<T, bool>>(exp, param)).AsQueryable();
        }
    }
}
