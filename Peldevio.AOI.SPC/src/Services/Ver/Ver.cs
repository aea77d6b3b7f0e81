using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Threading.Tasks;
using System.ServiceModel;
using System.CodeDom.Compiler;

namespace Peldevio.AOI.Ver
{
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace = "http://aoi.vendor.example/", ConfigurationName = "Ver.IVersionService")]
    public interface IVersionService
    {
        [OperationContractAttribute(Action = "http://aoi.vendor.example/IVersionService/GetVersion", ReplyAction = "http://aoi.vendor.example/IVersionService/GetVersionResponse")]
        System.Threading.Tasks.Task<string> GetVersionAsync();

        [OperationContractAttribute(Action = "http://aoi.vendor.example/IVersionService/GetRequiredClientVersion", ReplyAction = "http://aoi.vendor.example/IVersionService/GetRequiredClientVersionResponse")]
        System.Threading.Tasks.Task<string> GetRequiredClientVersionAsync(string client);
    }
}
