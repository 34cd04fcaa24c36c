/*
 * Carries the caller's UI culture across a service call. On the client, BeforeSendRequest adds the
 * thread's CurrentUICulture name as a string header "CurrentUICulture" in namespace
 * "BelneVel.Contracts". On the service, AfterReceiveRequest saves the thread's culture, switches
 * to the header's culture if one is present, and passes the saved culture on as correlation state.
 * One class serves both sides because it implements both inspector interfaces.
 */
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Threading;

namespace BelneVel.Contracts.Behaviors
{
  public class CultureMessageInspector : IClientMessageInspector, IDispatchMessageInspector
  {
    public object BeforeSendRequest(ref Message request,
                                    IClientChannel channel)
    {
      // Only the culture name travels, for example "de-DE", and the service side rebuilds it with
      // the CultureInfo constructor.
      var cultureHeader = new MessageHeader<string>(Thread.CurrentThread.CurrentUICulture.Name)
        .GetUntypedHeader("CurrentUICulture", "BelneVel.Contracts");

      request.Headers.Add(cultureHeader);

      // ReSharper disable once AssignNullToNotNullAttribute
      return null;
    }

    public void AfterReceiveReply(ref Message reply,
                                  object correlationState)
    {
    }

    public object AfterReceiveRequest(ref Message request,
                                      IClientChannel channel,
                                      InstanceContext instanceContext)
    {
      // The thread's own culture goes to BeforeSendReply, which puts it back for the next request.
      var threadCulture = Thread.CurrentThread.CurrentUICulture;
      SetCultureFromHeader(request.Headers);
      return threadCulture;
    }

    public void BeforeSendReply(ref Message reply,
                                object correlationState)
    {
      Thread.CurrentThread.CurrentUICulture = (CultureInfo)correlationState;
    }

    private static void SetCultureFromHeader(MessageHeaders headers)
    {
      // FindHeader returns -1 when no matching header exists, so a request without the header
      // leaves the service thread's culture unchanged.
      int headerPos = headers.FindHeader("CurrentUICulture", "BelneVel.Contracts");
      if (headerPos >= 0)
      {
        // ReSharper disable once PossibleNullReferenceException
        var uiCulture = new CultureInfo(OperationContext.Current.IncomingMessageHeaders.GetHeader<string>(headerPos));
        Thread.CurrentThread.CurrentUICulture = uiCulture;
      }
    }
  }
}
