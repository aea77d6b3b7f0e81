using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using System.Xml;

namespace Peldevio.AOI.Checking
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    public class CheckingServiceClient : ClientBase<ICheckingService>, ICheckingService
    {
        public CheckingServiceClient(EndpointConfiguration endpointConfiguration, string remoteAddress)
            : base(GetBindingForEndpoint(endpointConfiguration), new EndpointAddress(remoteAddress))
        {
            Endpoint.Name = endpointConfiguration.ToString();
        }

        public Task<short> CheckAsync(long inspectionId, Dictionary<long, string> componentCheckings, Dictionary<long, string> globalAlarmCheckings, Dictionary<long, string> barcodeCheckings)
        {
            return Channel.CheckAsync(inspectionId, componentCheckings, globalAlarmCheckings, barcodeCheckings);
        }

        public Task<short> CheckWithStationAsync(string station, long inspectionId, Dictionary<long, string> componentCheckings, Dictionary<long, string> globalAlarmCheckings, Dictionary<long, string> barcodeCheckings)
        {
            return Channel.CheckWithStationAsync(station, inspectionId, componentCheckings, globalAlarmCheckings, barcodeCheckings);
        }

        public Task DeleteInspectionAsync(long inspectionId)
        {
            return Channel.DeleteInspectionAsync(inspectionId);
        }

        private static Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.BasicHttpBinding_ICheckingService)
            {
                BasicHttpBinding result = new BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = int.MaxValue;
                result.AllowCookies = true;
                return result;
            }
            throw new InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }

        public enum EndpointConfiguration
        {
            BasicHttpBinding_ICheckingService,
        }
    }
}
