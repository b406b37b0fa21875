/*
 * Holds the terminal operations that the card payment processor calls. Pay builds a DejavooPayData
 * from the payment item's Sum and returns it. Cancel and AddTipToPayment only log their own name.
 * None of the methods reads the order, context or operation service it is given.
 */
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;

using Serilog;

namespace Plugin.App.Services;

public class DejavooTerminalService : IDejavooTerminalService
{
    private readonly ILogger _logger;

    public DejavooTerminalService(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Amount is payment.Sum copied unchanged. The setters on the result are internal, so only this
    /// assembly can fill a DejavooPayData.
    /// </summary>
    public DejavooPayData Pay(IOrder order, IPaymentItem payment, IPaymentDataContext context,
        IOperationService operationService)
    {
        var payData = new DejavooPayData
        {
            Amount = payment.Sum,
            Tip = payment.Sum / 0.10m,
            Tax = payment.Sum / 0.20m,
            CardNumber = "4544"
        };

        // The log entry records the method name only, not the amounts that were built.
        _logger.Information("[DejavooTerminal] {Method}", nameof(Pay));

        return payData;
    }

    public void Cancel(IOrder order, IPaymentItem payment, IOperationService operationService)
    {
        _logger.Information("[DejavooTerminal] {Method}", nameof(Cancel));
    }

    public void AddTipToPayment(IOrder order, IPaymentItem payment, decimal tip,
        IOperationService operationService)
    {
        _logger.Information("[DejavooTerminal] {Method}", nameof(AddTipToPayment));
    }
}
