/*
 * Builds WCF client channel factories for service contract interfaces and wraps them in Castle
 * DynamicProxy objects, so callers can call the contract interface directly. Each endpoint URI is
 * the host, given a trailing slash by FixHostname, followed by the contract's full type name. Each
 * binding starts from a stock WCF binding and is split into binding elements. Its security element
 * gets a CustomIdentityVerifier, and the elements are wrapped in a CustomBinding. The secure
 * variants add username credentials, and every factory validates the service certificate through
 * CertValidator.
 */
using System;
using System.IdentityModel.Selectors;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
namespace Mitevik.Base.Service
{
    public static class ProxyHelper
    {
        /// <summary>
        /// Used as the name claim of the Fm2pEndpointIdentity placed on every non-stream endpoint
        /// address built here.
        /// </summary>
        private const string serverCertificateName = "Fm2pServerCertificate";

        /// <summary>
        /// Ensures the host ends with a slash so the contract name can be appended, e.g. "host/svc"
        /// becomes "host/svc/" and later "host/svc/Ns.IFoo". Null or empty is returned unchanged,
        /// which leaves new Uri with only the type name, and the Uri constructor rejects that as
        /// not absolute.
        /// </summary>
        private static string FixHostname(string hostname)
        {
            if(!string.IsNullOrEmpty(hostname))
            {
                // The check keeps the method idempotent, which matters because GetManagedProxy
                // fixes the host and GetChannelFactory fixes it again.
                if (!hostname.EndsWith("/"))
                    hostname += "/";
            }
            return hostname;
        }

        /// <summary>
        /// Create and return a Http endpoint for accessing a service
        ///  ex  Fm2pHttpBeta/ServerDesign
        /// </summary>
        public static T GetManagedProxy<T>(string managerhost) where T : class
        {
            // No channel is opened here. The proxy has no target, so every call made on it goes to
            // the MethodInterceptor built around this factory.
            ChannelFactory<T> factory = GetChannelFactory<T>(FixHostname(managerhost));
            var generator = new Castle.DynamicProxy.ProxyGenerator();
            // T must be an interface for Castle to build an interface proxy, even though the class
            // constraint also admits classes.
            T proxy = generator.CreateInterfaceProxyWithoutTarget(typeof(T), new MethodInterceptor<T>(factory)) as T;

            return proxy;
        }

        /// <summary>
        /// Like GetManagedProxy but with username credentials. When isStream is true, the endpoint
        /// goes to ApplicationConfig.Fm2pSslUri and managerhost is not used.
        /// </summary>
        public static T GetSecureManagedProxy<T>(string managerhost, string userName, string password, bool isStream = false) where T : class
        {
            ChannelFactory<T> factory = GetSecureChannelFactory<T>(FixHostname(managerhost), userName, password, isStream);
            var generator = new Castle.DynamicProxy.ProxyGenerator();
            T proxy = generator.CreateInterfaceProxyWithoutTarget(typeof(T), new MethodInterceptor<T>(factory)) as T;
           
            return proxy;
        }

        /// <summary>
        /// Generate standard binding
        /// </summary>
        /// <returns></returns>
        public static CustomBinding GetBinding(MessageCredentialType credentialType)
        {
            // Created with SecurityMode.None and switched to Message two lines below. The
            // Int32.MaxValue size and Max reader quotas remove the default message size limits.
            var wsHttpBinding = new System.ServiceModel.WSHttpBinding(System.ServiceModel.SecurityMode.None) { MaxReceivedMessageSize = (Int32.MaxValue), ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max };

            wsHttpBinding.Security.Mode = System.ServiceModel.SecurityMode.Message;
            wsHttpBinding.Security.Message.ClientCredentialType = credentialType;

            // Splitting into elements is what lets the security element be edited before the
            // CustomBinding is assembled.
            var wsBindingElements = wsHttpBinding.CreateBindingElements();
            // Message security on WSHttpBinding is expected to yield a symmetric element here. Any
            // other element type makes this cast throw InvalidCastException.
            var symmetricSecurity = (SymmetricSecurityBindingElement)wsBindingElements.Find<SecurityBindingElement>();
            // Replaces the default verifier, so the endpoint identity is obtained through
            // CustomIdentityVerifier.TryGetIdentity.
            symmetricSecurity.LocalClientSettings.IdentityVerifier = new CustomIdentityVerifier();
            CustomBinding binding = new CustomBinding(wsBindingElements);

            return binding;
        }

