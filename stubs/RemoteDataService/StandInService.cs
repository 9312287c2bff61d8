// Stand-in for the remote data service that RemoteDataBridge calls, which can't be had here.
// It implements the bridge's own contract in memory: every answer comes from the call's own
// arguments or from what earlier calls stored, shared by all sessions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using RemoteDataAccess.ServiceReference;

namespace RemoteDataService
{
    public class StandInService : IRemoteDataService
    {
        static readonly object Lock = new object();
        static readonly SortedDictionary<string, List<string>> Records = new SortedDictionary<string, List<string>>();
        static readonly Dictionary<string, string> LastCommands = new Dictionary<string, string>();
        static readonly Dictionary<string, int> Logins = new Dictionary<string, int>();
        static object company;

        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(StandInService));
            host.AddServiceEndpoint(typeof(IRemoteDataService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://127.0.0.1:" + port + "/");
            // Mono sends a FaultException's own text only with exception details turned on.
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            pDataOUT = null;
            if (string.IsNullOrEmpty(user))
            {
                pStError = "The user is missing";
                return 1;
            }
            lock (Lock)
            {
                int count;
                Logins.TryGetValue(user, out count);
                Logins[user] = ++count;
                pDataOUT = new object[] { user, count };
            }
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            string[] lines = Encoding.UTF8.GetString((byte[])Delta).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length > 0)
                lock (Lock)
                {
                    List<string> records;
                    if (!Records.TryGetValue(ProviderName, out records)) Records[ProviderName] = records = new List<string>();
                    records.AddRange(lines);
                }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            string[] found;
            lock (Lock)
            {
                List<string> records;
                if (!Records.TryGetValue(ProviderName, out records))
                    throw new FaultException("Provider " + ProviderName + " holds no records");
                found = (Count == -1 ? records : records.Take(Count)).ToArray();
            }
            RecsOut = found.Length;
            return Encoding.UTF8.GetBytes(string.Join("\n", found));
        }

        public object AS_GetProviderNames()
        {
            lock (Lock) return string.Join(",", Records.Keys);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            lock (Lock) LastCommands[ProviderName] = CommandText;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            string command;
            lock (Lock) LastCommands.TryGetValue(ProviderName, out command);
            return command;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return string.Join(",", Data);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Row;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Console.WriteLine("Exits updated for program " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(program => (object)string.Join("/", pStParams, pStTipUsua, pStCodUsua, program)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            lock (Lock) company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string sql = pDataIN[0] as string;
            if (string.IsNullOrEmpty(sql))
            {
                pDataOUT = null;
                pStError = "No SQL text was given";
                return 1;
            }
            lock (Lock) pDataOUT = new object[] { company, sql };
            pStError = "";
            return 0;
        }
    }
}
