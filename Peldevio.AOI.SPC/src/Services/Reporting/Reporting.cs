using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Threading.Tasks;
using Peldevio.AOI.SPC;

namespace Peldevio.AOI.Reporting
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://aoi.vendor.example/spc/", ConfigurationName = "Reporting.IReportingService")]
    public interface IReportingService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/GetTotalCount", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/GetTotalCountResponse")]
        System.Threading.Tasks.Task<int> GetTotalCountAsync(InspectionsSource src);

        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/GetAlarmedCount", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/GetAlarmedCountResponse")]
        System.Threading.Tasks.Task<int> GetAlarmedCountAsync(InspectionsSource src);

        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/GetDefectCount", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/GetDefectCountResponse")]
        System.Threading.Tasks.Task<int> GetDefectCountAsync(InspectionsSource src);

        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/GetPassOKCount", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/GetPassOKCountResponse")]
        System.Threading.Tasks.Task<int> GetPassOKCountAsync(InspectionsSource src);

        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/GetIncomingCount", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/GetIncomingCountResponse")]
        System.Threading.Tasks.Task<int> GetIncomingCountAsync(InspectionsSource src);

        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/LastPCBs", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/LastPCBsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> LastPCBsAsync(InspectionsSource src, int top);

        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/Summary", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/SummaryResponse")]
        System.Threading.Tasks.Task<InspectionSummary> SummaryAsync(InspectionsSource src);

        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/NPChart", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/NPChartResponse")]
        System.Threading.Tasks.Task<ControlChart> NPChartAsync(InspectionsSource src, int n);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/CChart", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/CChartResponse")]
        System.Threading.Tasks.Task<ControlChart> CChartAsync(InspectionsSource src, int n);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/TopDefectiveComponentsChart", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/TopDefectiveComponentsChartResponse")]
        System.Threading.Tasks.Task<BarChart> TopDefectiveComponentsChartAsync(InspectionsSource src, int n);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/TopFalseAlarmedComponentsChart", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/TopFalseAlarmedComponentsChartResponse")]
        System.Threading.Tasks.Task<BarChart> TopFalseAlarmedComponentsChartAsync(InspectionsSource src, int n);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/LastNPChart", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/LastNPChartResponse")]
        System.Threading.Tasks.Task<ControlChart> LastNPChartAsync(InspectionsSource src, int samples, int n);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/PCBSummaries", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/PCBSummariesResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<PCBSummary>> PCBSummariesAsync(InspectionsSource src);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/GetDefectiveComponents", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/GetDefectiveComponentsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ComponentInfo>> GetDefectiveComponentsAsync(InspectionsSource src, int skipCount, int count);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/GetFalseAlarmedComponents", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/GetFalseAlarmedComponentsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ComponentInfo>> GetFalseAlarmedComponentsAsync(InspectionsSource src, int skipCount, int count);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/GetTopDefectiveComponents", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/GetTopDefectiveComponentsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ComponentInfo>> GetTopDefectiveComponentsAsync(InspectionsSource src, int top);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/GetTopFalseAlarmedComponents", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/GetTopFalseAlarmedComponentsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ComponentInfo>> GetTopFalseAlarmedComponentsAsync(InspectionsSource src, int top);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/IReportingService/GetInspectionIdsByBarcode", ReplyAction = "http://aoi.vendor.example/spc/IReportingService/GetInspectionIdsByBarcodeResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<long>> GetInspectionIdsByBarcodeAsync(string barcode, int top);
	}
}