        /// <summary>
        /// TransportWithMessageCredential secures the HTTP transport and carries the credential in
        /// the message, so it needs an HTTPS address. Streamed transfer avoids buffering whole
        /// messages.
        /// </summary>
        public static CustomBinding GetStreamBinding(BasicHttpMessageCredentialType credentialType)
        {
            BasicHttpBinding wsHttpBinding = new BasicHttpBinding(System.ServiceModel.BasicHttpSecurityMode.TransportWithMessageCredential)
                                    { TransferMode = System.ServiceModel.TransferMode.Streamed, MaxReceivedMessageSize = (Int32.MaxValue), ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max};           

            wsHttpBinding.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.TransportWithMessageCredential;
            wsHttpBinding.Security.Message.ClientCredentialType = credentialType;

            // for SSL encryption - HTTP request/response encryption
            ServicePointManager.ServerCertificateValidationCallback += delegate(object se, X509Certificate cert, X509Chain chain, SslPolicyErrors sslerror){ return sslerror == SslPolicyErrors.None; };    

            var httpBindingElements = wsHttpBinding.CreateBindingElements();
            // Transport security produces a TransportSecurityBindingElement, unlike the symmetric
            // element cast in GetBinding and GetDualBinding.
            var transportSecurity = (TransportSecurityBindingElement)httpBindingElements.Find<SecurityBindingElement>();
            transportSecurity.LocalClientSettings.IdentityVerifier = new CustomIdentityVerifier();
            CustomBinding binding = new CustomBinding(httpBindingElements);

            return binding;
        }

        public static CustomBinding GetDualBinding(MessageCredentialType credentialType)
        {
            // The dual binding supports callbacks. It is used only by
            // GetSecureDualChannelWithoutBuildingContractFactory, which supplies the
            // InstanceContext.
            var wsHttpBinding = new System.ServiceModel.WSDualHttpBinding() { MaxReceivedMessageSize = (Int32.MaxValue), ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max };

            wsHttpBinding.Security.Mode = WSDualHttpSecurityMode.Message;
            wsHttpBinding.Security.Message.ClientCredentialType = credentialType;

            var wsBindingElements = wsHttpBinding.CreateBindingElements();
            var symmetricSecurity = (SymmetricSecurityBindingElement)wsBindingElements.Find<SecurityBindingElement>();
            symmetricSecurity.LocalClientSettings.IdentityVerifier = new CustomIdentityVerifier();
            CustomBinding binding = new CustomBinding(wsBindingElements);

            return binding;
        }

        /// <summary>
        /// Factory with no client credential (MessageCredentialType.None). For host "srv" and
        /// contract Ns.IFoo, the address is "srv/Ns.IFoo".
        /// </summary>
        public static ChannelFactory<T> GetChannelFactory<T>(string managerHost)
        {
            CustomBinding binding = ProxyHelper.GetBinding(MessageCredentialType.None);
           
            EndpointAddress endPointAddress = new EndpointAddress(
                                                   new Uri(FixHostname(managerHost) + typeof(T).FullName),
                                                    new Fm2pEndpointIdentity(serverCertificateName),                                            
                                                    new AddressHeader[0]);

            // The contract comes from ContractDescriptionBuilder, whereas the two
            // WithoutBuildingContract methods use WCF's ContractDescription.GetContract.
            ServiceEndpoint endPoint = new ServiceEndpoint(ContractDescriptionBuilder.BuildContract(typeof(T)), binding, endPointAddress);
            var factory = new ChannelFactory<T>(endPoint);

            // The CustomCertificateValidator set on the next line is only consulted when the mode
            // is Custom, so both settings are needed together.
            factory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.Custom;
            factory.Credentials.ServiceCertificate.Authentication.CustomCertificateValidator = new CertValidator();

            return factory;
        }

