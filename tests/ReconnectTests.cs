using System;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace KNmLicccBD.Tests
{
    public class ReconnectTests
    {
        private static void Idle()
        {
            // 1.5 seconds passes the one-second limit, so the next call meets a refused session.
            Thread.Sleep(1500);
        }

        [Fact]
        public void RetryingMembersLogInAgain_OthersReportInactivity()
        {
            using (StandIn standIn = new StandIn(TimeSpan.FromSeconds(1)))
            {
                KNmLiccc server = standIn.Login();
                object owner = null, data;
                object parameters = DBNull.Value;
                string error;
                int count;

                Idle();
                // SQLite returns integer literals as long, hence 7L.
                Assert.Equal(new object[] { new object[] { 7L } }, server.AS_GetRecords("", 0, out count, 0, "SELECT 7", ref parameters, ref owner));
                Idle();
                Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 8" }, out data, out error));
                Assert.Equal(new object[] { new object[] { 8L } }, data);

                Idle();
                COMException e = Assert.Throws<COMException>(() => server.Generic(new object[] { "0", "T" }, out data));
                Assert.Contains("tiempo de inactividad", e.Message);

                server = standIn.Login();
                Idle();
                Assert.Equal(0, server.Procesar(new object[] { "NOMINA" }, out data, out error));
                // Procesar is expected to return 0 yet carry an error text after the idle pause.
                Assert.NotEmpty(error);
            }
        }
    }
}
