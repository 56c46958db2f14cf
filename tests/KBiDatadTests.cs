/*
 * Runs KBiDatad clients against a live KBiDatadServicio host in the same process over net.tcp,
 * checking each remote call end to end. ServidorFixture opens one host for the whole class, and
 * every test connects through Conectar, which logs in and leaves the return code, output and error
 * text in the fields the asserts read. The server keeps its tables in a static DataSet, so data
 * written by one test stays visible to the others. Tests that change data either undo the change
 * or compare against a value read first.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KBiDatadBD;
using KBiDatadServer;
using Xunit;

/// <summary>
/// xUnit builds this once before the first test of the class and disposes it after the last.
/// </summary>
public class ServidorFixture : IDisposable
{
    public const string Direccion = "localhost:8531";
    const string Url = "net.tcp://" + Direccion + "/KBiDatadWCF";

    public ServiceHost Host = KBiDatadServicio.Abrir(Url);

    public void Reiniciar()
    {
        // Abort drops open sessions at once, so every connected client loses its login; the
        // reopened host serves the same static tables.
        Host.Abort();
        Host = KBiDatadServicio.Abrir(Url);
    }

    public void Dispose()
    {
        Host.Close();
    }
}

public class KBiDatadTests : IClassFixture<ServidorFixture>
{
    readonly ServidorFixture servidor;
    object ownerData;
    object datos;
    string error;
    int cuenta;

    public KBiDatadTests(ServidorFixture servidor)
    {
        this.servidor = servidor;
    }

    /// <summary>
    /// Does not check the login result; callers assert on cuenta, datos and error, which lets the
    /// login test try a wrong password too.
    /// </summary>
    KBiDatad Conectar(string usuario = "ADMIN", string clave = "admin")
    {
        KBiDatad kbi = new KBiDatad();
        kbi.Set_Appserver(ServidorFixture.Direccion, "KBiDatadWCF");
        cuenta = kbi.ProgramLogin(new object[] { usuario, clave }, out datos, out error);
        return kbi;
    }

    [Fact]
    public void ProgramLogin_AceptaUsuarioConocidoYRechazaClaveErrada()
    {
        using (Conectar())
        {
            Assert.Equal(0, cuenta);
            Assert.Equal(new object[] { "ADMIN", "EMP01" }, datos);
        }
        using (Conectar("ADMIN", "mala"))
        {
            Assert.Equal(1, cuenta);
            Assert.Equal("Usuario o clave no válidos", error);
        }
    }

    [Fact]
    public void LeerProveedores()
    {
        using (KBiDatad kbi = Conectar())
        {
            Assert.Equal("USUARIOS\nEMPLEADOS\nPROGRAMAS", kbi.AS_GetProviderNames());
            Assert.Equal("COD_EMPL|NOM_EMPL", kbi.AS_GetParams("EMPLEADOS", ref ownerData));
            object parametros = DBNull.Value;
            // Count 2 keeps the first two of the three EMPLEADOS rows.
            Assert.Equal("1|Ana Gomez\n2|Luis Rojas", kbi.AS_GetRecords("EMPLEADOS", 2, out cuenta, 0, null, ref parametros, ref ownerData));
            Assert.Equal(2, cuenta);
            // The key goes as the string "2", and the server converts it to the int type of the
            // key column.
            Assert.Equal("2|Luis Rojas", kbi.AS_RowRequest("EMPLEADOS", "2", 0, ref ownerData));
            // An empty filter selects every row, so the count is the two rows of PROGRAMAS.
            Assert.Equal(2, kbi.AS_DataRequest("PROGRAMAS", DBNull.Value));
        }
    }

    [Fact]
    public void EscribirProveedores()
    {
        using (KBiDatad kbi = Conectar())
        {
            // The server's null, meaning no errors, is expected to arrive as DBNull.Value.
            Assert.Equal(DBNull.Value, kbi.AS_ApplyUpdates("EMPLEADOS", "50|Nuevo Empleado", -1, out cuenta, ref ownerData));
            Assert.Equal(0, cuenta);
            object parametros = DBNull.Value;
            Assert.Equal("50|Nuevo Empleado", kbi.AS_GetRecords("EMPLEADOS", -1, out cuenta, 0, "COD_EMPL = 50", ref parametros, ref ownerData));
            // "x" can't convert to the int key, so the line comes back as the error packet and
            // counts as one error.
            Assert.Equal("x|Sin codigo", kbi.AS_ApplyUpdates("EMPLEADOS", "x|Sin codigo", -1, out cuenta, ref ownerData));
            Assert.Equal(1, cuenta);
            parametros = null;
            // Deletes the rows matching the filter and returns their count in parametros, removing
            // row 50 from the shared data.
            kbi.AS_Execute("EMPLEADOS", "COD_EMPL = 50", ref parametros, ref ownerData);
            Assert.Equal(1, parametros);
        }
    }

    [Fact]
    public void Generic_DevuelveSesionYEntradaConEmpresaAsignada()
    {
        using (KBiDatad kbi = Conectar())
        {
            // A DBNull input is expected to reach the server as one empty string, which is echoed
            // after the session's user and company.
            Assert.Equal(1, kbi.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "ADMIN", "EMP01", "" }, datos);
            kbi.AsignaEmpresa(new object[] { "EMP09" });
            kbi.Generic(new object[] { "a" }, out datos);
            Assert.Equal(new object[] { "ADMIN", "EMP09", "a" }, datos);
        }
    }

    [Fact]
    public void BuscarFechaServidor_EsAhora()
    {
        using (KBiDatad kbi = Conectar())
        {
            Assert.InRange(kbi.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }
    }

    [Fact]
    public void Programas_PathYSalidas()
    {
        using (KBiDatad kbi = Conectar())
        {
            kbi.BuscarPathProgramaArreglo(new object[] { "NOMINA", "OTRO" }, "-e", "A", "ADMIN", out datos);
            Assert.Equal(new object[] { "C:\\Kactus\\Nomina.exe -e", "" }, datos);
            // SALIDAS is the third field; reading it first keeps the check valid however often the
            // counter has already risen.
            int antes = int.Parse(((string)kbi.AS_RowRequest("PROGRAMAS", "PERSONAL", 0, ref ownerData)).Split('|')[2]);
            kbi.ActualizarSalidas("PERSONAL");
            Assert.Equal("PERSONAL|C:\\Kactus\\Personal.exe|" + (antes + 1), kbi.AS_RowRequest("PROGRAMAS", "PERSONAL", 0, ref ownerData));
        }
    }

    [Fact]
    public void GenerarRMT_CuentaLaEntrada()
    {
        using (KBiDatad kbi = Conectar())
        {
            Assert.Equal(3, kbi.GenerarRMT(new object[] { "a", "b", "c" }));
        }
    }

    [Fact]
    public void EjecutarSQL_SeleccionaYRechazaOtraSentencia()
    {
        using (KBiDatad kbi = Conectar())
        {
            Assert.Equal(0, kbi.EjecutarSQL(new object[] { "SELECT * FROM USUARIOS WHERE COD_USUA = 'JPEREZ'" }, out datos, out error));
            Assert.Equal(new object[] { new object[] { "JPEREZ", "clave1", "EMP02" } }, datos);
            // Anything but SELECT * FROM with an optional WHERE gets code 1, an error naming the
            // allowed form, and null output.
            Assert.Equal(1, kbi.EjecutarSQL(new object[] { "DELETE FROM USUARIOS" }, out datos, out error));
            Assert.Contains("SELECT", error);
            Assert.Null(datos);
        }
    }

    [Fact]
    public void Localiza_EncuentraYNoEncuentra()
    {
        using (KBiDatad kbi = Conectar())
        {
            Assert.Equal(0, kbi.Localiza(new object[] { "NOM_EMPL", "Luis Rojas" }, out datos, out error, "EMPLEADOS"));
            Assert.Equal(new object[] { 2, "Luis Rojas" }, datos);
            Assert.Equal(1, kbi.Localiza(new object[] { "NOM_EMPL", "Nadie" }, out datos, out error, "EMPLEADOS"));
            Assert.Equal("No encontrado", error);
        }
    }

    [Fact]
    public void FallaDelServidor_LlegaComoCOMException()
    {
        using (KBiDatad kbi = Conectar())
        {
            Assert.Equal("Proveedor desconocido: NOMINAS", Assert.Throws<COMException>(() => kbi.AS_GetParams("NOMINAS", ref ownerData)).Message);
        }
        using (KBiDatad kbi = new KBiDatad())
        {
            kbi.Set_Appserver(ServidorFixture.Direccion, "KBiDatadWCF");
            // Without ProgramLogin the session has no user, so the server refuses the call.
            Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => kbi.GenerarRMT(new object[0])).Message);
        }
    }

    [Fact]
    public void Reconexion_IniciaSesionDeNuevo()
    {
        using (KBiDatad kbi = Conectar())
        {
            // The restart drops the session, yet the call is expected to succeed, so the client
            // must log in again.
            servidor.Reiniciar();
            object parametros = DBNull.Value;
            Assert.Equal("1|Ana Gomez", kbi.AS_GetRecords("EMPLEADOS", 1, out cuenta, 0, "", ref parametros, ref ownerData));
            servidor.Reiniciar();
            Assert.Equal(0, kbi.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS WHERE COD_EMPL = 1" }, out datos, out error));
        }
    }

    [Fact]
    public void Dispose_RechazaLlamadasPosteriores()
    {
        KBiDatad kbi = Conectar();
        kbi.Dispose();
        // A disposed client is expected to refuse calls with COMException.
        Assert.Throws<COMException>(() => kbi.GenerarRMT(new object[0]));
    }
}
