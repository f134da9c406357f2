using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using AppServer;
using KNmRiretBD;
using Xunit;

namespace KNmRiretBD.Tests
{
    // Each test plays the COM client against the stand-in app server, hosted here on a free port.
    public class KNmRiretTests : IDisposable
    {
        /// <summary>
        /// The message carries this text when a call fails after the server lost its session and
        /// the call is not retried.
        /// </summary>
        const String Inactividad = "El tiempo de inactividad ha sido superado";
        readonly Int32 port;
        AppServerHost host;
        readonly KNmRiret riret = new KNmRiret();

        public KNmRiretTests()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The listener is stopped so that the host can bind the port it found.
            listener.Stop();
            // Only the pair ana and clave logs in on this host.
            host = AppServerHost.Start(port, "ana", "clave");
        }

        public void Dispose()
        {
            // Abort closes the host at once, without waiting for open sessions to end.
            host.Abort();
        }

        Int32 Connect(String password, out Object output, out String error)
        {
            riret.Set_Appserver("127.0.0.1", port.ToString());
            return riret.ProgramLogin(new Object[] { "ana", password }, out output, out error);
        }

        void Connect()
        {
            Object output;
            String error;
            // ProgramLogin gives 0 on success.
            Assert.Equal(0, Connect("clave", out output, out error));
        }

        void Restart(String password)
        {
            host.Abort();
            host = AppServerHost.Start(port, "ana", password);
        }

        void Apply(String provider, String text)
        {
            Int32 errors;
            Object owner = "";
            Assert.Equal(DBNull.Value, riret.AS_ApplyUpdates(provider, Encoding.UTF8.GetBytes(text), 0, out errors, ref owner));
        }

        String Records(String provider, Int32 count, ref Object parameters, out Int32 recsOut)
        {
            Object owner = "";
            return Encoding.UTF8.GetString((byte[])riret.AS_GetRecords(provider, count, out recsOut, 0, null, ref parameters, ref owner));
        }

        [Fact]
        public void CallBeforeSetAppserverIsCOMException()
        {
            Object output;
            // This client never had Set_Appserver called on it.
            Assert.Throws<COMException>(() => new KNmRiret().Generic(new Object[] { "a" }, out output));
        }

        [Fact]
        public void LoginChecksThePair()
        {
            Object output;
            String error;
            Assert.Equal(0, Connect("clave", out output, out error));
            // On success the output holds just the user name; a wrong password gives 1 and the
            // server's text.
            Assert.Equal(new Object[] { "ana" }, output);
            Assert.Equal(1, Connect("otra", out output, out error));
            Assert.Equal("Usuario o clave no válidos", error);
        }

        [Fact]
        public void AppliedRowsComeBackAsRecords()
        {
            Connect();
            // Each test uses its own provider name, as the store outlives every host and is shared
            // by all tests in the process.
            Apply("RECORDS", "uno\ndos\n");
            Object parameters = DBNull.Value;
            Int32 recsOut;
            // Count -1 gives both rows, so recsOut is 2; Params goes in as DBNull.Value and comes
            // back as an empty string.
            Assert.Equal("uno\ndos\n", Records("RECORDS", -1, ref parameters, out recsOut));
            Assert.Equal(2, recsOut);
            Assert.Equal("", parameters);
            // Count 1 takes only the first row, "uno\n", and recsOut becomes 1.
            Assert.Equal("uno\n", Records("RECORDS", 1, ref parameters, out recsOut));
            Assert.Equal(1, recsOut);
        }

        [Fact]
        public void ProviderNamesParamsAndRowRequest()
        {
            Connect();
            Apply("NOMBRES", "uno\ndos\n");
            Object owner = "";
            // This asserts Contains rather than Equal, since providers from other tests may also
            // be listed.
            Assert.Contains("NOMBRES", ((String)riret.AS_GetProviderNames()).Split('\n'));
            Assert.Equal(2, riret.AS_GetParams("NOMBRES", ref owner));
            // Row indexes start at 0, so row 1 is the second row, "dos".
            Assert.Equal("dos", riret.AS_RowRequest("NOMBRES", 1, 0, ref owner));
        }

        [Fact]
        public void DataRequestSendsDBNullAsEmptyAndRefusesAScalar()
        {
            Connect();
            // DBNull.Value reaches the server as an empty array, which joins to ""; a scalar such
            // as 5 fails with a COMException whose message names InvalidCastException.
            Assert.Equal("", riret.AS_DataRequest("DATOS", DBNull.Value));
            COMException error = Assert.Throws<COMException>(() => riret.AS_DataRequest("DATOS", 5));
            Assert.Contains("InvalidCastException", error.Message);
        }

