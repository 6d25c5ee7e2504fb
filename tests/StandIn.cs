using System;
using System.Net;
using System.Net.Sockets;
using AppServer;
using KNmLicccBD;

namespace KNmLicccBD.Tests
{
    /// <summary>
    /// The stand-in application server, in-process on a free loopback port.
    /// </summary>
    public class StandIn : IDisposable
    {
        public readonly string Address;
        private readonly AppServerHost host;

        public StandIn() : this(TimeSpan.MaxValue) { }

        internal StandIn(TimeSpan idleLimit)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "net.tcp://localhost:" + port + "/KNmLicccWCF";
            host = new AppServerHost(Address, idleLimit);
            host.Open();
        }

        /// <summary>
        /// A KNmLiccc connected and logged in as a COM caller does it.
        /// </summary>
        public KNmLiccc Login(string user = "ana")
        {
            KNmLiccc server = new KNmLiccc();
            server.Set_Appserver("TCP", Address);
            object data;
            string error;
            if (server.ProgramLogin(new object[] { user }, out data, out error) != 0)
                throw new InvalidOperationException(error);
            return server;
        }

        public void Dispose()
        {
            host.Abort();
        }
    }
}
