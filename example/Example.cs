// Does a MIDAS client's part: makes the bridge from its ProgId, connects and logs in, applies the
// records given on the command line to one provider and reads them back.
// mono Example.exe HOST PORT USER [RECORD ...]
using System;
using System.Linq;
using System.Text;
using Midas;
using RemoteDataAccess;

static class Example
{
    const string Provider = "Example";

    static int Main(string[] args)
    {
        object bridge = Microsoft.VisualBasic.Interaction.CreateObject("KNmRcpRSBD.KNmRcpRS");
        IRemoteDataBridge remote = (IRemoteDataBridge)bridge;
        IAppServer server = (IAppServer)bridge;
        try
        {
            remote.Set_Appserver(args[0], args[1]);
            object login;
            string error;
            if (remote.ProgramLogin(new object[] { args[2] }, out login, out error) != 0)
            {
                Console.WriteLine("Login refused: " + error);
                return 1;
            }
            Console.WriteLine("Logged in: " + string.Join(", ", (object[])login));

            object owner = "";
            int errors;
            byte[] delta = Encoding.UTF8.GetBytes(string.Concat(args.Skip(3).Select(record => record + "\n")));
            server.AS_ApplyUpdates(Provider, delta, -1, out errors, ref owner);
            Console.WriteLine("Applied " + (args.Length - 3) + " records, errors: " + errors);
            Console.WriteLine("Providers: " + server.AS_GetProviderNames());

            object parameters = DBNull.Value;
            int count;
            object records = server.AS_GetRecords(Provider, -1, out count, 0, "", ref parameters, ref owner);
            Console.WriteLine("Read back " + count + " records:");
            Console.WriteLine(Encoding.UTF8.GetString((byte[])records));
            Console.WriteLine("Server date: " + remote.BuscarFechaServidor());
            return 0;
        }
        finally
        {
            ((IDisposable)bridge).Dispose();
        }
    }
}
