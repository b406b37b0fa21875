using Plugin.App.Models;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;

namespace Plugin.App.Interfaces;

public interface IDejavooTerminalService
{
    /// <summary>
    /// Returns the terminal's pay data for the order's payment item.
    /// </summary>
    DejavooPayData Pay(IOrder order, IPaymentItem payment, IPaymentDataContext context,
        IOperationService operationService);
}
