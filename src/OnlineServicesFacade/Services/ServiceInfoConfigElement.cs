/*
 * Describes one service in the configuration file as a ConfigurationElement; each property is
 * stored in and read from the element's attribute bag under its XML attribute name.
 */
namespace BelneVel.Services
{
    using System.Configuration;

    /// <summary>
    /// One service entry of the "servicesConfiguration" section: its name, protocol, port and
    /// endpoint name.
    /// </summary>
    public class ServiceInfoConfigElement : ConfigurationElement
    {
        /// <summary>
        /// Used by the configuration system, through the collection's CreateNewElement, to make an
        /// empty element before filling it from the file.
        /// </summary>
        public ServiceInfoConfigElement()
        {
        }

        public ServiceInfoConfigElement(string name, string protocol, int port, string endpointName)
        {
            this.Name = name;
            this.Protocol = protocol;
            this.Port = port;
            this.EndpointName = endpointName;
        }

        /// <summary>
        /// The name is the key by which the collection returns entries.
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        [ConfigurationProperty("protocol")]
        public string Protocol
        {
            get { return (string)this["protocol"]; }
            set { this["protocol"] = value; }
        }

        [ConfigurationProperty("port", IsRequired = true)]
        public int Port
        {
            // The configuration system has already converted the attribute to int, so a direct
            // cast suffices; because port is required, a missing attribute fails when the section
            // is loaded.
            get { return (int)this["port"]; }
            set { this["port"] = value; }
        }

        [ConfigurationProperty("endpointName", IsRequired = true)]
        public string EndpointName
        {
            get { return (string)this["endpointName"]; }
            set { this["endpointName"] = value; }
        }
    }
}
