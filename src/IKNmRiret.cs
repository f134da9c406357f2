using System;



using System.Runtime.InteropServices;

using System.ServiceModel;



namespace KNmRiretBD

{
    /// <summary>
    /// This is the COM-facing contract for the extra operations. Its Guid and member order define
    /// the interface identity for existing COM clients, so changing either breaks them.
    /// </summary>
    [ComVisible(true)]

    [Guid("41E0D26D-693B-4954-BDA7-DF49A59EB59C")]

    public interface IKNmRiret

    {
        // Funciones de establecimiento de interface
        void Set_Appserver(String valueA, String valueB);

        /// <summary>
        /// Login return code: 1 means failure to InicializaServer. The bridge itself returns 1, with
        /// the transport's text, when it cannot reach the service.
        /// </summary>
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);

        Int32 Generic(Object pDataIN, out Object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(Object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
