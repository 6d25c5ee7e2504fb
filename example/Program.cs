/*
 * Drives KNmLiccc the way a COM caller would. It points the library at a net.tcp address and logs
 * in as the given user, then creates and fills a two-column table. It reads the table back and
 * prints its rows and the server's date.
 */
using System;
using KNmLicccBD;

namespace Example
{
    /// <summary>
    /// Does what the COM caller does: connects, logs in, writes and reads a small table.
    /// </summary>
    public static class Program
    {
        // Example.exe <net.tcp address> <user>
        public static int Main(string[] args)
        {
            // Both the address and the user are needed; exit code 2 marks bad arguments, apart
            // from 1 for a refused login.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Example.exe <net.tcp address> <user>");
                return 2;
            }

            KNmLiccc server = new KNmLiccc();
            server.Set_Appserver("TCP", args[0]);

            object login;
            string error;
            // The user goes inside an object array; the tests expect a bare string to throw.
            if (server.ProgramLogin(new object[] { args[1] }, out login, out error) == 1)
            {
                Console.WriteLine("Login refused: " + error);
                return 1;
            }

            object owner = null;
            object parameters = new object[0];
            // IF NOT EXISTS lets the example run again against the same running server, whose
            // database outlives each session.
            server.AS_Execute("Ciudad", "CREATE TABLE IF NOT EXISTS Ciudad (Codigo TEXT PRIMARY KEY, Nombre TEXT)", ref parameters, ref owner);

            int errors;
            object rows = new object[] { new object[] { "BOG", "Bogota" }, new object[] { "MDE", "Medellin" } };
            server.AS_ApplyUpdates("Ciudad", rows, -1, out errors, ref owner);

            int count;
            parameters = DBNull.Value;
            // DBNull parameters with no command text read the whole table.
            object records = server.AS_GetRecords("Ciudad", 0, out count, 0, null, ref parameters, ref owner);
            foreach (object[] row in (object[])records)
                Console.WriteLine(string.Join(" ", row));

            Console.WriteLine("Server date: " + server.BuscarFechaServidor());
            server.Dispose();
            return 0;
        }
    }
}
