// Stand-in for the OData v3 client's results: QueryOperationResponse<T>, DataServiceQueryContinuation<T>, DataServiceCollection<T>.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace System.Data.Services.Client
{
    public class QueryOperationResponse<T> : IEnumerable<T>
    {
        readonly List<T> items;
        readonly DataServiceQueryContinuation<T> continuation;

        internal QueryOperationResponse(DataServiceContext context, List<T> items, long totalCount, DataServiceQueryContinuation<T> continuation)
        {
            Context = context;
            this.items = items;
            TotalCount = totalCount;
            this.continuation = continuation;
        }

        internal DataServiceContext Context { get; private set; }

        // odata.count of the response ($inlinecount=allpages), -1 when the server sent none
        public long TotalCount { get; private set; }

        public DataServiceQueryContinuation<T> GetContinuation() { return continuation; }

        /// <summary>
        /// This stub enumerates the stored list and can be enumerated again and again, unlike the
        /// WCF Data Services client, where a QueryOperationResponse can be enumerated only once.
        /// </summary>
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class DataServiceQueryContinuation<T>
    {
        internal DataServiceQueryContinuation(Uri nextLinkUri, Type sourceType, Func<object, object> projector)
        {
            NextLinkUri = nextLinkUri;
            SourceType = sourceType;
            Projector = projector;
        }

        internal Uri NextLinkUri { get; private set; }
        internal Type SourceType { get; private set; }
        internal Func<object, object> Projector { get; private set; }

    }

    public class DataServiceCollection<T> : ObservableCollection<T>
    {
        readonly DataServiceContext context;

        // items: a QueryOperationResponse<T> gives the collection its context and its continuation
        public DataServiceCollection(IEnumerable<T> items) : base(items)
        {
            var response = items as QueryOperationResponse<T>;
            if (response != null)
            {
                context = response.Context;
                Continuation = response.GetContinuation();
            }
        }

        public DataServiceQueryContinuation<T> Continuation { get; set; }
        public event EventHandler<LoadCompletedEventArgs> LoadCompleted;

        // Loads the next page on the same context; LoadCompleted is raised on the caller's synchronization context.
        public bool LoadNextPartialSetAsync()
        {
            var continuation = Continuation;
            if (continuation == null || context == null)
                return false;
            var sync = SynchronizationContext.Current;
            var result = context.BeginExecute(continuation, null, null);
            ((Task)result).ContinueWith(t =>
            {
                SendOrPostCallback done = _ =>
                {
                    Exception error = null;
                    try
                    {
                        var response = (QueryOperationResponse<T>)context.EndExecute<T>(result);
                        foreach (var item in response)
                            Add(item);
                        Continuation = response.GetContinuation();
                    }
                    catch (Exception ex) { error = ex; }
                    LoadCompleted?.Invoke(this, new LoadCompletedEventArgs(error));
                };
                if (sync != null) sync.Post(done, null); else done(null);
            }, TaskScheduler.Default);
            return true;
        }
    }

    public class LoadCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal LoadCompletedEventArgs(Exception error) : base(error, false, null) { }
    }
}
