// Stand-in for the application server, a whole business back end that no package registry
// serves. It answers KNmLiccc's WCF calls over net.tcp with one in-memory SQLite database, so
// that the library's jobs can run end to end on this machine.
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KactusDiscovery;
using KNmLicccBD.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// Host of AppService at one net.tcp address. A session idle for longer than IdleLimit has
    /// its channel aborted at its next call.
    /// </summary>
    public class AppServerHost : ServiceHost
    {
        public readonly TimeSpan IdleLimit;

        public AppServerHost(string address, TimeSpan idleLimit) : base(typeof(AppService))
        {
            IdleLimit = idleLimit;
            ServiceEndpoint endpoint = AddServiceEndpoint(typeof(ILicensingService), new NetTcpBinding(SecurityMode.None), address);
            KnownTypesSerializerBehavior.Apply(endpoint.Contract);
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
