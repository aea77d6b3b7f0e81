using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using System.Xml;

namespace Peldevio.AOI.Reporting
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    public class ReportingServiceClient : ClientBase<IReportingService>, IReportingService
    {
        public ReportingServiceClient(EndpointConfiguration endpointConfiguration, string remoteAddress)
            : base(GetBindingForEndpoint(endpointConfiguration), new EndpointAddress(remoteAddress))
        {
            Endpoint.Name = endpointConfiguration.ToString();
        }

        public Task<int> GetTotalCountAsync(InspectionsSource src)
        {
            return Channel.GetTotalCountAsync(src);
        }

        public Task<int> GetAlarmedCountAsync(InspectionsSource src)
        {
            return Channel.GetAlarmedCountAsync(src);
        }

        public Task<int> GetDefectCountAsync(InspectionsSource src)
        {
            return Channel.GetDefectCountAsync(src);
        }

        public Task<int> GetPassOKCountAsync(InspectionsSource src)
        {
            return Channel.GetPassOKCountAsync(src);
        }

        public Task<int> GetIncomingCountAsync(InspectionsSource src)
        {
            return Channel.GetIncomingCountAsync(src);
        }

        public Task<ObservableCollection<string>> LastPCBsAsync(InspectionsSource src, int top)
        {
            return Channel.LastPCBsAsync(src, top);
        }

        public Task<InspectionSummary> SummaryAsync(InspectionsSource src)
        {
            return Channel.SummaryAsync(src);
        }

        public Task<ControlChart> NPChartAsync(InspectionsSource src, int n)
        {
            return Channel.NPChartAsync(src, n);
        }

        public Task<ControlChart> CChartAsync(InspectionsSource src, int n)
        {
            return Channel.CChartAsync(src, n);
        }

        public Task<BarChart> TopDefectiveComponentsChartAsync(InspectionsSource src, int n)
        {
            return Channel.TopDefectiveComponentsChartAsync(src, n);
        }

        public Task<BarChart> TopFalseAlarmedComponentsChartAsync(InspectionsSource src, int n)
        {
            return Channel.TopFalseAlarmedComponentsChartAsync(src, n);
        }

        public Task<ControlChart> LastNPChartAsync(InspectionsSource src, int samples, int n)
        {
            return Channel.LastNPChartAsync(src, samples, n);
        }

        public Task<ObservableCollection<PCBSummary>> PCBSummariesAsync(InspectionsSource src)
        {
            return Channel.PCBSummariesAsync(src);
        }

        public Task<ObservableCollection<ComponentInfo>> GetDefectiveComponentsAsync(InspectionsSource src, int skipCount, int count)
        {
            return Channel.GetDefectiveComponentsAsync(src, skipCount, count);
        }

        public Task<ObservableCollection<ComponentInfo>> GetFalseAlarmedComponentsAsync(InspectionsSource src, int skipCount, int count)
        {
            return Channel.GetFalseAlarmedComponentsAsync(src, skipCount, count);
        }

        public Task<ObservableCollection<ComponentInfo>> GetTopDefectiveComponentsAsync(InspectionsSource src, int top)
        {
            return Channel.GetTopDefectiveComponentsAsync(src, top);
        }

        public Task<ObservableCollection<ComponentInfo>> GetTopFalseAlarmedComponentsAsync(InspectionsSource src, int top)
        {
            return Channel.GetTopFalseAlarmedComponentsAsync(src, top);
        }

        public Task<ObservableCollection<long>> GetInspectionIdsByBarcodeAsync(string barcode, int top)
        {
            return Channel.GetInspectionIdsByBarcodeAsync(barcode, top);
        }

        private static Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IReportingService)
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
            BasicHttpBinding_IReportingService,
        }
    }
}
