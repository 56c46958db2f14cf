// Hace la parte de un programa cliente Delphi: KBiDatad como servidor de aplicaciones MIDAS.
using System;
using KBiDatadBD;

class Program
{
    static void Main(string[] args)
    {
        KBiDatad servidor = new KBiDatad();
        // The first argument is the server as host:port; localhost:8523 and the KBiDatadWCF name
        // match the address the server opens when started without arguments.
        servidor.Set_Appserver(args.Length > 0 ? args[0] : "localhost:8523", "KBiDatadWCF");

        object datos;
        string error;
        // Login has to come first, because the server answers the other calls only in a session
        // that has logged in; a nonzero code means failure, and error then holds the reason.
        int ret = servidor.ProgramLogin(new object[] { args.Length > 1 ? args[1] : "ADMIN", args.Length > 2 ? args[2] : "admin" }, out datos, out error);
        Console.WriteLine("ProgramLogin: " + ret + " " + (ret == 0 ? string.Join(", ", (object[])datos) : error));
        if (ret != 0)
            return;

        Console.WriteLine("AS_GetProviderNames:\n" + servidor.AS_GetProviderNames());

        int recsOut, errorCount;
        object parametros = DBNull.Value, ownerData = null;
        Console.WriteLine("AS_GetRecords EMPLEADOS:\n" + servidor.AS_GetRecords("EMPLEADOS", -1, out recsOut, 0, null, ref parametros, ref ownerData));

        // The delta holds one row per line with fields joined by '|', key first, so row 40 is
        // added, or replaced if it exists; the next query reads it back.
        object errores = servidor.AS_ApplyUpdates("EMPLEADOS", "40|Pedro Salas", -1, out errorCount, ref ownerData);
        Console.WriteLine("AS_ApplyUpdates: " + errorCount + " errores " + (errores is DBNull ? "" : errores));
        Console.WriteLine("AS_GetRecords COD_EMPL = 40: " + servidor.AS_GetRecords("EMPLEADOS", -1, out recsOut, 0, "COD_EMPL = 40", ref parametros, ref ownerData));

        Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());

        ret = servidor.EjecutarSQL(new object[] { "SELECT * FROM PROGRAMAS" }, out datos, out error);
        Console.WriteLine("EjecutarSQL: " + ret + " " + error);
        // Each element of datos is one row's values as an object[].
        foreach (object[] fila in (object[])datos)
        {
            Console.WriteLine("  " + string.Join(" | ", fila));
        }

        servidor.Dispose();
    }
}
