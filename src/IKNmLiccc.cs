using System;
using System.Runtime.InteropServices;

namespace KNmLicccBD
{
    /// <summary>
    /// The interface GUID and member order form the COM contract. Changing either breaks existing
    /// clients until they are rebuilt against the new one.
    /// </summary>
    [GuidAttribute("570499AA-8733-4D66-AB93-9C49C0EC8B98"),
    ComVisibleAttribute(true)]
    public interface IKNmLiccc
    {
        /// <summary>
        /// Establece los parametros de la cadena de conexion
        /// </summary>
        /// <param name="protocolo">HTTP</param>
        /// <param name="url">URL -> localhost</param>
        void Set_Appserver(string protocolo, string url);

        /// <summary>
        /// Must be called after Set_Appserver. The input it is given is kept for automatic login
        /// again after a reconnect.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        /// <summary>
        /// Este metodo es llamado desde el Suite y de acuerdo a los parametros enviados ejecuta las funciones generales
        /// </summary>
        /// <param name="pDataIN">
        /// 	DataIn[0] = "0"         -Buscar ID Tabla
        ///         DataIn[0] = "1"         -Actualizar ID Tabla
        ///         DataIn[0] = "2"         -Buscar Archivos Tablas Entrada
        ///         DataIn[0] = "3"         -Verificar Version (Solo llama si no esta Verificada)
        /// </param>
        /// <param name="pDataOUT"></param>
        /// <returns></returns>
        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        
        int GenerarRMT(object pDataIN);
        
        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        
        int Procesar(Object pDataIn, out Object pDataOut, out String pStError);
        int Progreso(Object pDataIn, out Object pDataOut, out String pStError);
    }
}
