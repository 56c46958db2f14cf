using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;


namespace KBiDatadBD
{
    #region SAAS

    #region APPServer

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("8580DDB5-46E9-4E57-879B-B82F64EA21EC")]
    [ProgId("KBiDatadBD.KBiDatad")]

    public class KBiDatad : IKBiDatad, Midas.IAppServer, IDisposable
    {
        ServiceReference.IKBiDatadWCF com;


        object g_data_in;
        object g_data_out;
        string g_Txterror;
        string g_servidor;
        string g_servicio;

        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
    

        public KBiDatad() { }

        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        public void Set_Appserver(string servidor, string servicio)
        {

            g_servidor = servidor;
            g_servicio = servicio;

            com = (new ServiceWrapper<ServiceReference.IKBiDatadWCF>(servidor, servicio)).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }


        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object val = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out  ErrorCount, ref OwnerData);
                return (val == null ? DBNull.Value : val);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object val = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out  ErrorCount, ref OwnerData);
                return (val == null ? DBNull.Value : val);
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object val = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out  ErrorCount, ref OwnerData);
                return (val == null ? DBNull.Value : val);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            if (CommandText == null)
                CommandText = "";

            if (Params is DBNull)
                Params = "";

            object[] params_array;

            if (Params is object[] && !(Params is DBNull))
            {
                params_array = (object[])Params;
            }
            else
            {
                params_array = new object[1];
                params_array[0] = Params;
            }

            try
            {
                object ret = com.AS_GetRecords(ProviderName, Count, out   RecsOut, Options, CommandText, ref params_array, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out   RecsOut, Options, CommandText, ref   params_array, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out   RecsOut, Options, CommandText, ref   params_array, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] params_array;

            if (!(Data is DBNull))
            {
                params_array = (object[])Data;
            }
            else
            {
                params_array = new object[1];
                params_array[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, params_array);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, params_array);
            }
            catch (System.TimeoutException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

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
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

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
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
           
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

    #region DLL_MIGRADA

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            { 
                g_data_in = p_data_in;
 
                object[] o_data_in = (object[])p_data_in;
                object[] o_data_out;

                int retProgramLogin = com.ProgramLogin(o_data_in, out o_data_out, out p_txtError);

                p_data_out = o_data_out;

                return retProgramLogin;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {

            object[] o_data_in;

            if (pDataIN is System.DBNull)
            {
                o_data_in = new object[1];
                o_data_in[0] = "";
            }
            else
            {
                o_data_in = (object[])pDataIN;
            }

            try
            {
     
                object[] ret_data_out;

                int ret = com.Generic(o_data_in, out ret_data_out);

                pDataOUT = ret_data_out;


                return ret;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }


        public DateTime BuscarFechaServidor()
        {
             try
             {

                return com.BuscarFechaServidor();
             }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName +"  "+ ex.Message);
            }

        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            
           }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] o_arr_programa = (object[])pArrPrograma;
               
                object[] o_data_out;

                com.BuscarPathProgramaArreglo(o_arr_programa, pStParams, pStTipUsua, pStCodUsua,out o_data_out);
                
                pDataOUT = o_data_out;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] o_data_in = (object[])pDataIN;

                return com.GenerarRMT(o_data_in);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }       
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] o_data_in = (object[])pDataIN;

                com.AsignaEmpresa(o_data_in);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName  + "  "+ Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {

                object[] o_data_in = (object[])pDataIN;

                object[] o_data_out;

                int ret = com.EjecutarSQL(o_data_in, out o_data_out, out pStError);


                pDataOUT = o_data_out;

                return ret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object[] o_data_in = (object[])pDataIN;

                object[] o_data_out;

                int ret = com.EjecutarSQL(o_data_in, out o_data_out, out pStError);


                pDataOUT = o_data_out;

                return ret;

            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object[] o_data_in = (object[])pDataIN;

                object[] o_data_out;

                int ret = com.EjecutarSQL(o_data_in, out o_data_out, out pStError);


                pDataOUT = o_data_out;

                return ret;

            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int Localiza(object pDataIn, out object pDataOut, out string pStError, string FunctionName)
        {
            try
            {
                object[] o_data_in = (object[])pDataIn;

                object[] o_data_out;

                int ret = com.Localiza(o_data_in, out o_data_out, out pStError, FunctionName);

                pDataOut = o_data_out;

                return ret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

    #endregion

        public void Dispose()
        {
            if (com != null)
            {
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
#endregion

    #region INTERFAZ COM

    /// <summary>
    /// Esta Interfaz permite publicar los proxy que "traen datos" de Datasnap 
    /// </summary>
    [ComVisible(true)]
    [Guid("3754B6EA-6132-42D9-BF77-53C9BE103ACD")]
    public interface IKBiDatad
    {
        void Set_Appserver(string servidor, string servicio);

        int ProgramLogin(
            object p_data_in,
            out object p_data_out,
            out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams,string pStTipUsua, string pStCodUsua,out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        int Localiza(object pDataIn, out object pDataOut, out string pStError, string FunctionName);

    }

    #endregion INTERFAZ COM
}



namespace KBiDatadBD.ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKBiDatadWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKBiDatadWCF
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKBiDatadWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/AS_GetRecords", ReplyAction="http://kactus/IKBiDatadWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/AS_DataRequest", ReplyAction="http://kactus/IKBiDatadWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKBiDatadWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/AS_GetParams", ReplyAction="http://kactus/IKBiDatadWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/AS_RowRequest", ReplyAction="http://kactus/IKBiDatadWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/AS_Execute", ReplyAction="http://kactus/IKBiDatadWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/ProgramLogin", ReplyAction="http://kactus/IKBiDatadWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/Generic", ReplyAction="http://kactus/IKBiDatadWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKBiDatadWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/ActualizarSalidas", ReplyAction="http://kactus/IKBiDatadWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKBiDatadWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/GenerarRMT", ReplyAction="http://kactus/IKBiDatadWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/AsignaEmpresa", ReplyAction="http://kactus/IKBiDatadWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/EjecutarSQL", ReplyAction="http://kactus/IKBiDatadWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDatadWCF/Localiza", ReplyAction="http://kactus/IKBiDatadWCF/LocalizaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Localiza(object[] pDataIn, out object[] pDataOut, out string pStError, string FunctionName);
    }

}
