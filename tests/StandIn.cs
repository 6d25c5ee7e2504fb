using System;
using System.Collections.Generic;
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
        private readonly List<KNmLiccc> sessions = new List<KNmLiccc>();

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
        /// A KNmLiccc connected as a COM caller does it, ended by EndSessions.
        /// </summary>
        public KNmLiccc Connect()
        {
            KNmLiccc server = new KNmLiccc();
            server.Set_Appserver("TCP", Address);
            sessions.Add(server);
            return server;
        }

        public KNmLiccc Login(string user = "ana")
        {
            KNmLiccc server = Connect();
            object data;
            string error;
            if (server.ProgramLogin(new object[] { user }, out data, out error) != 0)
                throw new InvalidOperationException(error);
            return server;
        }

        // WCF under Mono serves about ten sessions a host at once; a new one waits for an open one
        // to end, so each test ends its own as a COM caller does.
        public void EndSessions()
        {
            foreach (KNmLiccc server in sessions)
                server.Dispose();
            sessions.Clear();
        }

        public void Dispose()
        {
            EndSessions();
            host.Abort();
        }
    }
}
