using System.ServiceModel;

namespace Mitevik.Fm2p
{
    /// <summary>
    /// The FM2P server's licence service; its endpoint is the server address followed by this
    /// interface's full name.
    /// </summary>
    [ServiceContract]
    public interface ILicenseProvider
    {
        [OperationContract]
        bool ValidPlugin(string pluginName);
    }
}
