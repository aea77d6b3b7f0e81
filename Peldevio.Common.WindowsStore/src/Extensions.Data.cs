/*
 * Loads OData results from a data service across server paging. LoadAllAsync keeps requesting
 * partial sets on a bound collection until no continuation remains. ExecuteAsync runs a query and
 * follows each continuation link, wrapping the Begin/End async pattern in tasks, and gathers every
 * page into one list.
 */
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using System.Threading.Tasks;

namespace Peldevio
{
    public static partial class Extensions
    {
        public static async Task<bool> LoadAllAsync<T>(this DataServiceCollection<T> collection)
        {
            if (collection.Continuation == null)
                return true;

            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // Each completed page either finishes the task or requests the next page, so the
            // handler chains loads until the continuation is null; an error completes with false
            // rather than throwing.
            EventHandler<LoadCompletedEventArgs> handler = (s, e) =>
            {
                if (e.Error != null)
                {
                    tcs.SetResult(false);
                    return;
                }

                if (collection.Continuation == null)
                    tcs.SetResult(true);
                else
                    collection.LoadNextPartialSetAsync();
            };

            try
            {
                collection.LoadCompleted += handler;
                collection.LoadNextPartialSetAsync();

                return await tcs.Task;
            }
            finally
            {
                // Detaching here keeps the handler from staying on the collection after this call
                // returns.
                collection.LoadCompleted -= handler;
            }
        }

        static async Task<QueryOperationResponse<T>> ExecuteContinuationAsync<T>(DataServiceContext ctx, DataServiceQueryContinuation<T> cont)
        {
            var iar = ctx.BeginExecute(cont, null, null);

            var result = await Task<IEnumerable<T>>.Factory.FromAsync(iar, ctx.EndExecute<T>);
            return result as QueryOperationResponse<T>;
        }

        static async Task<QueryOperationResponse<T>> ExecuteQueryAsync<T>(DataServiceContext ctx, DataServiceQuery<T> query)
        {
            var iar = query.BeginExecute(null, null);

            var result = await Task<IEnumerable<T>>.Factory.FromAsync(iar, query.EndExecute);
            return result as QueryOperationResponse<T>;
        }

        public static async Task<IEnumerable<T>> ExecuteAsync<T>(this DataServiceContext ctx, IQueryable<T> queryable)
        {
            var dataServiceQuery = queryable as DataServiceQuery<T>;
            // Queries that are not data service queries, such as in-memory ones, are returned
            // unchanged and are not enumerated.
            if (dataServiceQuery == null)
                return queryable;

            var result = new List<T>();

            var totalResult = await ExecuteQueryAsync(ctx, dataServiceQuery);

            while (true)
            {
                result.AddRange(totalResult);
                // A null continuation means the last page has been read.
                var nextLink = totalResult.GetContinuation();
                if (nextLink == null)
                    break;

                totalResult = await ExecuteContinuationAsync(ctx, nextLink);
            }

            return result;
        }
    }
}
