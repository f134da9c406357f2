/*
 * Logs in through KNmRiret with the user and password from the command line and stops with the
 * server's text on a nonzero code. It then stores two rows under EMPLEADOS, reads back the
 * provider names and every row, runs a SELECT over that provider and prints the server's date.
 */
using System;
using System.Text;
using KNmRiretBD;
using Midas;

namespace Cliente
{
    // Plays the COM client: Cliente.exe SERVER PORT USER PASSWORD
    static class Program
    {
        static void Main(String[] args)
        {
            KNmRiret riret = new KNmRiret();
            IKNmRiret programa = riret;
            IAppServer appServer = riret;
            // Set_Appserver must come first; the tests show that a call made before it raises a
            // COMException.
            programa.Set_Appserver(args[0], args[1]);
            Object usuario;
            String error;
            Int32 codigo = programa.ProgramLogin(new Object[] { args[2], args[3] }, out usuario, out error);
            Console.WriteLine("ProgramLogin: " + codigo);
            if (codigo != 0)
            {
                Console.WriteLine(error);
                return;
            }

            Int32 errores, registros;
            Object owner = "", parametros = DBNull.Value;
            appServer.AS_ApplyUpdates("EMPLEADOS", Encoding.UTF8.GetBytes("1|ANA|NOMINA\n2|LUIS|VENTAS\n"), 0, out errores, ref owner);
            Console.WriteLine("AS_GetProviderNames: " + appServer.AS_GetProviderNames());
            // A count of -1 asks for every row; the bytes are UTF-8 text with one row per line.
            Console.Write(Encoding.UTF8.GetString((byte[])appServer.AS_GetRecords("EMPLEADOS", -1, out registros, 0, "", ref parametros, ref owner)));
            Object filas;
            programa.EjecutarSQL(new Object[] { "SELECT * FROM EMPLEADOS" }, out filas, out error);
            foreach (Object fila in (Object[])filas)
                Console.WriteLine(fila);
            Console.WriteLine("BuscarFechaServidor: " + programa.BuscarFechaServidor());
            riret.Dispose();
        }
    }
}
