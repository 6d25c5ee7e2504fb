/*
 * Declares the WCF contract through which KNmLiccc's channel calls the remote service, and each
 * COM-facing wrapper method forwards to the operation of the same name. Each operation's Action
 * and ReplyAction name the SOAP messages exchanged and must match those the service uses.
 * SessionMode.Required requires a binding with sessions, so each channel carries one session. The
 * channel opened on reconnect therefore starts a new session, and the wrapper logs in again on it.
 */
namespace KNmLicccBD.ServiceReference {
    
    
    /// <summary>
    /// ConfigurationName is the contract name looked up in endpoint configuration and differs from
    /// this interface's name, so configuration entries must use ServiceReference.IKNmLicccWCF.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmLicccWCF", SessionMode=global::System.ServiceModel.SessionMode.Required)]
    public interface ILicensingService
    {
        
        /// <summary>
        /// ServiceKnownType(object[]) lets the data contract serializer carry an object[] where a
        /// parameter or result is typed object, as Delta, OwnerData and the results can be. Without
        /// it, such arrays would fail to serialize.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmLicccWCF/AS_ApplyUpdatesResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        /// <summary>
        /// Params is a ref object[], so the service can return a changed array, but the wrapper
        /// passes a local array and does not copy it back to the COM caller.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmLicccWCF/AS_GetRecordsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        /// <summary>
        /// Data is typed object[], so the wrapper turns DBNull into { "" } and casts anything else
        /// before calling.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmLicccWCF/AS_DataRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        /// <summary>
        /// This operation has no object-typed inputs, but its object-typed result carries an array.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmLicccWCF/AS_GetProviderNamesResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetProviderNames();
        
        /// <summary>
        /// OwnerData travels in both directions and may hold an array, which the known type covers.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/AS_GetParams", ReplyAction="http://kactus/IKNmLicccWCF/AS_GetParamsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmLicccWCF/AS_RowRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        /// <summary>
        /// AS_Execute has no result; anything it returns comes back only through the ref Params and
        /// OwnerData.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/AS_Execute", ReplyAction="http://kactus/IKNmLicccWCF/AS_ExecuteResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        /// <summary>
        /// The int result is what InicializaServer tests against 1 to detect a failed re-login,
        /// while the out array and error string carry the rest of the outcome.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/ProgramLogin", ReplyAction="http://kactus/IKNmLicccWCF/ProgramLoginResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/Generic", ReplyAction="http://kactus/IKNmLicccWCF/GenericResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        /// <summary>
        /// BuscarFechaServidor and ActualizarSalidas carry no object-typed values, so they declare
        /// no known type.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmLicccWCF/BuscarFechaServidorResponse")]
        global::System.DateTime BuscarFechaServidor();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmLicccWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        /// <summary>
        /// The result comes back only through the out array, which the wrapper copies into its COM
        /// out parameter.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmLicccWCF/BuscarPathProgramaArregloResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/GenerarRMT", ReplyAction="http://kactus/IKNmLicccWCF/GenerarRMTResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmLicccWCF/AsignaEmpresaResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        /// <summary>
        /// EjecutarSQL, Procesar and Progreso share one shape: an array in, an int status, and an
        /// array plus error text out. The wrapper handles transport failures differently for each
        /// of them.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmLicccWCF/EjecutarSQLResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/Procesar", ReplyAction="http://kactus/IKNmLicccWCF/ProcesarResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmLicccWCF/Progreso", ReplyAction="http://kactus/IKNmLicccWCF/ProgresoResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
