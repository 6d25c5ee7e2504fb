// Part of the stand-in application server (see Program.cs): the service behind each session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using KNmLicccBD.ServiceReference;
using Mono.Data.Sqlite;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppService : ILicensingService
    {
        // One database, ID counters, processes and journal for the whole process.
        private static readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, int> processes = new Dictionary<int, int>();
        public static readonly List<string> Journal = new List<string>();
        public static readonly string ProgramsFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Programas");

        private string user;
        private DateTime lastCall = DateTime.Now;

        static AppService()
        {
            db.Open();
        }

        /// <summary>
        /// Logs the call, refuses each call of a session once it was idle past the host's limit,
        /// and refuses a session that has not logged in.
        /// </summary>
        private void Begin(string call, bool needsLogin = true)
        {
            Console.WriteLine("{0:HH:mm:ss} {1} {2}", DateTime.Now, user ?? "-", call);
            if (DateTime.Now - lastCall > ((AppServerHost)OperationContext.Current.Host).IdleLimit)
            {
                throw new EndpointNotFoundException("La sesion termino por inactividad");
            }
            lastCall = DateTime.Now;
            if (needsLogin && user == null)
                throw new FaultException("La sesion no ha iniciado: llame primero a ProgramLogin");
        }

        /// <summary>
        /// Runs sql with values bound in order to its ? marks. A query gives its rows (each an
        /// object[]), anything else null with the changed row count.
        /// </summary>
        private static object[] Run(string sql, object[] values, out int changed)
        {
            lock (db)
            using (SqliteCommand command = new SqliteCommand(sql, db))
            {
                foreach (object value in values ?? new object[0])
                    command.Parameters.Add(new SqliteParameter { Value = value });
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    List<object> rows = new List<object>();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row.Select(v => v is DBNull ? null : v).ToArray());
                    }
                    changed = reader.RecordsAffected;
                    return reader.FieldCount > 0 ? rows.ToArray() : null;
                }
            }
        }

        private static object[] Run(string sql, params object[] values)
        {
            int changed;
            return Run(sql, values, out changed);
        }

        private static int Change(string sql, object[] values)
        {
            int changed;
            Run(sql, values, out changed);
            return changed;
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private static object[] TableNames()
        {
            return Run("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name").Select(r => ((object[])r)[0]).ToArray();
        }

        private static string[] Columns(string table)
        {
            return Run("PRAGMA table_info(" + Quote(table) + ")").Select(r => (string)((object[])r)[1]).ToArray();
        }

        private static string Insert(string verb, string table, int count)
        {
            return verb + " INTO " + Quote(table) + " VALUES (" + string.Join(", ", Enumerable.Repeat("?", count)) + ")";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Begin("ProgramLogin", false);
            string name = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (name == "")
            {
                pDataOUT = null;
                pStError = "Se requiere un usuario";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Begin("AS_GetRecords " + ProviderName);
            int changed;
            IEnumerable<object> rows = Run(CommandText == "" ? "SELECT * FROM " + Quote(ProviderName) : CommandText, Params, out changed);
            object[] answer = (Count > 0 ? rows.Take(Count) : rows).ToArray();
            RecsOut = answer.Length;
            return answer;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Begin("AS_Execute " + ProviderName);
            Change(CommandText, Params as object[] ?? new[] { Params });
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Begin("AS_DataRequest " + ProviderName);
            string sql = Convert.ToString(Data[0]);
            return sql == "" ? 0 : Change(sql, Data.Skip(1).ToArray());
        }

        public object AS_GetProviderNames()
        {
            Begin("AS_GetProviderNames");
            return TableNames();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Begin("AS_GetParams " + ProviderName);
            return Columns(ProviderName).Cast<object>().ToArray();
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Begin("AS_RowRequest " + ProviderName + " " + RequestType);
            object[] row = (object[])Row;
            string[] columns = Columns(ProviderName);
            string table = Quote(ProviderName);
            string byKey = " WHERE " + Quote(columns[0]) + " = ?";
            switch (RequestType)
            {
                case 1:
                    return Run("SELECT * FROM " + table + byKey, row[0]).FirstOrDefault();
                case 2:
                    return Change("DELETE FROM " + table + byKey, new[] { row[0] });
                case 3:
                    string set = string.Join(", ", columns.Skip(1).Select(c => Quote(c) + " = ?"));
                    return Change("UPDATE " + table + " SET " + set + byKey, row.Skip(1).Concat(row.Take(1)).ToArray());
                case 4:
                    return Change(Insert("INSERT", ProviderName, row.Length), row);
                default:
                    throw new FaultException("RequestType " + RequestType + " no soportado");
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Begin("AS_ApplyUpdates " + ProviderName);
            ErrorCount = 0;
            List<object> errors = new List<object>();
            foreach (object[] row in (object[])Delta)
            {
                try
                {
                    Change(Insert("INSERT OR REPLACE", ProviderName, row.Length), row);
                }
                catch (SqliteException e)
                {
                    ErrorCount++;
                    errors.Add(e.Message);
                    if (MaxErrors >= 0 && ErrorCount > MaxErrors)
                        break;
                }
            }
            return errors.Count == 0 ? null : errors.ToArray();
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Begin("EjecutarSQL");
            pStError = "";
            try
            {
                int changed;
                pDataOUT = Run(Convert.ToString(pDataIN[0]), pDataIN.Skip(1).ToArray(), out changed) ?? new object[] { changed };
                return 0;
            }
            catch (SqliteException e)
            {
                pDataOUT = null;
                pStError = e.Message;
                return 1;
            }
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            string code = Convert.ToString(pDataIN[0]);
            Begin("Generic " + code);
            string argument = pDataIN.Length > 1 ? Convert.ToString(pDataIN[1]) : "";
            pDataOUT = new object[0];
            lock (ids)
            {
                int id;
                ids.TryGetValue(argument, out id);
                switch (code)
                {
                    case "0":
                        pDataOUT = new object[] { id };
                        return 0;
                    case "1":
                        ids[argument] = ++id;
                        pDataOUT = new object[] { id };
                        return 0;
                    case "2":
                        pDataOUT = TableNames();
                        return 0;
                    case "3":
                        return argument == "" ? 1 : 0;
                    default:
                        return 1;
                }
            }
        }

        public DateTime BuscarFechaServidor()
        {
            Begin("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Begin("ActualizarSalidas");
            lock (Journal)
                Journal.Add("ActualizarSalidas " + user + " " + pStCodProg);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Begin("AsignaEmpresa");
            lock (Journal)
                Journal.Add("AsignaEmpresa " + user + " " + string.Join(" ", pDataIN));
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Begin("BuscarPathProgramaArreglo");
            pDataOUT = pArrPrograma.Select(code => (object)(Path.Combine(ProgramsFolder, Convert.ToString(code)) + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Begin("GenerarRMT");
            return pDataIN.Length;
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Begin("Procesar " + pDataIn[0]);
            lock (processes)
            {
                int number = processes.Count + 1;
                processes[number] = 0;
                pDataOut = new object[] { number };
            }
            pStError = "";
            return 0;
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Begin("Progreso " + pDataIn[0]);
            int number = Convert.ToInt32(pDataIn[0]);
            lock (processes)
            {
                if (!processes.ContainsKey(number))
                {
                    pDataOut = null;
                    pStError = "El proceso " + number + " no existe";
                    return 1;
                }
                processes[number] = Math.Min(100, processes[number] + 50);
                pDataOut = new object[] { processes[number] };
            }
            pStError = "";
            return 0;
        }
    }
}
