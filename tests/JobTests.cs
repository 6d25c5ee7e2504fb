using System;
using System.Linq;
using System.Runtime.InteropServices;
using AppServer;
using Xunit;

namespace KNmLicccBD.Tests
{
    public class JobTests : IClassFixture<StandIn>, IDisposable
    {
        private readonly StandIn standIn;
        private object owner;

        public JobTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        public void Dispose()
        {
            standIn.EndSessions();
        }

        // A table made and filled through KNmLiccc, as a COM caller would.
        private KNmLiccc WithTable(string table)
        {
            KNmLiccc server = standIn.Login();
            object none = new object[0];
            server.AS_Execute(table, "CREATE TABLE " + table + " (Codigo TEXT PRIMARY KEY, Nombre TEXT NOT NULL)", ref none, ref owner);
            int errors;
            object rows = new object[] { new object[] { "BOG", "Bogota" }, new object[] { "MDE", "Medellin" } };
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates(table, rows, -1, out errors, ref owner));
            Assert.Equal(0, errors);
            return server;
        }

        [Fact]
        public void J1_LoginReturnsTheUser_RefusesAnEmptyOne_AndNeedsAnArray()
        {
            KNmLiccc server = standIn.Connect();
            object data;
            string error;
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana" }, out data, out error));
            Assert.Equal(new object[] { "ana" }, data);

            Assert.Equal(1, server.ProgramLogin(new object[] { "" }, out data, out error));
            Assert.Equal("Se requiere un usuario", error);

            Assert.Throws<COMException>(() => server.ProgramLogin("ana", out data, out error));
        }

        [Fact]
        public void J1_CallWithoutLoginCarriesTheServersFault()
        {
            KNmLiccc server = standIn.Connect();
            object data;
            COMException e = Assert.Throws<COMException>(() => server.Generic(new object[] { "0", "T" }, out data));
            Assert.Contains("no ha iniciado", e.Message);
        }

        [Fact]
        public void J2_GetRecordsWrapsParamsAndReadsTheProvider()
        {
            KNmLiccc server = WithTable("J2");
            int count;
            object parameters = "BOG";
            object rows = server.AS_GetRecords("J2", 0, out count, 0, "SELECT Nombre FROM J2 WHERE Codigo = ?", ref parameters, ref owner);
            Assert.Equal(new object[] { new object[] { "Bogota" } }, rows);
            Assert.Equal(1, count);
            Assert.Equal("", parameters);

            parameters = new object[] { "BOG", "MDE" };
            rows = server.AS_GetRecords("J2", 0, out count, 0, "SELECT Codigo FROM J2 WHERE Codigo IN (?, ?) ORDER BY Codigo", ref parameters, ref owner);
            Assert.Equal(new object[] { new object[] { "BOG" }, new object[] { "MDE" } }, rows);

            parameters = DBNull.Value;
            rows = server.AS_GetRecords("J2", 1, out count, 0, null, ref parameters, ref owner);
            Assert.Single((object[])rows);
            Assert.Equal(1, count);
        }

        [Fact]
        public void J3_ProviderNamesParamsAndRowRequests()
        {
            KNmLiccc server = WithTable("J3");
            Assert.Contains("J3", (object[])server.AS_GetProviderNames());
            Assert.Equal(new object[] { "Codigo", "Nombre" }, server.AS_GetParams("J3", ref owner));

            Assert.Equal(1, server.AS_RowRequest("J3", new object[] { "CLO", "Cali" }, 4, ref owner));
            Assert.Equal(1, server.AS_RowRequest("J3", new object[] { "CLO", "Santiago de Cali" }, 3, ref owner));
            Assert.Equal(new object[] { "CLO", "Santiago de Cali" }, server.AS_RowRequest("J3", new object[] { "CLO" }, 1, ref owner));
            Assert.Equal(1, server.AS_RowRequest("J3", new object[] { "CLO" }, 2, ref owner));
            Assert.Null(server.AS_RowRequest("J3", new object[] { "CLO" }, 1, ref owner));
        }

        [Fact]
        public void J3_DataRequestCountsChangesAndNeedsAnArray()
        {
            KNmLiccc server = WithTable("J3D");
            Assert.Equal(2, server.AS_DataRequest("J3D", new object[] { "UPDATE J3D SET Nombre = ?", "X" }));
            Assert.Equal(0, server.AS_DataRequest("J3D", DBNull.Value));
            Assert.Throws<COMException>(() => server.AS_DataRequest("J3D", "UPDATE J3D SET Nombre = 'Y'"));
        }