        public static ChannelFactory<T> GetSecureChannelFactory<T>(string managerHost, string userName, string password, bool isStream = false)
        {

            // isStream selects both the binding here and the address below, so the two always stay
            // paired.
            CustomBinding binding = isStream ? ProxyHelper.GetStreamBinding(BasicHttpMessageCredentialType.UserName) 
                                             : ProxyHelper.GetBinding(MessageCredentialType.UserName);

            // If streaming, then use our ssl port
            EndpointAddress endpointAddress;
            if (isStream)
            {
                // The stream address carries no endpoint identity, and its host comes from
                // configuration rather than from managerHost.
                endpointAddress = new EndpointAddress(
                                                       new Uri(FixHostname(ApplicationConfig.Fm2pSslUri) + typeof(T).FullName),                                                      
                                                        new AddressHeader[0]);
            }
            else
            {
                endpointAddress = new EndpointAddress(
                                                       new Uri(FixHostname(managerHost) + typeof(T).FullName),
                                                        new Fm2pEndpointIdentity(serverCertificateName),
                                                        new AddressHeader[0]);
            }

            // The binding is a new instance created on each call, so the timeout changes below
            // affect only this factory.
            ServiceEndpoint endPoint = new ServiceEndpoint(ContractDescriptionBuilder.BuildContract(typeof(T)), binding, endpointAddress);

            //Increase timeout for test schedule service
            if (typeof(T).FullName == "Mitevik.Kims.Data.ITestScheduleManager")
            {
                // Two minutes thirty seconds for the one contract matched by its full name.
                endPoint.Binding.SendTimeout = new TimeSpan(0, 2, 30);
            }

            //Increase timeout for stream service
            if (typeof(T).FullName == "Mitevik.Synchronization.IOfflineSyncStreamService")
            {
                // Five minutes for the stream contract. Any other contract keeps the binding's
                // default send timeout.
                endPoint.Binding.SendTimeout = new TimeSpan(0, 5, 0);
            }

            var factory = new ChannelFactory<T>(endPoint);

            factory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.Custom;
            factory.Credentials.ServiceCertificate.Authentication.CustomCertificateValidator = new CertValidator();

            // Username credentials
            factory.Credentials.UserName.UserName = userName;
            // The credentials live on the factory and are used by every channel it creates.
            factory.Credentials.UserName.Password = password;

            return factory;
        }

        /// <summary>
        /// Same as the non-stream path of GetSecureChannelFactory, but the contract comes from
        /// ContractDescription.GetContract. There are no per-contract timeouts and no stream
        /// option.
        /// </summary>
        public static ChannelFactory<T> GetSecureChannelWithoutBuildingContractFactory<T>(string managerHost, string userName, string password)           
        {
            CustomBinding binding = ProxyHelper.GetBinding(MessageCredentialType.UserName);

            EndpointAddress endpointAddress = new EndpointAddress(
                                                    new Uri(FixHostname(managerHost) + typeof(T).FullName),
                                                    new Fm2pEndpointIdentity(serverCertificateName),
                                                    new AddressHeader[0]);

            ServiceEndpoint endPoint = new ServiceEndpoint(ContractDescription.GetContract(typeof(T)), binding, endpointAddress);
            var factory = new ChannelFactory<T>(endPoint);

            factory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.Custom;
            factory.Credentials.ServiceCertificate.Authentication.CustomCertificateValidator = new CertValidator();

            // Username credentials
            factory.Credentials.UserName.UserName = userName;
            factory.Credentials.UserName.Password = password;

            return factory;
        }

        /// <summary>
        /// Duplex variant of the method above. The InstanceContext holds the client object that
        /// receives service callbacks.
        /// </summary>
        public static ChannelFactory<T> GetSecureDualChannelWithoutBuildingContractFactory<T>(string managerHost, string userName, string password, InstanceContext context)           
        {
            CustomBinding binding = ProxyHelper.GetDualBinding(MessageCredentialType.UserName);

            EndpointAddress endpointAddress = new EndpointAddress(
                                                    new Uri(FixHostname(managerHost) + typeof(T).FullName),
                                                    new Fm2pEndpointIdentity(serverCertificateName),
                                                    new AddressHeader[0]);

            ServiceEndpoint endPoint = new ServiceEndpoint(ContractDescription.GetContract(typeof(T)), binding, endpointAddress);
            // DuplexChannelFactory<T> derives from ChannelFactory<T>, which is why it can be
            // returned under the base type.
            var factory = new DuplexChannelFactory<T>(context, endPoint);

            factory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.Custom;
            factory.Credentials.ServiceCertificate.Authentication.CustomCertificateValidator = new CertValidator();

            // Username credentials
            factory.Credentials.UserName.UserName = userName;
            factory.Credentials.UserName.Password = password;

            return factory;
        }
    }


    public class CustomIdentityVerifier : IdentityVerifier
    {
        public override bool CheckAccess(EndpointIdentity identity, System.IdentityModel.Policy.AuthorizationContext authContext)
        {
            return true;
        }

        /// <summary>
        /// Reports the identity stored on the EndpointAddress. That is the Fm2pEndpointIdentity for
        /// non-stream addresses, and null for the stream address, which is built without one.
        /// </summary>
        public override bool TryGetIdentity(EndpointAddress reference, out EndpointIdentity identity)
        {
            identity = reference.Identity;
            return true;
        }
    }

    public class Fm2pEndpointIdentity : EndpointIdentity
    {
        public Fm2pEndpointIdentity(string name)
        {
            // The identity's claim is a name claim built from the given string, here
            // serverCertificateName.
            Initialize(System.IdentityModel.Claims.Claim.CreateNameClaim(name));
        }

        public override bool Equals(object obj)
        {
            return true;
        }
}
}
