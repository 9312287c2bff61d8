using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens the client side of the remote data service: a net.tcp channel to the application
    // server at HOST:PORT, the two connection values that Set_Appserver hands on.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + host + ":" + port + "/"));
            Channel = factory.CreateChannel();
            // The factory serves this one channel, so it is released when the channel is closed or
            // aborted.
            ((ICommunicationObject)Channel).Closed += delegate { factory.Abort(); };
        }
    }
}
