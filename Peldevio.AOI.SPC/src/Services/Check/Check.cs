using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Peldevio.AOI.SPC;
using Windows.UI.Popups;


namespace Peldevio.AOI.Checking
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://aoi.vendor.example/spc", ConfigurationName = "Checking.ICheckingService")]
    public interface ICheckingService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/ICheckingService/Check", ReplyAction = "http://aoi.vendor.example/spc/ICheckingService/CheckResponse")]
        System.Threading.Tasks.Task<short> CheckAsync(long inspectionId, System.Collections.Generic.Dictionary<long, string> componentCheckings, System.Collections.Generic.Dictionary<long, string> globalAlarmCheckings, System.Collections.Generic.Dictionary<long, string> barcodeCheckings);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/ICheckingService/CheckWithStation", ReplyAction = "http://aoi.vendor.example/spc/ICheckingService/CheckWithStationResponse")]
        System.Threading.Tasks.Task<short> CheckWithStationAsync(string station, long inspectionId, System.Collections.Generic.Dictionary<long, string> componentCheckings, System.Collections.Generic.Dictionary<long, string> globalAlarmCheckings, System.Collections.Generic.Dictionary<long, string> barcodeCheckings);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://aoi.vendor.example/spc/ICheckingService/DeleteInspection", ReplyAction = "http://aoi.vendor.example/spc/ICheckingService/DeleteInspectionResponse")]
        System.Threading.Tasks.Task DeleteInspectionAsync(long inspectionId);
    }
}
