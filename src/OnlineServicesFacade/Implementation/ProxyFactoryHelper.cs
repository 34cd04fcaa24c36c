/*
 * Builds WCF endpoint addresses from a scheme, host, port and endpoint name. It also resolves a
 * service's client settings from the servicesConfiguration section, and falls back to built-in
 * net.tcp ports for known service names when the section has no entry.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using BelneVel.Services;

namespace BelneVel.OnlineServicesFacade.Implementation
{
    internal sealed class ProxyFactoryHelper
    {
        internal static EndpointAddress CreateEndpoint(string protocol, string address, int port, string endpointName)
        {
            return new EndpointAddress(CreateUrl(protocol, address, port, endpointName));
        }
        internal static Uri CreateUrl(string scheme, string host, int port, string endpointName)
        {
            Uri serviceUrl = new UriBuilder(scheme, host, port, endpointName).Uri;


            if (port == 0)
                return new Uri(serviceUrl.AbsoluteUri.Replace(":0/", "/"));

            return serviceUrl;
        }

        internal static ServiceInfoConfigElement GetClientConfiguration(string serviceName)
        {
            var section = ConfigurationManager.GetSection("servicesConfiguration") as ServicesSectionHandler;
            // A missing section gives null through the null-conditional, so the built-in table
            // below is used.
            var serviceInfoConfigElement = section?.Services[serviceName];
            

            if (serviceInfoConfigElement != null)
                return serviceInfoConfigElement;

            // The BasicAuthentication suffix is stripped only for this lookup:
            // DeploymentBasicAuthentication matches Deployment and gets port 49010, but the
            // element keeps the full name.
            switch (serviceName.Replace("BasicAuthentication", string.Empty))
            {
                case "Deployment":
                case "Archive":
                case "OptionPackage":
                case "FileHandling":
                case "RestorePoints":
                    return new ServiceInfoConfigElement(serviceName, "net.tcp", 49010, serviceName);
                case "PackageActivation":
                case "Activation":
                    return new ServiceInfoConfigElement(serviceName, "net.tcp", 49001, serviceName);
                case "DataAccess":
                case "Settings":
                case "RegistryAccess":
                    return new ServiceInfoConfigElement(serviceName, "net.tcp", 49002, serviceName);
                case "DeviceInfo":
                    return new ServiceInfoConfigElement(serviceName, "net.tcp", 49003, serviceName);
                case "Monitoring":
                case "RuntimeManager":
                case "UserAccess":
                case "RuntimeMessageWindow":
                    return new ServiceInfoConfigElement(serviceName, "net.tcp", 49004, serviceName);
                case "MessageWindow":
                    // A port of 0 makes CreateUrl write no port in the URL.
                    return new ServiceInfoConfigElement(serviceName, "net.tcp", 0, serviceName);
                case "Trace":
                case "PortSniffer":
                    return new ServiceInfoConfigElement(serviceName, "net.tcp", 49006, serviceName);
                case "TraceFeatures":
                    return new ServiceInfoConfigElement(serviceName, "net.tcp", 49007, serviceName);
                default:
                    // Unknown names give null instead of an exception.
                    return null;
            }
        }
    }
}
