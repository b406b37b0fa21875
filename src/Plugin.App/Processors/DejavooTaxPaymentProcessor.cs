/*
 * Registers the "Dejavoo Tax Pay" payment system under the key dejavoo_tax_payment. CollectData
 * refuses the payment when the context carries no custom data. Every other callback only logs,
 * silent payment is always refused, and preliminary editing always returns false. Unlike the card
 * processor, it takes no terminal service.
 */
using System;

using Plugin.Sdk.Attributes;

using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.UI;

using Serilog;

namespace Plugin.App.Processors;

[Precreation]
public sealed class DejavooTaxPaymentProcessor : IPaymentProcessor
{
    private readonly ILogger _logger;

    public string PaymentSystemKey => "dejavoo_tax_payment";

    public string PaymentSystemName => "Dejavoo Tax Pay";

    public DejavooTaxPaymentProcessor(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Always false, whatever the sum, order or context.
    /// </summary>
    public bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context)
    {
        _logger.Information("Call {MethodName}", nameof(CanPaySilently));

        return false;
    }

    /// <summary>
    /// If the custom data is null, empty or whitespace, this throws PaymentActionFailedException.
    /// Its message says this payment type cannot be added manually.
    /// </summary>
    public void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer,
        IViewManager viewManager, IPaymentDataContext context)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(context.GetCustomData()))
                throw new PaymentActionFailedException("Данный тип оплаты не может быть добавлен вручную.");
        }
        catch (PaymentActionFailedException)
        {
            throw;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }

    public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId,
        IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager,
        IPaymentDataContext context)
    {
        _logger.Information("Call {MethodName}", nameof(EmergencyCancelPayment));
    }

    public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId,
        IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
    {
        _logger.Information("Call {MethodName}", nameof(EmergencyCancelPaymentSilently));
    }

    public void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operations,
        IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
    {
        _logger.Information("Call {MethodName}", nameof(OnPaymentAdded));
    }

    /// <summary>
    /// Returns false for every call after logging.
    /// </summary>
    public bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, IUser cashier,
        IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager,
        IPaymentDataContext context)
    {
        _logger.Information("Call {MethodName}", nameof(OnPreliminaryPaymentEditing));

        return false;
    }

    /// <summary>
    /// Pay only logs. It reaches no terminal and performs no check on the sum.
    /// </summary>
    public void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId,
        IPointOfSale pointOfSale, IUser cashier, IOperationService operationService, IReceiptPrinter printer,
        IViewManager viewManager, IPaymentDataContext context)
    {
        _logger.Information("Call {MethodName}", nameof(Pay));
    }

    public void PaySilently(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId,
        IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
    {
        _logger.Information("Call {MethodName}", nameof(PaySilently));
    }

    /// <summary>
    /// The return and emergency cancel paths, like PaySilently, only record that they were called.
    /// </summary>
    public void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId,
        IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager,
        IPaymentDataContext context)
    {
        _logger.Information("Call {MethodName}", nameof(ReturnPayment));
    }

    public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale,
        IUser cashier, IReceiptPrinter printer, IViewManager viewManager)
    {
        _logger.Information("Call {MethodName}", nameof(ReturnPaymentWithoutOrder));
    }
}
