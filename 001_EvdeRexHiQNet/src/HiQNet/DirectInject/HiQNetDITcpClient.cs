/*
 * Declares a client class whose only member is an empty constructor.
 */
namespace HiQNet.DirectInject
{
    public class HiQNetDITcpClient
    {
        public HiQNetDITcpClient()
        {
            
        }
    }
}
