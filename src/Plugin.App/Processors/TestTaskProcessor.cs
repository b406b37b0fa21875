/*
 * Cheque task processor that logs each cash register hook and changes nothing. The hooks cover
 * pay-in, pay-out, cheque actions and X and Z reports. BeforePayOut leaves sumToPayOut as it was
 * passed in, and BeforeDoCheckAction returns a freshly constructed BeforeDoCheckActionResult.
 * IsPrimary is false. Because it derives from MarshalByRefObject and returns a null lifetime
 * service, a remoting proxy to it does not expire.
 */
using System;

using Resto.Front.Api;
using Resto.Front.Api.Data.Device;
using Resto.Front.Api.Data.Device.Results;
using Resto.Front.Api.Data.Device.Tasks;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Devices;
using Resto.Front.Api.UI;

using Serilog;

namespace Plugin.App.Processors
{
    [Plugin.Sdk.Attributes.Precreation]
    public sealed class TestTaskProcessor : MarshalByRefObject, IChequeTaskProcessor
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Значение флага определяет, обработчик какой очередности будет вызван. Для обработчиков с одинаковой очередностью
        /// вызов происходит в случайном порядке.
        /// True - обработчик будет определен, как основной
        /// False - обработчик будет определен, как дополнительный
        /// </summary>
        public bool IsPrimary => false;

        public TestTaskProcessor(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returning null gives the object an infinite remoting lease. A proxy held from another
        /// app domain is then not disconnected when the default lease runs out.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// The amount is not checked, so any pay-in sum passes.
        /// </summary>
        public void BeforePayIn(ICashRegisterInfo device, decimal sumToPayIn, bool isCloseSession, IUser cashier,
            IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(BeforePayIn));
        }

        /// <summary>
        /// sumToPayOut is passed by ref, so assigning to it would change the amount paid out. This
        /// method leaves it unchanged, and the caller keeps its own value.
        /// </summary>
        public void BeforePayOut(ICashRegisterInfo device, decimal availableSum, ref decimal sumToPayOut,
            bool isCloseSession,
            IUser cashier, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(BeforePayOut));
        }

        /// <summary>
        /// The result is only logged. A failed PostResult is not reported to the cashier.
        /// </summary>
        public void AfterDoCheckAction(ChequeTask chequeTask, PostResult result, ICashRegisterInfo device,
            IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(AfterDoCheckAction));
        }

        public void AfterPayIn(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(AfterPayIn));
        }

        public void AfterPayOut(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(AfterPayOut));
        }

        public void AfterXReport(ICashRegisterInfo device, PostResult result, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(AfterXReport));
        }

        /// <summary>
        /// The Z report user and result are not inspected, only logged.
        /// </summary>
        public void AfterZReport(ICashRegisterInfo device, PostResult result, IUser authUser, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(AfterZReport));
        }

        public void BeforeXReport(ICashRegisterInfo device, IUser authUser, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(BeforeXReport));
        }

        /// <summary>
        /// cashRest is received but not compared or logged.
        /// </summary>
        public void BeforeZReport(ICashRegisterInfo device, decimal cashRest, IUser authUser, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(BeforeZReport));
        }

        /// <summary>
        /// A new result object is returned with the property values its constructor sets. No
        /// extensions are added to chequeExtensions.
        /// </summary>
        public BeforeDoCheckActionResult BeforeDoCheckAction(ChequeTask chequeTask, ICashRegisterInfo device,
            CashRegisterChequeExtensions chequeExtensions, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(BeforeDoCheckAction));

            return new BeforeDoCheckActionResult();
        }
    }
}
