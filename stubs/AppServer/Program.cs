// Stand-in for the app server, which can't be had here: it hosts KNmRiretWCF, a plain service of
// the contract IKNmRiretWCF, so that KNmRiret has a server to call.
using System;
using System.ServiceModel;
using System.Threading;
using KNmRiretBD.ServiceReference;

namespace AppServer
{
    public class AppServerHost : ServiceHost
    {
        public readonly String User;
        public readonly String Password;

        AppServerHost(String user, String password) : base(typeof(KNmRiretWCF))
        {
            User = user;
            Password = password;
        }

        /// <summary>
        /// Opens the service at net.tcp://127.0.0.1:PORT/KNmRiretWCF; a login succeeds only with
        /// the given user and password.
        /// </summary>
        public static AppServerHost Start(Int32 port, String user, String password)
        {
            AppServerHost host = new AppServerHost(user, password);
            host.AddServiceEndpoint(typeof(IKNmRiretWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + port + "/KNmRiretWCF");
            host.Open();
            return host;
        }
    }

    static class Program
    {
        // AppServer.exe PORT USER PASSWORD
        static void Main(String[] args)
        {
            AppServerHost.Start(Int32.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("AppServer en el puerto " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
