// Stand-in for System.Data.Services.Client.DataServiceContext (WCF Data Services / OData v3 client): HTTP, JSON light, identity map.
using System.Collections.Generic;
using System.Data.Services.Common;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace System.Data.Services.Common
{
    /// <summary>
    /// Only V2 is defined here, unlike the library's enum, which also has V1 and V3.
    /// </summary>
    public enum DataServiceProtocolVersion { V2 }
}

namespace System.Data.Services.Client
{
    public class DataServiceContext
    {
        static readonly HttpClient Http = new HttpClient();
        readonly Dictionary<(Type, object), object> entities = new Dictionary<(Type, object), object>();
        readonly List<(string Set, object Entity)> added = new List<(string, object)>();

        /// <summary>
        /// maxProtocolVersion is ignored in this stub, whereas the real context keeps it in its
        /// MaxProtocolVersion property.
        /// </summary>
        public DataServiceContext(Uri serviceRoot, DataServiceProtocolVersion maxProtocolVersion)
        {
            BaseUri = serviceRoot;
            Format = new DataServiceClientFormat();
        }

        public Uri BaseUri { get; private set; }
        public DataServiceClientFormat Format { get; private set; }
        public bool IgnoreMissingProperties { get; set; }
        public Func<Type, string> ResolveName { get; set; }
        public Func<string, Type> ResolveType { get; set; }
        public event EventHandler<SendingRequest2EventArgs> SendingRequest2;

        public DataServiceQuery<T> CreateQuery<T>(string entitySetName)
        {
            return new DataServiceQuery<T>(this, entitySetName, null, false, null);
        }

        protected internal Type DefaultResolveType(string typeName, string fromNamespace, string toNamespace)
        {
            if (typeName == null || !typeName.StartsWith(fromNamespace + ".", StringComparison.Ordinal))
                return null;
            string name = toNamespace + typeName.Substring(fromNamespace.Length);
            return GetType().Assembly.GetType(name) ??
                AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }

        public IAsyncResult BeginExecute<T>(DataServiceQueryContinuation<T> continuation, AsyncCallback callback, object state)
        {
            return ToAsyncResult(Task.Run(() => ExecuteAsync<T>(continuation.NextLinkUri, continuation.SourceType, continuation.Projector)), callback, state);
        }

        public IEnumerable<TElement> EndExecute<TElement>(IAsyncResult asyncResult)
        {
            return End<QueryOperationResponse<TElement>>(asyncResult);
        }

        public void AddObject(string entitySetName, object entity)
        {
            lock (added) added.Add((entitySetName, entity));
        }

        public IAsyncResult BeginSaveChanges(AsyncCallback callback, object state)
        {
            return ToAsyncResult(Task.Run(() => SaveAsync()), callback, state);
        }

        public DataServiceResponse EndSaveChanges(IAsyncResult asyncResult)
        {
            return End<DataServiceResponse>(asyncResult);
        }

        // APM over a task: the returned IAsyncResult carries the state, End waits and rethrows the exception itself.
        internal static IAsyncResult ToAsyncResult<T>(Task<T> task, AsyncCallback callback, object state)
        {
            var tcs = new TaskCompletionSource<T>(state);
            task.ContinueWith(t =>
            {
                if (t.IsFaulted) tcs.TrySetException(t.Exception.InnerExceptions);
                else if (t.IsCanceled) tcs.TrySetCanceled();
                else tcs.TrySetResult(t.Result);
                callback?.Invoke(tcs.Task);
            }, TaskScheduler.Default);
            return tcs.Task;
        }

        internal static T End<T>(IAsyncResult asyncResult)
        {
            return ((Task<T>)asyncResult).GetAwaiter().GetResult();
        }

        internal async Task<QueryOperationResponse<T>> ExecuteAsync<T>(Uri uri, Type sourceType, Func<object, object> projector)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, uri);
            request.Headers.TryAddWithoutValidation("Accept", "application/json");
            string body = await SendAsync(request, false);

