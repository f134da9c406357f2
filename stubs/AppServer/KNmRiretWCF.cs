// Stand-in for the app server's service, which can't be had here: each answer is computed from
// what the call sends, over one store of provider rows that all sessions share.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using KNmRiretBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmRiretWCF : IKNmRiretWCF
    {
        static readonly Dictionary<String, List<String>> Store = new Dictionary<String, List<String>>();

        bool loggedIn = false;

        static void Print(String operation, params Object[] arguments)
        {
            Console.WriteLine(operation + " " + String.Join(" ", arguments.Select(a => a is Object[] ? "{" + String.Join(", ", (Object[])a) + "}" : a)));
        }

        // Every operation but ProgramLogin needs a session that has logged in.
        void Begin(String operation, params Object[] arguments)
        {
            Print(operation, arguments);
            if (!loggedIn)
                throw new FaultException("Sesión no iniciada");
        }

        static List<String> Rows(String ProviderName)
        {
            List<String> rows;
            if (!Store.TryGetValue(ProviderName, out rows))
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            return rows;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Print("ProgramLogin", pDataIN[0]);
            AppServerHost host = (AppServerHost)OperationContext.Current.Host;
            loggedIn = host.User.Equals(pDataIN[0]) && host.Password.Equals(pDataIN[1]);
            pDataOUT = loggedIn ? new object[] { pDataIN[0] } : new object[0];
            pStError = loggedIn ? "" : "Usuario o clave no válidos";
            return loggedIn ? 0 : 1;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            String text = Encoding.UTF8.GetString((byte[])Delta);
            Begin("AS_ApplyUpdates", ProviderName, text.Replace('\n', ';'));
            lock (Store)
            {
                if (!Store.ContainsKey(ProviderName))
                    Store[ProviderName] = new List<String>();
                Store[ProviderName].AddRange(text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Begin("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            lock (Store)
            {
                List<String> rows = Rows(ProviderName);
                List<String> records = Count == -1 ? rows : rows.Take(Count).ToList();
                RecsOut = records.Count;
                return Encoding.UTF8.GetBytes(String.Concat(records.Select(r => r + "\n")));
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Begin("AS_DataRequest", ProviderName, Data);
            return String.Join("|", Data);
        }

        public object AS_GetProviderNames()
        {
            Begin("AS_GetProviderNames");
            lock (Store)
                return String.Join("\n", Store.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Begin("AS_GetParams", ProviderName);
            lock (Store)
                return Rows(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Begin("AS_RowRequest", ProviderName, Row, RequestType);
            lock (Store)
                return Rows(ProviderName)[Convert.ToInt32(Row)];
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Begin("AS_Execute", ProviderName, CommandText);
            if (CommandText != "DELETE")
                throw new FaultException("Comando no soportado: " + CommandText);
            lock (Store)
                Rows(ProviderName).Clear();
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Begin("Generic", pDataIN);
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataOUT.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Begin("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Begin("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Begin("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Begin("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Begin("AsignaEmpresa", "empresa de la sesión: " + pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            String statement = (String)pDataIN[0];
            Begin("EjecutarSQL", statement);
            const String select = "SELECT * FROM ";
            pDataOUT = new object[0];
            pStError = "";
            if (!statement.StartsWith(select))
            {
                pStError = "Sentencia no soportada: " + statement;
                return 1;
            }
            List<String> rows;
            lock (Store)
                if (Store.TryGetValue(statement.Substring(select.Length), out rows))
                    pDataOUT = rows.ToArray<object>();
            return 0;
        }
    }
}
