// Stand-in for the maker's Dejavoo client library: the plugin only registers the client and its config,
// and calls none of their members but the config's Server.
namespace Clients.Dejavoo.Interfaces
{
    public interface IPaymentClient
    {
    }
}

namespace Clients.Dejavoo.Clients
{
    public class PaymentClient : Interfaces.IPaymentClient
    {
    }
}

namespace Clients.Dejavoo.Models.Configs
{
    public class DejavooClientConfig
    {
        public string Server { get; set; }
    }
}
