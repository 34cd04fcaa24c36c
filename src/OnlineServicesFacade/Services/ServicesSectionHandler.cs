namespace BelneVel.Services
{
    using System.Configuration;

    /// <summary>
    /// The "servicesConfiguration" section of an app.config:
    /// &lt;services&gt;&lt;add name="DataAccess" protocol="net.tcp" port="49002" endpointName="DataAccess" /&gt;&lt;/services&gt;
    /// </summary>
    public class ServicesSectionHandler : ConfigurationSection
    {
        [ConfigurationProperty("services")]
        public ServiceInfoConfigElementCollection Services
        {
            get { return (ServiceInfoConfigElementCollection)this["services"]; }
        }
    }

    public class ServiceInfoConfigElementCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Null when no entry has this name.
        /// </summary>
        public new ServiceInfoConfigElement this[string name]
        {
            get { return (ServiceInfoConfigElement)this.BaseGet(name); }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ServiceInfoConfigElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ServiceInfoConfigElement)element).Name;
        }
    }
}