            using (var doc = JsonDocument.Parse(body))
            {
                var root = doc.RootElement;
                var items = new List<T>();
                long count = -1;
                Uri next = null;
                JsonElement e;
                // projected rows are built from untracked entities, like the real client's projections
                var materializer = new Materializer(this, projector == null ? entities : new Dictionary<(Type, object), object>());
                lock (entities)
                {
                    var rows = root.TryGetProperty("value", out e) ? e.EnumerateArray().ToList() : new List<JsonElement> { root };
                    foreach (var row in rows)
                    {
                        object v = materializer.Value(row, sourceType);
                        items.Add((T)(projector == null ? v : projector(v)));
                    }
                }
                if (root.TryGetProperty("odata.count", out e))
                    count = long.Parse(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText(), CultureInfo.InvariantCulture);
                if (root.TryGetProperty("odata.nextLink", out e) && e.ValueKind == JsonValueKind.String)
                    next = new Uri(BaseUri, e.GetString());
                var continuation = next == null ? null : new DataServiceQueryContinuation<T>(next, sourceType, projector);
                return new QueryOperationResponse<T>(this, items, count, continuation);
            }
        }

        async Task<DataServiceResponse> SaveAsync()
        {
            (string Set, object Entity)[] pending;
            lock (added) pending = added.ToArray();
            foreach (var item in pending)
            {
                var body = new Dictionary<string, object>();
                string typeName = ResolveName?.Invoke(item.Entity.GetType());
                if (typeName != null)
                    body["odata.type"] = typeName;
                foreach (var p in item.Entity.GetType().GetProperties())
                    if (p.GetIndexParameters().Length == 0 && Materializer.IsPrimitive(p.PropertyType))
                        body[p.Name] = p.GetValue(item.Entity);
                var request = new HttpRequestMessage(HttpMethod.Post, BaseUri.AbsoluteUri.TrimEnd('/') + "/" + item.Set);
                request.Headers.TryAddWithoutValidation("Accept", "application/json");
                request.Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
                await SendAsync(request, true);
                lock (added) added.Remove(item);
            }
            // Always an empty response here, unlike the real client, whose DataServiceResponse
            // enumerates one OperationResponse for each saved change.
            return new DataServiceResponse();
        }

        async Task<string> SendAsync(HttpRequestMessage request, bool save)
        {
            SendingRequest2?.Invoke(this, new SendingRequest2EventArgs(new DataServiceClientRequestMessage(request)));
            HttpResponseMessage response;
            try
            {
                response = await Http.SendAsync(request);
            }
            catch (HttpRequestException ex)
            {
                throw save ? new DataServiceRequestException(ex.Message, ex) : new DataServiceQueryException(ex.Message, ex);
            }
            using (response)
            {
                string body = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                    return body;
                string text = body.Trim();
                try
                {
                    using (var doc = JsonDocument.Parse(body))
                        text = doc.RootElement.GetProperty("odata.error").GetProperty("message").GetProperty("value").GetString();
                }
                catch (Exception) { }
                string message = string.Format("Request failed: {0} {1}: {2}", (int)response.StatusCode, response.StatusCode, text);
                // A failed status gives these exceptions no inner exception and no Response
                // property, whereas the real client wraps a DataServiceClientException that
                // carries the status code.
                throw save ? new DataServiceRequestException(message, null) : new DataServiceQueryException(message, null);
            }
        }
    }

    public class DataServiceClientFormat
    {
        public Func<Microsoft.Data.Edm.IEdmModel> LoadServiceModel { get; set; }
    }

    public class SendingRequest2EventArgs : EventArgs
    {
        internal SendingRequest2EventArgs(DataServiceClientRequestMessage requestMessage) { RequestMessage = requestMessage; }
        public DataServiceClientRequestMessage RequestMessage { get; private set; }
    }

    public class DataServiceClientRequestMessage
    {
        readonly HttpRequestMessage request;
        internal DataServiceClientRequestMessage(HttpRequestMessage request) { this.request = request; }

        public void SetHeader(string headerName, string headerValue)
        {
            request.Headers.Remove(headerName);
            request.Headers.TryAddWithoutValidation(headerName, headerValue);
        }
    }

    public class DataServiceResponse
    {
        internal DataServiceResponse() { }
    }

    public class DataServiceQueryException : InvalidOperationException
    {
        public DataServiceQueryException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class DataServiceRequestException : InvalidOperationException
    {
        public DataServiceRequestException(string message, Exception innerException) : base(message, innerException) { }
    }
}
