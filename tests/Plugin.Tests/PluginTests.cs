using System.Linq;
using Autofac;
using Plugin.App.Interfaces;
using Plugin.App.Processors;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Exceptions;
using Xunit;

namespace Plugin.Tests
{
    public class PluginTests : HostTest
    {
        /// <summary>
        /// A minimal payment item that carries only a sum, so the terminal service can be called
        /// directly with an amount.
        /// </summary>
        private sealed class PaymentItem(decimal sum) : IPaymentItem
        {
            public decimal Sum => sum;
        }

        [Fact]
        public void StartRegistersWithTheHostAndStopUnregisters()
        {
            // The keys are sorted before they are compared, so the order in which the host lists
            // its payment systems does not matter.
            Assert.Equal(new[] { "dejavoo_card_payment", "dejavoo_tax_payment", "dejavoo_tip_payment" },
                Host.PaymentSystems.Select(p => p.PaymentSystemKey).OrderBy(k => k));
            Assert.IsType<TestTaskProcessor>(Assert.Single(Host.ChequeTaskProcessors));
            Assert.Equal("DEJAVOO plugin settings", Assert.Single(Host.Buttons).Caption);

            // Stops the plugin inside the test; the fixture's Dispose later disposes it a second
            // time.
            Plugin.Dispose();

            Assert.Empty(Host.PaymentSystems);
            Assert.Empty(Host.ChequeTaskProcessors);
            Assert.Empty(Host.Buttons);
            Assert.Contains("Plugin stopped.", Output.ToString());
            Assert.DoesNotContain("ERROR", Output.ToString());
        }

        [Fact]
        public void CardPaymentGoesThroughTheTerminal()
        {
            var printed = Execute("pay dejavoo_card_payment 25.50");

            Assert.Contains("Call Pay", printed);
            Assert.Contains("[DejavooTerminal] Pay", printed);
            Assert.Contains("paid 25.50 by Dejavoo Card Pay", printed);

            // The terminal service is resolved from the plugin container and called directly; with
            // null for the other arguments it still returns the item's 25.50 as Amount.
            var terminal = Sdk.Wpf.PluginContext.Container.Resolve<IDejavooTerminalService>();
            Assert.Equal(25.50m, terminal.Pay(null, new PaymentItem(25.50m), null, Host).Amount);
        }

        [Fact]
        public void CardPaymentTurnsATerminalFailureIntoAPaymentFailure()
        {
            var processor = Sdk.Wpf.PluginContext.Container.Resolve<DejavooCardPaymentProcessor>();

            // With null for most arguments the call fails with a null reference, and the processor
            // must surface it as PaymentActionFailedException that keeps the original message
            // text.
            var ex = Assert.Throws<PaymentActionFailedException>(() =>
                processor.Pay(1, null, null, default, null, null, Host, null, Host, null));
            Assert.Contains("Object reference not set", ex.Message);
        }

        [Theory]
        [InlineData("dejavoo_tip_payment", "Dejavoo Tip Pay")]
        [InlineData("dejavoo_tax_payment", "Dejavoo Tax Pay")]
        public void TipAndTaxPaymentsAreRefusedByHandAndPaidWithData(string key, string name)
        {
            // With only an amount, the host reports these payment types as refused with the
            // plugin's message; the same command with order-data appended gets them paid.
            Assert.Contains("refused: Данный тип оплаты не может быть добавлен вручную.", Execute($"pay {key} 5"));
            Assert.Contains($"paid 5 by {name}", Execute($"pay {key} 5 order-data"));
        }

        [Fact]
        public void ChequeCallsTheTaskProcessor()
        {
            // A single cheque command must run both the before and the after hook, and the before
            // result must come from TestTaskProcessor.
            var printed = Execute("cheque");

            Assert.Contains("Call BeforeDoCheckAction", printed);
            Assert.Contains("Call AfterDoCheckAction", printed);
            Assert.Contains("TestTaskProcessor returned BeforeDoCheckActionResult", printed);
        }
    }
}
