using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds a WCF channel of contract T for net.tcp://server:port/NAME, where NAME is T's name
    /// without its leading I. NetTcpBinding gives the sessions that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; }

        public ServiceWrapper(String server, String port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            String name = typeof(T).Name.Substring(1);
            EndpointAddress address = new EndpointAddress("net.tcp://" + server + ":" + port + "/" + name);
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
