// Stand-in for the Kactus application server (the IKBiDatadWCF service), another product that
// can't be had here: a ServiceHost over net.tcp that answers from small in-memory System.Data tables.
// A data packet is text: one row a line, its fields joined by '|'.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text.RegularExpressions;
using System.Threading;
using KBiDatadBD.ServiceReference;

namespace KBiDatadServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KBiDatadServicio : IKBiDatadWCF
    {
        static readonly DataSet datos = CrearDatos();

        string usuario;
        string empresa;

        public static void Main(string[] args)
        {
            string direccion = "net.tcp://localhost:" + (args.Length > 0 ? args[0] : "8523") + "/KBiDatadWCF";
            Abrir(direccion);
            Console.WriteLine(direccion);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(string direccion)
        {
            ServiceHost host = new ServiceHost(typeof(KBiDatadServicio));
            host.AddServiceEndpoint(typeof(IKBiDatadWCF), new NetTcpBinding(), direccion);
            // Mono's WCF sends a FaultException's message to the client only with this set
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        static DataSet CrearDatos()
        {
            DataSet ds = new DataSet();
            Tabla(ds, "USUARIOS", new[] { "COD_USUA", "CLAVE", "COD_EMPR" }, new[] { typeof(string), typeof(string), typeof(string) },
                new object[] { "ADMIN", "admin", "EMP01" }, new object[] { "JPEREZ", "clave1", "EMP02" });
            Tabla(ds, "EMPLEADOS", new[] { "COD_EMPL", "NOM_EMPL" }, new[] { typeof(int), typeof(string) },
                new object[] { 1, "Ana Gomez" }, new object[] { 2, "Luis Rojas" }, new object[] { 3, "Marta Diaz" });
            Tabla(ds, "PROGRAMAS", new[] { "COD_PROG", "PATH_PROG", "SALIDAS" }, new[] { typeof(string), typeof(string), typeof(int) },
                new object[] { "NOMINA", "C:\\Kactus\\Nomina.exe", 0 }, new object[] { "PERSONAL", "C:\\Kactus\\Personal.exe", 0 });
            return ds;
        }

        static void Tabla(DataSet ds, string nombre, string[] columnas, Type[] tipos, params object[][] filas)
        {
            DataTable tabla = ds.Tables.Add(nombre);
            for (int i = 0; i < columnas.Length; i++)
            {
                tabla.Columns.Add(columnas[i], tipos[i]);
            }
            tabla.PrimaryKey = new[] { tabla.Columns[0] };
            foreach (object[] fila in filas)
            {
                tabla.Rows.Add(fila);
            }
        }

        void Sesion()
        {
            if (usuario == null)
                throw new FaultException("Sesión no iniciada");
        }

        DataTable Proveedor(string nombre)
        {
            Sesion();
            if (nombre == null || !datos.Tables.Contains(nombre))
                throw new FaultException("Proveedor desconocido: " + nombre);
            return datos.Tables[nombre];
        }

        static string Paquete(IEnumerable<DataRow> filas)
        {
            return string.Join("\n", filas.Select(f => string.Join("|", f.ItemArray)));
        }

        static DataRow Fila(DataTable tabla, object clave)
        {
            return tabla.Rows.Find(Convert.ChangeType(clave, tabla.Columns[0].DataType));
        }

        static DataRow[] Filtrar(DataTable tabla, object filtro)
        {
            return tabla.Select(filtro == null ? "" : filtro.ToString());
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            DataTable tabla = Proveedor(ProviderName);
            List<string> errores = new List<string>();
            foreach (string linea in Delta.ToString().Split('\n'))
            {
                if (MaxErrors >= 0 && errores.Count > MaxErrors)
                    break;
                string[] campos = linea.Split('|');
                try
                {
                    if (campos.Length != tabla.Columns.Count)
                        throw new ArgumentException("Número de campos errado");
                    DataRow fila = Fila(tabla, campos[0]);
                    if (fila == null)
                        tabla.Rows.Add(campos);
                    else
                        fila.ItemArray = campos;
                }
                catch (Exception)
                {
                    errores.Add(linea);
                }
            }
            ErrorCount = errores.Count;
            return errores.Count == 0 ? null : string.Join("\n", errores);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            DataRow[] filas = Filtrar(Proveedor(ProviderName), CommandText);
            if (Count >= 0)
                filas = filas.Take(Count).ToArray();
            RecsOut = filas.Length;
            return Paquete(filas);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Filtrar(Proveedor(ProviderName), Data[0]).Length;
        }

        public object AS_GetProviderNames()
        {
            Sesion();
            return string.Join("\n", datos.Tables.Cast<DataTable>().Select(t => t.TableName));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return string.Join("|", Proveedor(ProviderName).Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            DataRow fila = Fila(Proveedor(ProviderName), Row);
            return fila == null ? "" : Paquete(new[] { fila });
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            DataRow[] filas = Filtrar(Proveedor(ProviderName), CommandText);
            foreach (DataRow fila in filas)
            {
                fila.Delete();
            }
            Params = filas.Length;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            DataRow fila = Fila(datos.Tables["USUARIOS"], pDataIN[0]);
            if (fila == null || !Equals(fila["CLAVE"], pDataIN[1]))
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave no válidos";
                return 1;
            }
            usuario = (string)fila["COD_USUA"];
            empresa = (string)fila["COD_EMPR"];
            pDataOUT = new object[] { usuario, empresa };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = new object[] { usuario, empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Sesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            DataRow fila = Fila(Proveedor("PROGRAMAS"), pStCodProg);
            if (fila == null)
                throw new FaultException("Programa desconocido: " + pStCodProg);
            fila["SALIDAS"] = (int)fila["SALIDAS"] + 1;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            DataTable tabla = Proveedor("PROGRAMAS");
            pDataOUT = pArrPrograma.Select(p => Fila(tabla, p))
                .Select(f => (object)(f == null ? "" : f["PATH_PROG"] + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion();
            empresa = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Sesion();
            pDataOUT = null;
            Match sql = Regex.Match((string)pDataIN[0], @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(.+))?$", RegexOptions.IgnoreCase);
            if (!sql.Success)
            {
                pStError = "Sólo se admite SELECT * FROM <tabla> [WHERE <filtro>]";
                return 1;
            }
            try
            {
                pDataOUT = Filtrar(Proveedor(sql.Groups[1].Value), sql.Groups[2].Value).Select(f => (object)f.ItemArray).ToArray();
                pStError = "";
                return 0;
            }
            catch (Exception ex)
            {
                pStError = ex.Message;
                return 1;
            }
        }

        public int Localiza(object[] pDataIn, out object[] pDataOut, out string pStError, string FunctionName)
        {
            DataRow fila = Proveedor(FunctionName).Rows.Cast<DataRow>()
                .FirstOrDefault(f => f[(string)pDataIn[0]].ToString() == pDataIn[1].ToString());
            pDataOut = fila == null ? null : fila.ItemArray;
            pStError = fila == null ? "No encontrado" : "";
            return fila == null ? 1 : 0;
        }
    }
}
