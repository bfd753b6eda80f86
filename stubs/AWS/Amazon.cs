// Stand-in for the AWS Mobile SDK for Unity (Amazon, Amazon.Runtime, Amazon.CognitoIdentity,
// Amazon.Lambda, Amazon.Lambda.Model) as src/fenlevel/aws/registro/AuthManager.cs calls it.
// Written from the callers for Fenlevel, not the maker's code. There is no AWS here: credentials are
// only kept, and AmazonLambdaClient.InvokeAsync POSTs the payload to the back end's stand-in
// (stubs/Server) at AmazonLambdaClient.ServiceURL, a setting the start points at 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Amazon.Lambda.Model;
using Amazon.Runtime;

namespace Amazon
{
    /// <summary>A region, known by its system name ("eu-west-1"). Any name is accepted, empty too.</summary>
    public class RegionEndpoint
    {
        static readonly Dictionary<string, RegionEndpoint> regions = new Dictionary<string, RegionEndpoint>();

        public static readonly RegionEndpoint EUWest1 = GetBySystemName("eu-west-1");

        RegionEndpoint(string systemName) { SystemName = systemName; }

        public string SystemName { get; private set; }

        public static RegionEndpoint GetBySystemName(string systemName)
        {
            systemName = systemName ?? string.Empty;
            lock (regions)
            {
                RegionEndpoint region;
                if (!regions.TryGetValue(systemName, out region))
                    regions[systemName] = region = new RegionEndpoint(systemName);
                return region;
            }
        }

        public override string ToString() { return SystemName; }
    }
}

namespace Amazon.Runtime
{
    public abstract class AWSCredentials { }

    public abstract class RefreshingAWSCredentials : AWSCredentials { }

    public abstract class AmazonWebServiceRequest { }

    public abstract class AmazonWebServiceResponse { }

    /// <summary>Options of an *Async call; State comes back in the result's state.</summary>
    public class AsyncOptions
    {
        public object State { get; set; }
    }

    public class AmazonServiceResult<TRequest, TResponse>
        where TRequest : AmazonWebServiceRequest
        where TResponse : AmazonWebServiceResponse
    {
        public AmazonServiceResult(TRequest request, TResponse response, Exception exception, object state)
        {
            Response = response;
            Exception = exception;
            this.state = state;
        }

        public TResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }
        public object state { get; internal set; }
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject)
        where TRequest : AmazonWebServiceRequest
        where TResponse : AmazonWebServiceResponse;

    public abstract class AmazonServiceClient : IDisposable
    {
        /// <summary>The credentials may be null: AuthManager builds the client without them when its settings are empty.</summary>
        protected AmazonServiceClient(AWSCredentials credentials, RegionEndpoint region) { }

        public virtual void Dispose() { }
    }
}

namespace Amazon.CognitoIdentity
{
    /// <summary>Nothing is fetched from Cognito.</summary>
    public class CognitoAWSCredentials : RefreshingAWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region) { }
    }
}

namespace Amazon.Lambda
{
    public interface IAmazonLambda : IDisposable
    {
        void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback, AsyncOptions options = null);
    }

    public class AmazonLambdaClient : AmazonServiceClient, IAmazonLambda
    {
        /// <summary>
        /// Stand-in only: the base address of the back end's stand-in, e.g. "http://127.0.0.1:5123/",
        /// set by the start (and tests) before the app's first call. A function is invoked by
        /// POST {ServiceURL}/lambda/{FunctionName} with the payload as body.
        /// </summary>
        public static string ServiceURL;

        static readonly HttpClient http = new HttpClient();

        public AmazonLambdaClient(AWSCredentials credentials, RegionEndpoint region) : base(credentials, region) { }

        /// <summary>
        /// Returns at once. The reply body becomes Response.Payload (the function's JSON result),
        /// the X-Amz-Function-Error header Response.FunctionError (a function that failed: its
        /// error JSON as Payload, no exception); a request that fails (no connection, no
        /// ServiceURL, an HTTP error status) sets result.Exception and, as the SDK does, no
        /// Response. The callback runs on the engine's main thread at the start of a frame
        /// (UnityEngine.Engine.Post); the request is handed to UnityEngine.Engine.Track, so the
        /// next frame waits for it and runs repeat.
        /// </summary>
        public void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback, AsyncOptions options = null)
        {
            string baseUrl = ServiceURL;
            UnityEngine.Engine.Track(Task.Run(async () =>
            {
                var response = new InvokeResponse { Payload = new MemoryStream(new byte[0]) };
                Exception error = null;
                try
                {
                    if (string.IsNullOrEmpty(baseUrl))
                        throw new InvalidOperationException("AmazonLambdaClient.ServiceURL is not set");
                    string url = baseUrl.TrimEnd('/') + "/lambda/" + Uri.EscapeDataString(request.FunctionName ?? string.Empty);
                    using (var content = new StringContent(request.Payload ?? string.Empty, Encoding.UTF8, "application/json"))
                    using (var reply = await http.PostAsync(url, content).ConfigureAwait(false))
                    {
                        response.Payload = new MemoryStream(await reply.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
                        IEnumerable<string> values;
                        if (reply.Headers.TryGetValues("X-Amz-Function-Error", out values))
                            response.FunctionError = values.FirstOrDefault();
                        reply.EnsureSuccessStatusCode();
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
                var result = new AmazonServiceResult<InvokeRequest, InvokeResponse>(request, error == null ? response : null, error, options == null ? null : options.State);
                if (callback != null) UnityEngine.Engine.Post(() => callback(result));
            }));
        }
    }
}

namespace Amazon.Lambda.Model
{
    public class InvokeRequest : AmazonWebServiceRequest
    {
        public string FunctionName { get; set; }
        public string Payload { get; set; }
    }

    public class InvokeResponse : AmazonWebServiceResponse
    {
        public MemoryStream Payload { get; set; }
        public string FunctionError { get; set; }
    }
}
