using System;
using System.Linq;
using System.Runtime.InteropServices;
using AppServer;
using Xunit;

namespace KNmLicccBD.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test and calls Dispose after it, while the fixture
    /// lives for the whole class.
    /// </summary>
    public class JobTests : IClassFixture<StandIn>, IDisposable
    {
        private readonly StandIn standIn;
        /// <summary>
        /// Passed by ref to the AS_ members and left null.
        /// </summary>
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
            // No IF NOT EXISTS here, so a table name reused by a second test would fail at this
            // step.
            server.AS_Execute(table, "CREATE TABLE " + table + " (Codigo TEXT PRIMARY KEY, Nombre TEXT NOT NULL)", ref none, ref owner);
            int errors;
            object rows = new object[] { new object[] { "BOG", "Bogota" }, new object[] { "MDE", "Medellin" } };
            // No failing row gives null from the server; the test expects the COM caller to see
            // DBNull.Value instead.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates(table, rows, -1, out errors, ref owner));
            Assert.Equal(0, errors);
            return server;
        }

        [Fact]
        public void LoginReturnsTheUser_RefusesAnEmptyOne_AndNeedsAnArray()
        {
            KNmLiccc server = standIn.Connect();
            object data;
            string error;
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana" }, out data, out error));
            Assert.Equal(new object[] { "ana" }, data);

            Assert.Equal(1, server.ProgramLogin(new object[] { "" }, out data, out error));
            Assert.Equal("Se requiere un usuario", error);

            // A bare string where an array is expected should raise a COMException.
            Assert.Throws<COMException>(() => server.ProgramLogin("ana", out data, out error));
        }

        [Fact]
        public void CallWithoutLoginCarriesTheServersFault()
        {
            KNmLiccc server = standIn.Connect();
            object data;
            // The server refuses calls before login, and its fault text is expected inside the
            // COMException message.
            COMException e = Assert.Throws<COMException>(() => server.Generic(new object[] { "0", "T" }, out data));
            Assert.Contains("no ha iniciado", e.Message);
        }

        [Fact]
        public void GetRecordsWrapsParamsAndReadsTheProvider()
        {
            KNmLiccc server = WithTable("Lectura");
            int count;
            // A single value, not an array, binds to the one ? mark and selects Bogota; afterwards
            // the test expects parameters to hold "".
            object parameters = "BOG";
            object rows = server.AS_GetRecords("Lectura", 0, out count, 0, "SELECT Nombre FROM Lectura WHERE Codigo = ?", ref parameters, ref owner);
            Assert.Equal(new object[] { new object[] { "Bogota" } }, rows);
            Assert.Equal(1, count);
            Assert.Equal("", parameters);

            parameters = new object[] { "BOG", "MDE" };
            rows = server.AS_GetRecords("Lectura", 0, out count, 0, "SELECT Codigo FROM Lectura WHERE Codigo IN (?, ?) ORDER BY Codigo", ref parameters, ref owner);
            Assert.Equal(new object[] { new object[] { "BOG" }, new object[] { "MDE" } }, rows);

            parameters = DBNull.Value;
            // No command text reads the whole table; a Count of 1 keeps only the first of its two
            // rows.
            rows = server.AS_GetRecords("Lectura", 1, out count, 0, null, ref parameters, ref owner);
            Assert.Single((object[])rows);
            Assert.Equal(1, count);
        }

        [Fact]
        public void ProviderNamesParamsAndRowRequests()
        {
            KNmLiccc server = WithTable("Proveedor");
            Assert.Contains("Proveedor", (object[])server.AS_GetProviderNames());
            // Column names come back in table order.
            Assert.Equal(new object[] { "Codigo", "Nombre" }, server.AS_GetParams("Proveedor", ref owner));

            // RequestType 4 inserts a row, 3 sets Nombre by the key in the first column, 1 reads
            // by key, and 2 deletes. Each change reports 1 row; a read after the delete finds
            // nothing and gives null.
            Assert.Equal(1, server.AS_RowRequest("Proveedor", new object[] { "CLO", "Cali" }, 4, ref owner));
            Assert.Equal(1, server.AS_RowRequest("Proveedor", new object[] { "CLO", "Santiago de Cali" }, 3, ref owner));
            Assert.Equal(new object[] { "CLO", "Santiago de Cali" }, server.AS_RowRequest("Proveedor", new object[] { "CLO" }, 1, ref owner));
            Assert.Equal(1, server.AS_RowRequest("Proveedor", new object[] { "CLO" }, 2, ref owner));
            Assert.Null(server.AS_RowRequest("Proveedor", new object[] { "CLO" }, 1, ref owner));
        }

        [Fact]
        public void DataRequestCountsChangesAndNeedsAnArray()
        {
            KNmLiccc server = WithTable("Solicitud");
            // The first element is the SQL and the rest are its values; with no WHERE, both rows
            // change, giving 2.
            Assert.Equal(2, server.AS_DataRequest("Solicitud", new object[] { "UPDATE Solicitud SET Nombre = ?", "X" }));
            Assert.Equal(0, server.AS_DataRequest("Solicitud", DBNull.Value));
            // A bare string instead of an array should throw.
            Assert.Throws<COMException>(() => server.AS_DataRequest("Solicitud", "UPDATE Solicitud SET Nombre = 'Y'"));
        }

        [Fact]
        public void ApplyUpdatesReportsFailingRows_AndExecuteChangesData()
        {
            KNmLiccc server = WithTable("Cambio");
            int errors;
            // CTG breaks NOT NULL, and BAQ gives one value for two columns, so both fail while PEI
            // is stored. That makes 2 errors, reported in row order, and -1 lets every row be
            // tried.
            object rows = new object[] { new object[] { "CTG", null }, new object[] { "PEI", "Pereira" }, new object[] { "BAQ" } };
            object answer = server.AS_ApplyUpdates("Cambio", rows, -1, out errors, ref owner);
            Assert.Equal(2, errors);
            Assert.Equal(2, ((object[])answer).Length);
            Assert.Contains("NOT NULL", (string)((object[])answer)[0], StringComparison.OrdinalIgnoreCase);

            // Values bind in order: the new name, then the key.
            object parameters = new object[] { "Bogota D.C.", "BOG" };
            server.AS_Execute("Cambio", "UPDATE Cambio SET Nombre = ? WHERE Codigo = ?", ref parameters, ref owner);
            int count;
            object query = "BOG";
            Assert.Equal(new object[] { new object[] { "Bogota D.C." } },
                server.AS_GetRecords("Cambio", 0, out count, 0, "SELECT Nombre FROM Cambio WHERE Codigo = ?", ref query, ref owner));
        }

        [Fact]
        public void GenericCodes()
        {
            KNmLiccc server = WithTable("Generico");
            object data;
            // Code 0 reads the counter for the argument, which is 0 before first use; code 1
            // raises it and returns 1. The counters are shared by the whole server, so another
            // test using "Generico" would shift these numbers.
            Assert.Equal(0, server.Generic(new object[] { "0", "Generico" }, out data));
            Assert.Equal(new object[] { 0 }, data);
            Assert.Equal(0, server.Generic(new object[] { "1", "Generico" }, out data));
            Assert.Equal(new object[] { 1 }, data);
            Assert.Equal(0, server.Generic(new object[] { "2" }, out data));
            Assert.Contains("Generico", (object[])data);
            // Code 3 gives 0 for a non-empty argument and 1 for an empty one; DBNull in place of
            // the array is expected to give 1.
            Assert.Equal(0, server.Generic(new object[] { "3", "1.0" }, out data));
            Assert.Equal(1, server.Generic(new object[] { "3", "" }, out data));
            Assert.Equal(1, server.Generic(DBNull.Value, out data));
        }

        [Fact]
        public void ServerDate()
        {
            DateTime date = standIn.Login().BuscarFechaServidor();
            // A one-minute window on each side allows for clock differences and slow calls.
            Assert.InRange(date, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void PathsOutputsCompanyAndRmt()
        {
            KNmLiccc server = standIn.Login("luis");
            object paths;
            // Each program becomes the programs folder joined with its code, then a space and the
            // parameters, so the second entry ends in "NM002 -p".
            server.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "-p", "A", "luis", out paths);
            Assert.Equal(2, ((object[])paths).Length);
            Assert.EndsWith("NM002 -p", (string)((object[])paths)[1]);

            server.ActualizarSalidas("NM001");
            server.AsignaEmpresa(new object[] { "EMP9" });
            // The journal is static and written by server threads, so it is read under the same
            // lock.
            lock (AppService.Journal)
            {
                Assert.Contains("ActualizarSalidas luis NM001", AppService.Journal);
                Assert.Contains("AsignaEmpresa luis EMP9", AppService.Journal);
            }
            Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL()
        {
            KNmLiccc server = WithTable("Consulta");
            object data;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT Nombre FROM Consulta WHERE Codigo = ?", "MDE" }, out data, out error));
            Assert.Equal(new object[] { new object[] { "Medellin" } }, data);
            // A statement that returns no rows gives its changed-row count in a one-element array;
            // both rows were deleted.
            Assert.Equal(0, server.EjecutarSQL(new object[] { "DELETE FROM Consulta" }, out data, out error));
            Assert.Equal(new object[] { 2 }, data);
            // An unknown table gives 1, and SQLite's message names the table.
            Assert.Equal(1, server.EjecutarSQL(new object[] { "SELECT * FROM Nada" }, out data, out error));
            Assert.Contains("Nada", error);
        }

        [Fact]
        public void ProcessProgressReaches100()
        {
            KNmLiccc server = standIn.Login();
            object data;
            string error;
            Assert.Equal(0, server.Procesar(new object[] { "NOMINA" }, out data, out error));
            object number = ((object[])data)[0];
            int percent = 0;
            // Each Progreso call adds 50 and caps at 100, so two polls reach 100; five are
            // allowed.
            for (int poll = 0; poll < 5 && percent < 100; poll++)
            {
                Assert.Equal(0, server.Progreso(new object[] { number }, out data, out error));
                percent = (int)((object[])data)[0];
            }
            Assert.Equal(100, percent);

            // A process number that was never handed out gives 1 and a message.
            Assert.Equal(1, server.Progreso(new object[] { -1 }, out data, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            KNmLiccc server = standIn.Login();
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
            object data;
            string error;
            // A fresh session can still log in, so Dispose ended only its own channel.
            Assert.Equal(0, standIn.Connect().ProgramLogin(new object[] { "ana" }, out data, out error));
        }
    }
}