        [Fact]
        public void J4_ApplyUpdatesReportsFailingRows_AndExecuteChangesData()
        {
            KNmLiccc server = WithTable("J4");
            int errors;
            object rows = new object[] { new object[] { "CTG", null }, new object[] { "PEI", "Pereira" }, new object[] { "BAQ" } };
            object answer = server.AS_ApplyUpdates("J4", rows, -1, out errors, ref owner);
            Assert.Equal(2, errors);
            Assert.Equal(2, ((object[])answer).Length);
            Assert.Contains("NOT NULL", (string)((object[])answer)[0], StringComparison.OrdinalIgnoreCase);

            object parameters = new object[] { "Bogota D.C.", "BOG" };
            server.AS_Execute("J4", "UPDATE J4 SET Nombre = ? WHERE Codigo = ?", ref parameters, ref owner);
            int count;
            object query = "BOG";
            Assert.Equal(new object[] { new object[] { "Bogota D.C." } },
                server.AS_GetRecords("J4", 0, out count, 0, "SELECT Nombre FROM J4 WHERE Codigo = ?", ref query, ref owner));
        }

        [Fact]
        public void J5_GenericCodes()
        {
            KNmLiccc server = WithTable("J5");
            object data;
            Assert.Equal(0, server.Generic(new object[] { "0", "J5" }, out data));
            Assert.Equal(new object[] { 0 }, data);
            Assert.Equal(0, server.Generic(new object[] { "1", "J5" }, out data));
            Assert.Equal(new object[] { 1 }, data);
            Assert.Equal(0, server.Generic(new object[] { "2" }, out data));
            Assert.Contains("J5", (object[])data);
            Assert.Equal(0, server.Generic(new object[] { "3", "1.0" }, out data));
            Assert.Equal(1, server.Generic(new object[] { "3", "" }, out data));
            Assert.Equal(1, server.Generic(DBNull.Value, out data));
        }

        [Fact]
        public void J6_ServerDate()
        {
            DateTime date = standIn.Login().BuscarFechaServidor();
            Assert.InRange(date, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void J7_J8_PathsOutputsCompanyAndRmt()
        {
            KNmLiccc server = standIn.Login("luis");
            object paths;
            server.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "-p", "A", "luis", out paths);
            Assert.Equal(2, ((object[])paths).Length);
            Assert.EndsWith("NM002 -p", (string)((object[])paths)[1]);

            server.ActualizarSalidas("NM001");
            server.AsignaEmpresa(new object[] { "EMP9" });
            lock (AppService.Journal)
            {
                Assert.Contains("ActualizarSalidas luis NM001", AppService.Journal);
                Assert.Contains("AsignaEmpresa luis EMP9", AppService.Journal);
            }
            Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void J9_EjecutarSQL()
        {
            KNmLiccc server = WithTable("J9");
            object data;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT Nombre FROM J9 WHERE Codigo = ?", "MDE" }, out data, out error));
            Assert.Equal(new object[] { new object[] { "Medellin" } }, data);
            Assert.Equal(0, server.EjecutarSQL(new object[] { "DELETE FROM J9" }, out data, out error));
            Assert.Equal(new object[] { 2 }, data);
            Assert.Equal(1, server.EjecutarSQL(new object[] { "SELECT * FROM Nada" }, out data, out error));
            Assert.Contains("Nada", error);
        }

        [Fact]
        public void J10_ProcessProgressReaches100()
        {
            KNmLiccc server = standIn.Login();
            object data;
            string error;
            Assert.Equal(0, server.Procesar(new object[] { "NOMINA" }, out data, out error));
            object number = ((object[])data)[0];
            int percent = 0;
            for (int poll = 0; poll < 5 && percent < 100; poll++)
            {
                Assert.Equal(0, server.Progreso(new object[] { number }, out data, out error));
                percent = (int)((object[])data)[0];
            }
            Assert.Equal(100, percent);

            Assert.Equal(1, server.Progreso(new object[] { -1 }, out data, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void J12_DisposeClosesTheChannel()
        {
            KNmLiccc server = standIn.Login();
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
            object data;
            string error;
            Assert.Equal(0, standIn.Connect().ProgramLogin(new object[] { "ana" }, out data, out error));
        }
    }
}
