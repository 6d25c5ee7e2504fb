// Stand-in for the application server, a whole business back end that no package registry
// serves. It answers KNmLiccc's WCF calls over net.tcp with one in-memory SQLite database, so
// that the library's jobs can run end to end on this machine.
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using KactusDiscovery;
using KNmLicccBD.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// Host of AppService at one net.tcp address. A session idle for longer than IdleLimit is
    /// refused at its next call and every call after it.
    /// </summary>
    public class AppServerHost : ServiceHost, IErrorHandler
    {
        public readonly TimeSpan IdleLimit;

        public AppServerHost(string address, TimeSpan idleLimit) : base(typeof(AppService))
        {
            IdleLimit = idleLimit;
            ServiceEndpoint endpoint = AddServiceEndpoint(typeof(ILicensingService), new NetTcpBinding(SecurityMode.None), address);
            KnownTypesSerializerBehavior.Apply(endpoint.Contract);
        }

        protected override void OnOpened()
        {
            base.OnOpened();
            foreach (ChannelDispatcher dispatcher in ChannelDispatchers)
                dispatcher.ErrorHandlers.Add(this);
        }

        public bool HandleError(Exception error)
        {
            return false;
        }

        // An idle session's refusal reaches the client as an EndpointNotFoundException, a
        // CommunicationException as an aborted session is under .NET; Mono's client would report
        // an aborted channel as a TimeoutException, which the library does not retry.
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            if (error is EndpointNotFoundException)
                FaultConverter.GetDefaultFaultConverter(version).TryCreateFaultMessage(error, out fault);
        }
    }

    public static class Program
    {
        // AppServer.exe <net.tcp address> [idle seconds]
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: AppServer.exe <net.tcp address> [idle seconds]");
                Environment.Exit(2);
            }
            TimeSpan idleLimit = args.Length > 1 ? TimeSpan.FromSeconds(int.Parse(args[1])) : TimeSpan.MaxValue;
            AppServerHost host = new AppServerHost(args[0], idleLimit);
            host.Open();
            Console.WriteLine("Stand-in application server listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