        [Fact]
        public void ExecuteDeletesAndReportsTheServersText()
        {
            Connect();
            Apply("BORRAR", "uno\n");
            Object parameters = "", owner = "";
            riret.AS_Execute("BORRAR", "DELETE", ref parameters, ref owner);
            // DELETE empties the provider, so its count drops to 0.
            Assert.Equal(0, riret.AS_GetParams("BORRAR", ref owner));
            COMException error = Assert.Throws<COMException>(() => riret.AS_Execute("BORRAR", "VACIAR", ref parameters, ref owner));
            // The COMException message is exactly the server's fault text.
            Assert.Equal("Comando no soportado: VACIAR", error.Message);
        }

        [Fact]
        public void ProgramCalls()
        {
            Connect();
            Object output;
            // Generic returns the inputs reversed and gives their count, here 2.
            Assert.Equal(2, riret.Generic(new Object[] { "a", "b" }, out output));
            Assert.Equal(new Object[] { "b", "a" }, output);
            // Server and test run in one process on one clock, so a one-minute window is enough.
            Assert.InRange(riret.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            riret.ActualizarSalidas("PROG");
            riret.BuscarPathProgramaArreglo(new Object[] { "nomina" }, "", "U", "ana", out output);
            Assert.Equal(new Object[] { "nomina.exe" }, output);
            Assert.Equal(3, riret.GenerarRMT(new Object[] { 1, 2, 3 }));
            riret.AsignaEmpresa(new Object[] { "EMP01" });
        }

        [Fact]
        public void EjecutarSQLSelectsAndRefuses()
        {
            Connect();
            Apply("SQL", "uno\n");
            Object output;
            String error;
            // The text after "SELECT * FROM " is read as a provider name.
            Assert.Equal(0, riret.EjecutarSQL(new Object[] { "SELECT * FROM SQL" }, out output, out error));
            Assert.Equal(new Object[] { "uno" }, output);
            // Any other statement gives 1, the server's text and no rows.
            Assert.Equal(1, riret.EjecutarSQL(new Object[] { "DROP SQL" }, out output, out error));
            Assert.Equal("Sentencia no soportada: DROP SQL", error);
        }

        // Under Mono, the first call on a connection that the server dropped fails with a
        // TimeoutException; a call that does not reconnect leaves that channel broken. An update
        // or SQL that times out is not sent again, as the server may already have run it.
        [Fact]
        public void LostSessionLogsInAgainForSomeCalls()
        {
            Connect();
            Apply("SESION", "uno\n");
            // The restart drops the session, so Generic fails with the inactivity text and the
            // client must Connect again.
            Restart("clave");
            Object output;
            String error;
            Assert.Contains(Inactividad, Assert.Throws<COMException>(() => riret.Generic(new Object[] { "a" }, out output)).Message);
            Connect();
            Restart("clave");
            // BuscarFechaServidor also fails rather than logging in again.
            Assert.Contains(Inactividad, Assert.Throws<COMException>(() => riret.BuscarFechaServidor()).Message);
            Connect();
            Restart("clave");
            Object parameters = DBNull.Value;
            Int32 recsOut;
            // AS_GetRecords logs in again by itself after the drop and still reads "uno\n" from
            // the static store.
            Assert.Equal("uno\n", Records("SESION", -1, ref parameters, out recsOut));
            Restart("clave");
            // EjecutarSQL fails with the inactivity text, as the update below does.
            Assert.Contains(Inactividad, Assert.Throws<COMException>(() => riret.EjecutarSQL(new Object[] { "SELECT * FROM SESION" }, out output, out error)).Message);
            Connect();
            Restart("clave");
            Assert.Contains(Inactividad, Assert.Throws<COMException>(() => Apply("SESION", "dos\n")).Message);
            Connect();
            Restart("nueva");
            // The host now expects "nueva", so the automatic login with "clave" fails and its
            // error text becomes the message.
            Assert.Equal("Usuario o clave no válidos", Assert.Throws<COMException>(() => Records("SESION", -1, ref parameters, out recsOut)).Message);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            Connect();
            riret.Dispose();
            Object output;
            // After Dispose, calls raise a COMException.
            Assert.Throws<COMException>(() => riret.Generic(new Object[] { "a" }, out output));
        }
    }
}
