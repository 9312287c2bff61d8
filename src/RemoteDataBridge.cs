/*
 * Exposes a remote data service to COM clients: the class implements Midas.IAppServer plus a set
 * of extra operations and forwards each call to a WCF channel of IRemoteDataService. Set_Appserver
 * must run first, because it stores the host and port and creates the channel every other call
 * uses. ProgramLogin keeps its input in g_data_in so that InicializaServer can rebuild the channel
 * and log in again with the same data. Some operations then repeat a call once after a
 * communication failure, and some also after a timeout. All other failures reach the COM client as
 * COMException.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using Midas;

namespace RemoteDataAccess
{
    /// <summary>
    /// COM clients identify this interface by its fixed Guid, so changing the Guid or the member
    /// order or signatures breaks registered early-bound clients.
    /// </summary>
    [Guid("1397FCF2-BCC3-4D63-8609-37507C92580A")]
    [ComVisible(true)]
    public interface IRemoteDataBridge
    {
        
        /// <summary>
        /// Must be called before any other member, since it creates the channel they all use.
        /// </summary>
        void Set_Appserver(string host, string port);
        /// <summary>
        /// Returns 1 both when the service reports a failed login and when the call could not reach
        /// the service; p_txtError then carries the reason.
        /// </summary>
        int ProgramLogin(object p_data_in,  out object p_data_out, out string p_txtError);
        /// <summary>
        /// A DBNull input is sent as a one-element array holding an empty string; any other input
        /// must be an object[].
        /// </summary>
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
       
    }
    /// <summary>
    /// AutoDual exposes the class's own public members as a dual interface, so reordering or
    /// changing them alters the layout early-bound COM clients depend on.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("CE27B6B2-124F-423B-B474-2EA93FB5831D")]
    [ProgId("KNmRcpRSBD.KNmRcpRS")]
    public class RemoteDataBridge : Midas.IAppServer, System.IDisposable, IRemoteDataBridge
    {
        /// <summary>
        /// COM creation needs this parameterless constructor. No channel exists until Set_Appserver
        /// is called.
        /// </summary>
        public RemoteDataBridge()
        { }
        /// <summary>
        /// Rebuilds the channel from the stored host and port, then repeats the last login with the
        /// input ProgramLogin saved. Callers invoke it only from their communication or timeout
        /// handlers, just before repeating the failed call once.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // A return of 1 is taken as a failed login and raised as a COM error carrying the
            // service's text. ProgramLogin turns communication and timeout failures into a return
            // of 1 too, so the retried call does not run without a login.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        /// <summary>
        /// The channel proxy shared by every operation. The contract requires a session, so each
        /// new channel is a new session, and InicializaServer always follows a reconnect with a
        /// login.
        /// </summary>
        private ServiceReference.IRemoteDataService com;

        /// <summary>
        /// Input of the most recent ProgramLogin call. It is stored even when that login fails, and
        /// InicializaServer replays it.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Receives the error text of the replayed login, which becomes the COMException message
        /// when that login returns 1.
        /// </summary>
        private string g_Txterror;

        /// <summary>
        /// User-facing text saying the idle time was exceeded and asking the user to log in again.
        /// It is appended after the exception type name when a communication or timeout failure is
        /// reported instead of retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Host and port kept so InicializaServer can reconnect without the caller passing them
        /// again.
        /// </summary>
        private string g_host;
        private string g_port;


        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // Each call aborts the previous channel, builds a new one and replaces the field. After
            // this, every operation and Dispose use only the newest channel.
            if (com != null) ((IClientChannel)com).Abort();
            com = new ServiceWrapper<ServiceReference.IRemoteDataService>(host, port).Channel;
        }

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Does nothing when Set_Appserver was never called. The field is not cleared, so the
        /// closed or aborted channel stays in com.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                // Close on a faulted WCF channel throws, so a faulted channel is aborted instead,
                // as is one whose Close fails.
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                    return;
                }
                try
                {
                    channel.Close();
                }
                catch (CommunicationException)
                {
                    channel.Abort();
                }
                catch (TimeoutException)
                {
                    channel.Abort();
                }
            }
        }

        /// <summary>
        /// Retries once after both communication failures and timeouts. A null result is returned
        /// as DBNull, which COM receives as a null variant rather than an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ret == null) return System.DBNull.Value; else return ret;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The reconnect and the repeated call sit outside the try, so a second failure
                // leaves the method as the raw exception, or as the COMException from
                // InicializaServer when the re-login fails.
                InicializaServer();
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ret == null) return System.DBNull.Value; else return ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ret == null) return System.DBNull.Value; else return ret;
            }
            catch (Exception ex)
            {
                // The type name and message are joined with no separator, for example
                // "System.InvalidCastExceptionSpecified cast is not valid."
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Params may be a single value, an object[], or DBNull. Each form is turned into an array,
        /// because the service contract takes object[] by reference.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count,
            out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            // A DBNull Params becomes "" and is then wrapped, so the service receives { "" }. A
            // scalar such as 5 becomes { 5 }, and an object[] is passed unchanged.
            if (Params is System.DBNull) Params = "";

            object[] obj_Params;
            if (Params is object[])
                obj_Params = (object[])Params;
            else
            {
                obj_Params = new object[1];
                obj_Params[0] = Params;
            }
            try
            {

                // The service may update obj_Params through ref, but on success Params is
                // overwritten with "" for the caller, so updated parameters are not handed back.
                // OwnerData and RecsOut do come back.
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj_Params, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj_Params, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj_Params, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (Exception ex)
            {
                // Unlike the communication and timeout handlers, this path adds no retry. Errors
                // such as a failed cast of the result are reported with the exception type name.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);  // Propagate an exception
            }

        }

        /// <summary>
        /// Retries only after a communication failure. A timeout is reported with the inactivity
        /// message instead.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] obj_Params;

            // Data must be DBNull or an object[]. This cast runs before the try, so any other type
            // raises InvalidCastException to the caller directly rather than as a COMException.
            if (!(Data is System.DBNull)) obj_Params = (object[])Data;
            else
            {
                obj_Params = new object[1];
                obj_Params[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, obj_Params);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, obj_Params);
            }
            catch (TimeoutException ex)
            {
                // Timeouts are not retried here, unlike AS_ApplyUpdates and AS_GetRecords.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);  // Propagate an exception
            }

        }

        /// <summary>
        /// Follows the same pattern as AS_DataRequest: one retry after a communication failure, and
        /// the inactivity message for a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);  // Propagate an exception
            }

        }

        /// <summary>
        /// Passes OwnerData through by reference. The repeated call sends it again as it stood
        /// before the failed attempt, because a failed call does not update it.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);  // Propagate an exception
            }

        }

        /// <summary>
        /// Row is forwarded without conversion, as the contract takes it as object. The retry rules
        /// match AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row,
            int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);  // Propagate an exception
            }

        }
        /// <summary>
        /// Never retries. A communication failure is reported with the exception's own message, and
        /// a timeout with the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText,
            ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);  // Propagate an exception
            }

        }
        /// <summary>
        /// Never throws for communication failures or timeouts and never retries, because
        /// InicializaServer calls it and reads its return value. Any return value the service
        /// gives, other than those failures, is passed through unchanged.
        /// </summary>
        public int ProgramLogin(object p_data_in,  out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so even input that fails is what a later
                // reconnect replays.
                g_data_in = p_data_in;
                // A non-array input raises InvalidCastException here. That lands in the last
                // handler and is reported with its message only, without the type name.
                object[] dataIN = (object[])p_data_in;
                object[] dataOUT;
                int retorno = com.ProgramLogin(dataIN, out dataOUT, out p_txtError);
                p_data_out = dataOUT;
                return retorno;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // On a failure to reach the service, the out data is a boxed 0 rather than an
                // array, and the caller sees a return of 1 as for a rejected login.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                // Unlike the other members, this handler reports only the message, without the
                // exception type name.
                throw new System.Runtime.InteropServices.COMException(ex.Message);  // Propagate an exception
            }

        }
        /// <summary>
        /// Never retries. Both communication failures and timeouts are reported with the inactivity
        /// message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] dataIN;
            if (pDataIN is System.DBNull)
            {
                dataIN = new object[1];
                dataIN[0] = "";
            }
            else dataIN = (object[])pDataIN;

            try
            {
                object[] dataOUT;
                int retorno = com.Generic(dataIN, out dataOUT);
                pDataOUT = dataOUT;
                return retorno;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);  // Propagate an exception
            }
        }
        /// <summary>
        /// Never retries. From here on, messages put two spaces between the exception type name and
        /// the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);  // Propagate an exception
            }
        }
        /// <summary>
        /// Never retries. Reports communication failures and timeouts alike with the inactivity
        /// message.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);  // Propagate an exception
            }

        }
        /// <summary>
        /// pArrPrograma must be an object[]. The cast is inside the try, so a wrong type surfaces
        /// as a COMException naming InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
            string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] dataIN = (object[])pArrPrograma;
                object[] dataOUT;
                com.BuscarPathProgramaArreglo(dataIN, pStParams, pStTipUsua, pStCodUsua, out dataOUT);
                pDataOUT = dataOUT;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);  // Propagate an exception
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);  // Propagate an exception
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);  // Propagate an exception
            }
        }
        /// <summary>
        /// Never retries. Returns the service's integer result unchanged.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] dataIN = (object[])pDataIN;
                return com.GenerarRMT(dataIN);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);  // Propagate an exception
            }

        }
        /// <summary>
        /// Never retries. A wrong input type is reported like any other unexpected exception.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] dataIN = (object[])pDataIN;
                com.AsignaEmpresa(dataIN);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);  // Propagate an exception
            }
        }
        /// <summary>
        /// Retries once after both communication failures and timeouts, like AS_ApplyUpdates and
        /// AS_GetRecords.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] dataIN = (object[])pDataIN;
                object[] dataOUT;
                int retorno = com.EjecutarSQL(dataIN, out dataOUT, out pStError);
                pDataOUT = dataOUT;
                return retorno;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The cast is repeated because dataIN from the try block is out of scope here.
                // pStError is assigned only by the repeated call.
                object[] dataIN = (object[])pDataIN;
                object[] dataOUT;
                int retorno = com.EjecutarSQL(dataIN, out dataOUT, out pStError);
                pDataOUT = dataOUT;
                return retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] dataIN = (object[])pDataIN;
                object[] dataOUT;
                int retorno = com.EjecutarSQL(dataIN, out dataOUT, out pStError);
                pDataOUT = dataOUT;
                return retorno;
            }
            catch (Exception ex)
            {
                // A failure in the repeated calls above is not caught here, because they run
                // inside other catch blocks.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);  // Propagate an exception
            }
        }
    }
}
