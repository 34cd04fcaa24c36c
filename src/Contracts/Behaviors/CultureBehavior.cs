using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace BelneVel.Contracts.Behaviors
{
  /// <summary>
  /// Extensions for setting the culture (uses the CurrentUICulture)
  /// Add this extension to service (server endpoint) and client (client endpoint) to copy
  /// the actual CurrentUICulture in the CurrentUICulture of the other side.
  /// How to use:
  /// Extend the web.config or app.config to add the extension.
  /// </summary>
  public class CultureBehavior : BehaviorExtensionElement, IEndpointBehavior
  {
    /// <summary>
    /// Lets the behavior be registered as a configuration extension. CreateBehavior gives each
    /// configured endpoint its own instance.
    /// </summary>
    public override Type BehaviorType => typeof(CultureBehavior);

    public void Validate(ServiceEndpoint endpoint)
    {
    }

    public void AddBindingParameters(ServiceEndpoint endpoint,
                                     BindingParameterCollection bindingParameters)
    {
    }

    /// <summary>
    /// On the server the inspector reads the culture header of each request. On the client it
    /// writes the header, so both ends need this behavior.
    /// </summary>
    public void ApplyDispatchBehavior(ServiceEndpoint endpoint,
                                      EndpointDispatcher endpointDispatcher)
    {
      endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new CultureMessageInspector());
    }

    public void ApplyClientBehavior(ServiceEndpoint endpoint,
                                    ClientRuntime clientRuntime)
    {
      clientRuntime.MessageInspectors.Add(new CultureMessageInspector());
    }

    protected override object CreateBehavior()
    {
      return new CultureBehavior();
    }
  }
}
