/*
 * Exposes a remote service to COM clients through a COM-visible class. Each public method turns
 * the variant-style object argument into the object[] the channel expects, forwards the call over
 * the channel held in com, and converts WCF failures into COMException. Set_Appserver must run
 * first, because it stores the protocol and URL and opens that channel. ProgramLogin saves the
 * login data it receives. InicializaServer then replays Set_Appserver and ProgramLogin with the
 * saved values to rebuild the channel before a retried call. Which methods retry, and on which
 * failures, differs from method to method.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KNmLicccBD
{
    /// <summary>
    /// AutoDual generates a class interface with both dispatch and vtable entries for every public
    /// member. The ProgId lets COM clients create the object by name, and the Guid fixes the class
    /// identity under which it is registered.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.AutoDual), GuidAttribute("890C2DD1-BE73-467C-A124-C9314CB58490"),
    ComVisibleAttribute(true),
    ProgId("KNmLicccBD.KNmLiccc")]
    public class KNmLiccc : IKNmLiccc, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Appended after an exception's type name in the COMException raised for timeouts, and in
        /// several methods for transport failures. For example, a timeout in AS_GetProviderNames
        /// yields System.TimeoutException followed directly by this sentence, with no separator.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        //Objeto con referencia al servidor
        KNmLicccBD.ServiceReference.ILicensingService com;

        /// <summary>
        /// Input of the most recent ProgramLogin call; InicializaServer passes it back to
        /// ProgramLogin after reconnecting, so a retry logs in again with that same data.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Output and error text of the re-login done by InicializaServer; g_Txterror becomes the
        /// COMException message when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Protocol and URL from the last Set_Appserver call, reused by InicializaServer to open a
        /// replacement channel.
        /// </summary>
        private string g_protocolo;
        private string g_url;

        public KNmLiccc()
        {

        }

        /// <summary>
        /// Reconnects and logs in again from the saved fields, which stay null until Set_Appserver
        /// and ProgramLogin have each run once. Only a login result of 1 raises a COMException
        /// here. A transport failure or timeout inside ProgramLogin returns 0, so InicializaServer
        /// returns normally and the caller's retry goes ahead on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_protocolo, g_url);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string protocolo, string url)
        {
            //Utilizado para pasar parametros de conexion
            g_protocolo = protocolo;
            g_url = url;

            // The previous channel is ended first, so a reconnect leaves no open session behind.
            Dispose();
            // The new channel replaces the ended one in com and serves every later call until the
            // next Set_Appserver, including the ones made through InicializaServer.
            com = new ServiceWrapper<ServiceReference.ILicensingService>(protocolo, url).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #region IAppServer Members
        /// <summary>
        /// Metodo utilizado para generar actualizaciones a las base de datos.
        /// </summary>
        /// <param name="ProviderName">Nombre de la conexion</param>
        /// <param name="Delta">Los datos a procesar</param>
        /// <param name="MaxErrors"> Cantidad de error a procesar</param>
        /// <param name="ErrorCount">Cantidad de errores encontrador</param>
        /// <param name="OwnerData">Datos Propietario</param>
        /// <returns></returns>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // On a communication failure the call is retried once on a fresh channel; a timeout is
            // not, as the server may already have applied the delta.
            // Faults from the service are passed on without a retry.
            try
            {
                // Delta and OwnerData cross the wire as object, which works for arrays because the
                // contract declares object[] as a known type.
                object pReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is returned as DBNull.Value, which COM interop marshals as a null
                // variant, so the COM caller gets an explicit null rather than an empty variant.
                if (pReturn == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return pReturn;
                }

            }
            catch (FaultException e)
            {
                // This clause must stay ahead of the CommunicationException one because
                // FaultException derives from CommunicationException; placed after it, service
                // faults would trigger a reconnect and a second attempt.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // The second attempt runs outside any try. A second failure therefore reaches the
                // COM caller as the original exception type, and so does a COMException from a
                // failed re-login.
                InicializaServer();

                object pReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (pReturn == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return pReturn;
                }
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + this.Message);
            }
            catch (System.Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }

        }

        /// <summary>
        /// Metodo para generar consultas que retornan datos
        /// </summary>
        /// <param name="ProviderName">Nombre de la cadena de conexion del Provider</param>
        /// <param name="Count">Cantidad de resultados regatidos</param>
        /// <param name="RecsOut">Correspondiente a los registros de salida</param>
        /// <param name="Options">Opciones de consultas</param>
        /// <param name="CommandText">Comandos de la consulta</param>
        /// <param name="Params">Parametros que se quiere enviar</param>
        /// <param name="OwnerData">Datos Propietarios</param>
        /// <returns></returns>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text is sent as an empty string.
            if (CommandText == null)
                CommandText = "";

            // DBNull, which COM interop produces for a null variant, is replaced by an empty
            // string, which the next step then wraps in a one-element array.
            if (Params is System.DBNull)
                Params = "";

            object[] pArrayParams;


            // The service takes an object[], so an array is passed through unchanged and any other
            // value is wrapped. For example, Params = "01" becomes { "01" }, and DBNull becomes {
            // "" }.
            if (Params is object[])
            {

                pArrayParams = (object[])Params;

            }
            else
            {
                pArrayParams = new object[1];
                pArrayParams[0] = Params;
            }


            try
            {
                object pReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pArrayParams, ref OwnerData);
                // After a successful call the caller's Params is set to an empty string. Values
                // the service returns through the ref array pArrayParams are not handed back to
                // the COM caller.
                Params = "";

                return pReturn;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
               
                object pReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pArrayParams, ref OwnerData);
                Params = "";

                return pReturn;
            }
            catch (TimeoutException)
            {
                // Unlike the other AS_ methods, this one also reconnects and repeats the query on
                // a timeout, using the same pArrayParams built before the first attempt.
                InicializaServer();

                object pReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pArrayParams, ref OwnerData);
                Params = "";

                return pReturn;
            }
            catch (System.Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }

        }

        /// <summary>
        /// Metodo para ejecutar comandos en la base de datos, este metodo fue reemplazado por AsExecute
        /// </summary>
        /// <param name="ProviderName">Nombre de la cadena de conexion del Provider</param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pArrayParams = null;

            try
            {
                // Any Data that is not DBNull must be an object[]. Another type fails this cast
                // inside the try and comes out of the last catch as a COMException naming
                // InvalidCastException.
                if (!(Data is System.DBNull))
                {
                    pArrayParams = (object[])Data;
                }
                else
                {
                    pArrayParams = new object[1];
                    pArrayParams[0] = "";
                }

                return com.AS_DataRequest(ProviderName, pArrayParams);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // pArrayParams was built before the failure, so the retry sends the same array
                // without converting Data again.
                return com.AS_DataRequest(ProviderName, pArrayParams);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + this.Message);
            }
            catch (System.Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Realiza consultas que devuelven los nombre de la cadena de Coomexion
        /// </summary>
        /// <returns></returns>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same retry shape as the other AS_ methods: one reconnect and one more attempt,
                // with nothing to rebuild because the call takes no arguments.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + this.Message);
            }
            catch (System.Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }

        }

        /// <summary>
        /// Devuelve un arreglo de parametros
        /// </summary>
        /// <param name="ProviderName">Nombre de la Cadena de conexion </param>
        /// <param name="OwnerData">Datos propietarios</param>
        /// <returns>Retorna parametros</returns>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // The retry sends OwnerData as it stood when the first call failed.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + this.Message);

            }
            catch (System.Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Metodo para traer los datos de una consulta
        /// 1 -Retorna Data mediante una clausula Where
        /// 2- Permite borrar una fila con una clausula Where
        /// 3- Permite actualizar una fila mediante los datos de entrada
        /// 4- Permite Insertar un registro
        /// 
        /// para 1: Ejemplo; Nombre de la Consulta (KNmListdatosempleadoDet) y el codigo del empleado (01)
        /// </summary>
        /// <param name="ProviderName">Nombre de la cadena de la conexion</param>
        /// <param name="Row">Data que se requiere realizar la consulta</param>
        /// <param name="RequestType">Tipo de Request </param>
        /// <param name="OwnerData">Datos Propietarios</param>
        /// <returns>Retorna los datos del registro solicitado</returns>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // RequestType and Row are forwarded unchanged on both attempts, so the wrapper
                // does not check them.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + this.Message);
            }
            catch (System.Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Metodo para ejecutar comandos en la base de datos.
        /// </summary>
        /// <param name="ProviderName">Nombre de la cadenade la conexion</param>
        /// <param name="CommandText">Comando SQL que se desea ejecutar</param>
        /// <param name="Params">Parametros </param>
        /// <param name="OwnerData">Datos Propietarios</param>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException Ex)
            {
                // Unlike the other AS_ methods, a transport failure here is not retried, and the
                // COMException carries only the exception's message.
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + this.Message);
            }
            catch (System.Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }




        #endregion

        
        /// <summary>
        /// Transport failures and timeouts do not throw here. They return 0, set p_data_out to a
        /// boxed 0 and put the exception message in p_txtError, so a result of 0 alone does not
        /// show whether the service was reached.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast, so even input that then fails the cast replaces the data
                // InicializaServer uses for later re-logins.
                g_data_in = p_data_in;
              
                object[] pDataIn = (object[])p_data_in;
                object[] pDataOut;
                int pReturn;

                // The service's out array is copied into the object out parameter so COM receives
                // it as a variant holding the array.
                pReturn = com.ProgramLogin(pDataIn, out pDataOut, out p_txtError);
                p_data_out = pDataOut;


                return pReturn;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException Ex)
            {
                p_data_out = 0;
                p_txtError = Ex.Message;
                return 0;
            }
            catch (TimeoutException Ex)
            {
                p_data_out = 0;
                p_txtError = Ex.Message;
                return 0;

            }
            catch (System.Exception Ex)
            {
                // Other failures, including input that is not an object[], become a COMException
                // carrying only the message, without the type name.
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
        }
        
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataIn;
            // DBNull input becomes { "" }. This conversion and the cast below run before the try,
            // so non-array input reaches the caller as InvalidCastException rather than as a
            // COMException.
            if (pDataIN is System.DBNull)
            {
                pDataIn = new object[1];
                pDataIn[0] = "";
            }
            else
            {
                pDataIn = (object[])pDataIN;
            }

            try
            {
                object[] pSalida;
                int pReturn = com.Generic(pDataIn, out pSalida);
                pDataOUT = pSalida;
                return pReturn;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                // Generic never reconnects; transport failures and timeouts are both reported with
                // the inactivity text.
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + this.Message);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + this.Message);
            }
            catch (System.Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }

        }
        
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException f)
            {
                // From here through AsignaEmpresa, no failure leads to a reconnect, and the type
                // name and text are joined by two spaces, as in System.TimeoutException followed
                // by two spaces and the inactivity text.
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + f.Message);
            }
        }


        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + f.Message);
            }

        }


        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // pArrPrograma must be an object[]; any other type ends in the last catch.
                object[] pDataIn = (object[])pArrPrograma;
                object[] pOut;


                com.BuscarPathProgramaArreglo(pDataIn, pStParams, pStTipUsua, pStCodUsua, out pOut);

                // The method returns nothing itself; its only result is the array copied into
                // pDataOUT.
                pDataOUT = pOut;
            }
            catch (FaultException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + f.Message);

            }

        }
        
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The int from the service is returned unchanged; a cast failure here is wrapped
                // like any other error.
                object[] pDataIn = (object[])pDataIN;

                return com.GenerarRMT(pDataIn);
            }
            catch (FaultException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + f.Message);

            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pDataIn = (object[])pDataIN;
                com.AsignaEmpresa(pDataIn);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + "  " + f.Message);
            }
        }

        /// <summary>
        /// Transport failures reconnect, log in again and run the SQL a second time. A timeout is
        /// reported with the inactivity message and not retried, as the SQL may already have run.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataIn = (object[])pDataIN;
                object[] pOut;
                int pReturn = com.EjecutarSQL(pDataIn, out pOut, out pStError);
                pDataOUT = pOut;


                return pReturn;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The input is cast again because the try block's locals are out of scope here.
                // The same array is resent once InicializaServer has logged in again.
                object[] pDataIn = (object[])pDataIN;
                object[] pOut;
                int pReturn = com.EjecutarSQL(pDataIn, out pOut, out pStError);
                pDataOUT = pOut;


                return pReturn;
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + this.Message);
            }
            catch (System.Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }


        }
        
        public int Procesar(Object pDataIn, out Object pDataOut, out String pStError)
        {
            try
            {
                object[] pData = (object[])pDataIn;
                object[] pOut;
                int pReturn = com.Procesar(pData, out pOut, out pStError);
                pDataOut = pOut;
                return pReturn;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException Ex)
            {
                // Like ProgramLogin, Procesar reports transport failures and timeouts through its
                // return value instead of throwing. It returns 0, sets pDataOut to a boxed 0 and
                // puts the message in pStError, and it never reconnects.
                pDataOut = 0;
                pStError = Ex.Message;
                return 0;
            }
            catch (TimeoutException Ex)
            {
                pDataOut = 0;
                pStError = Ex.Message;
                return 0;
            }
            catch (System.Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }

        }

        public int Progreso(Object pDataIn, out Object pDataOut, out String pStError)
        {
            try
            {
                object[] pData = (object[])pDataIn;
                object[] pOut;
                
                int pReturn = com.Progreso(pData, out pOut, out pStError);
                pDataOut = pOut;
                return pReturn;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Progreso reconnects and repeats the call on both transport failures and
                // timeouts, each time casting pDataIn again and sending the same array.
                InicializaServer();
                object[] pData = (object[])pDataIn;
                object[] pOut;
                
                int pReturn = com.Progreso(pData, out pOut, out pStError);
                pDataOut = pOut;
                return pReturn;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pData = (object[])pDataIn;
                object[] pOut;
                
                int pReturn = com.Progreso(pData, out pOut, out pStError);
                pDataOut = pOut;
                return pReturn;
            }
            catch (System.Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }

        }

        public void Dispose()
        {
            
            // com is null until the first Set_Appserver, so disposing earlier does nothing.
            if (com != null)
            {
                // A faulted channel is aborted because Close on a faulted WCF channel throws; any
                // other channel is closed gracefully. com is not cleared afterwards, so after a
                // direct Dispose it refers to the ended channel until Set_Appserver replaces it.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {

                    ((IClientChannel)com).Close();
                }
            }
        }

    }
}
