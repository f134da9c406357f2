/*
 * Exposes a WCF service to COM callers: each method forwards its call to the service channel held
 * in com, turning COM variants into the object[] shapes the contract expects and turning errors
 * into COMException. Set_Appserver must run before any other call, because it builds that channel.
 * ProgramLogin keeps its input array so that InicializaServer can rebuild the channel and log in
 * again with the same data. On a CommunicationException, the AS_ data calls other than AS_Execute,
 * and EjecutarSQL, reconnect this way and repeat the call once, while the remaining methods only
 * report the failure. Dispose closes the channel, or aborts it if it has faulted.
 */
using Midas;
using KNmRiretBD.ServiceReference;
using KactusDiscovery;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KNmRiretBD
{
    /// <summary>
    /// AutoDual gives COM clients a dual interface generated from the class, so the IAppServer and
    /// IKNmRiret members can be called by name or through the vtable.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KNmRiretBD.KNmRiret")]
    [Guid("29500CDF-7280-4A70-8A7A-32A2635463E7")]
    public class KNmRiret : IKNmRiret, IAppServer, IDisposable
    {
        /// <summary>
        /// Shown to the COM caller after the exception's type name when a call times out or, in the
        /// non-retrying methods, loses its connection. The methods from BuscarFechaServidor on
        /// insert two spaces between the type name and this text, while the earlier ones insert
        /// none.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Stays null until Set_Appserver runs, and every forwarding method uses it without a
        /// check. InicializaServer replaces it during a retry.
        /// </summary>
        KNmRiretBD.ServiceReference.IKNmRiretWCF com = null;

        /// <summary>
        /// COM creates the object through its ProgId, which needs this public parameterless
        /// constructor. All setup happens later, in Set_Appserver.
        /// </summary>
        public KNmRiret()
        {
        }

        /// <summary>
        /// Reconnects and logs in again, using only state stored by earlier calls: g_valueA and
        /// g_valueB from Set_Appserver, and g_data_in from ProgramLogin.
        /// </summary>
        void InicializaServer()
        {
            // Set_Appserver aborts the broken channel and installs a fresh one in com before the
            // login is replayed on it.
            Set_Appserver(g_valueA, g_valueB);
            // The login data replayed here is the array from the last ProgramLogin call. A return
            // of 1 means the login was refused, and that becomes a COMException carrying the
            // server's text. A connection failure during this login returns 1 as well, with the
            // transport's text.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
            return;
        }


        #region Implementación de IKNmRiret

        /// <summary>
        /// Set by ProgramLogin before it calls the service, so a later login, even a failed one,
        /// replaces what InicializaServer replays.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// The output and the error text of a replayed login land in these two fields and are
        /// overwritten on each reconnect.
        /// </summary>
        private Object g_data_out;
        private String g_Txterror;

        /// <summary>
        /// Kept so that a reconnect builds its channel from the same two values as the first
        /// connection.
        /// </summary>
        private String g_valueA;
        private String g_valueB;

        public void Set_Appserver(String valueA, String valueB)
        {
            // The values are stored before the channel is built, so InicializaServer always reuses
            // the last pair passed in.
            g_valueA = valueA;
            g_valueB = valueB;
            // A new channel is built on each call. The previous one is aborted, so that its
            // connection is released.
            ServiceWrapper<IKNmRiretWCF> _client = new ServiceWrapper<IKNmRiretWCF>(valueA, valueB);
            // On the first call there is no earlier channel, so nothing is aborted.
            if (com != null)
                ((System.ServiceModel.IClientChannel)(com)).Abort();
            com = _client.Channel;
        }
        // Funciones estándar de paquete AppServer

        public Object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)
        {
            try
            {
                Object fnOut = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is replaced by DBNull.Value, so the COM caller receives a null
                // variant instead of an empty one.
                if (fnOut == null)
                    return DBNull.Value;
                return (fnOut);
            }
            catch (FaultException ex)
            {
                // A service fault carries the server's own message, which is passed on without a
                // type name.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                // Reconnects and sends the same delta once more. An exception from this second
                // attempt is not caught by the sibling handlers, so it reaches the caller
                // unwrapped.
                InicializaServer();
                Object fnOut = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (fnOut == null)
                    return DBNull.Value;
                return fnOut;                
            }
            catch (TimeoutException ex)
            {
                // A timeout is not retried: the server may already have applied the delta.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Any other error is reported as the exception's full type name with the message
                // appended directly.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Reads records from a provider. Its inputs are normalised first, because the contract
        /// takes an object array: a null CommandText becomes "", DBNull Params becomes "", and a
        /// Params value that is not already an array is wrapped in a one-element array.
        /// </summary>
        public Object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object Params, ref Object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            if (Params is System.DBNull)
                Params = "";

            // For example, a Params value of DBNull reaches the service as [""], and a value of 5
            // reaches it as [5].
            Object[] PARAMS;

            if ((Params is Object[]) & !(Params is System.DBNull))
                PARAMS = (Object[])Params;
            else
            {
                PARAMS = new Object[1];
                PARAMS[0] = Params;
            }

            try
            {
                Object fnOut = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref PARAMS, ref OwnerData);
                // After the call, the caller's Params is set to "", so any array the service
                // returns through PARAMS is not passed back.
                Params = "";
                return fnOut;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                InicializaServer();
                Object fnOut = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref PARAMS, ref OwnerData);
                Params = "";
                return fnOut;
            }
            catch (TimeoutException excep)
            {
                // Unlike the other AS_ methods, a timeout here also reconnects and reads again.
                InicializaServer();
                Object fnOut = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref PARAMS, ref OwnerData);
                Params = "";
                return fnOut;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_DataRequest(String ProviderName, Object Data)
        {
            // Declared outside the try, so the retry in the CommunicationException handler sends
            // the same array.
            Object[] iData = null;
            try
            {
                // DBNull becomes [""]. Any other value must already be an object array; if it is
                // not, the cast throws and the last handler turns that into a COMException.
                if (!(Data is System.DBNull))
                    iData = (Object[])Data;
                else
                {
                    iData = new Object[1];
                    iData[0] = "";
                }

                return(com.AS_DataRequest(ProviderName, iData));
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                InicializaServer();
                return (com.AS_DataRequest(ProviderName, iData));
            }
            catch (TimeoutException excep)
            {
                throw new COMException(excep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_GetProviderNames()
        {
            try
            {
                // Takes no arguments, so after a reconnect the call is simply repeated.
                return (com.AS_GetProviderNames());
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                InicializaServer();
                return (com.AS_GetProviderNames());
            }
            catch (TimeoutException excep)
            {
                throw new COMException(excep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                // OwnerData is passed by reference both on the first call and on the retry.
                return (com.AS_GetParams(ProviderName, ref OwnerData));
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                InicializaServer();
                return (com.AS_GetParams(ProviderName, ref OwnerData));
            }
            catch (TimeoutException excep)
            {
                throw new COMException(excep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            try
            {
                // Row is passed to the service as received, without the array conversion the other
                // methods apply.
                return (com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData));
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                InicializaServer();
                return (com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData));
            }
            catch (TimeoutException excep)
            {
                throw new COMException(excep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                // No retry is made here: every failure, a lost connection included, is reported to
                // the caller.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
                return;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                // A connection failure passes on only its own message, without a type name or the
                // idle-timeout text.
                throw new COMException(excep.Message);
            }
            catch (TimeoutException excep)
            {
                throw new COMException(excep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// The return code comes from the service; the interface defines 1 as failure. Connection
        /// problems also return 1 instead of throwing, which lets InicializaServer report them as a
        /// COMException carrying the transport's text.
        /// </summary>
        public Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // Input that is not an object array makes this cast throw, and the last handler
                // reports only the message.
                Object[] lData = (Object[])p_data_in;
                Object[] p_data_out_pro;
                int returned = com.ProgramLogin(lData, out p_data_out_pro, out p_txtError);
                p_data_out = p_data_out_pro;
                return (returned);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                // A connection failure or timeout is not thrown. The method returns 1, the failure
                // code, with the message in p_txtError.
                p_data_out = 0;
                p_txtError = excep.Message;
                return 1;
            }
            catch (TimeoutException excep)
            {
                p_data_out = 0;
                p_txtError = excep.Message;
                return 1;
            }
            catch (Exception ex)
            {
                // Unlike most methods, this handler leaves out the exception's type name.
                throw new COMException(ex.Message);
            }
        }



        /// <summary>
        /// The DBNull substitution and the cast run before the try block, so errors from them are
        /// not turned into COMException.
        /// </summary>
        public Int32 Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] lData;
            if (pDataIN is System.DBNull)
            {
                lData = new Object[1];
                lData[0] = "";
            }
            else
                lData = (Object[])pDataIN;

            try
            {
                Object[] lData_out;
                Int32 returned = com.Generic(lData, out lData_out);
                pDataOUT = lData_out;
                return (returned);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                // Generic makes no reconnect attempt; a lost connection and a timeout give the
                // same idle-timeout message.
                throw new COMException(excep.GetType().FullName + Message);
            }
            catch (TimeoutException excep)
            {
                throw new COMException(excep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                // Returns the server's date and time, not the local clock. A failure is reported
                // and not retried.
                return com.BuscarFechaServidor();
            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                throw new COMException(excep.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException excep)
            {
                throw new COMException(excep.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Forwards the code unchanged; null handling is left to the service.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                throw new COMException(excep.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException excep)
            {
                throw new COMException(excep.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The program array must arrive as an object array; the result array comes back
                // through pDataOUT.
                object[] lArrPrograma = (Object[])pArrPrograma;
                object[] lData;
                com.BuscarPathProgramaArreglo(lArrPrograma, pStParams, pStTipUsua, pStCodUsua, out lData);
                pDataOUT = lData;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                throw new COMException(excep.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException excep)
            {
                throw new COMException(excep.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The service's return value is passed through to the caller without
                // interpretation.
                object[] lData = (Object[])pDataIN;
                int lRetorna = com.GenerarRMT(lData);
                return lRetorna;
            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                throw new COMException(excep.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException excep)
            {
                throw new COMException(excep.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                // The input must be an object array; any other value ends in a COMException from
                // the last handler.
                Object[] lData = (Object[])pDataIN;
                com.AsignaEmpresa(lData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                throw new COMException(excep.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException excep)
            {
                throw new COMException(excep.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] lData = (Object[])pDataIN;
                object[] lData_out;
                // pStError is filled by the service and passed straight back to the caller.
                int lRetorna = com.EjecutarSQL(lData, out lData_out, out pStError);
                pDataOUT = lData_out;
                return lRetorna;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException excep)
            {
                // Reconnects and recasts the same input, then runs the statements again. The
                // second result replaces any output from the failed attempt.
                InicializaServer();
                object[] lData = (Object[])pDataIN;
                object[] lData_out;
                int lRetorna = com.EjecutarSQL(lData, out lData_out, out pStError);
                pDataOUT = lData_out;
                return lRetorna;
            }
            catch (TimeoutException excep)
            {
                // A timeout is not retried: the statements may already have run on the server.
                throw new COMException(excep.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }



        #endregion





        #region IDisposable Members

        // Debe liberar explícitamente al referencia del canal generada de forma automática

        public void Dispose()
        {
            // Dispose does nothing if Set_Appserver never ran.
            if (com != null)
            {
                // A faulted channel cannot be closed gracefully, because Close throws in that
                // state, so it is aborted instead.
                if (((System.ServiceModel.IClientChannel)(com)).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)(com)).Abort();
                }
                else
                {
                    ((System.ServiceModel.ICommunicationObject)(((System.ServiceModel.IClientChannel)(com)))).Close();
                }
            }
        }
        void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
