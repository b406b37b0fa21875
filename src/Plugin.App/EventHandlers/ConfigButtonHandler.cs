/*
 * Adds a "DEJAVOO plugin settings" item to the front's plugins menu when the handler is
 * constructed. Clicking it passes the menu's view manager to IViewService, which opens the
 * configurator. The menu registration is kept as a disposable and released in Dispose.
 */
using Plugin.App.Interfaces;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;

using Resto.Front.Api;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

using Serilog;

using System;
using System.Reactive.Disposables;

namespace Plugin.App.EventHandlers
{
    [Precreation]
    public sealed class ConfigButtonHandler : IEventsHandler, IDisposable
    {
        private readonly IDisposable _subscription;
        private readonly IOperationService _operations;
        private readonly ILogger _logger;
        private readonly IViewService _viewService;

        public ConfigButtonHandler(IOperationService operations, ILogger logger, IViewService viewService)
        {
            _operations = operations;
            _logger = logger;
            _viewService = viewService;

            // A CompositeDisposable lets more menu buttons or subscriptions be added later, and
            // one Dispose call still releases all of them.
            var compositeDisposable = new CompositeDisposable();

            compositeDisposable.Add(_operations.AddButtonToPluginsMenu(
                "DEJAVOO plugin settings",
                OpenDejavooConfigurator));


            _subscription = compositeDisposable;
        }

        /// <summary>
        /// The menu supplies a tuple of view manager and receipt printer. Only Item1 is used. Any
        /// exception is logged and not rethrown, so a failure while opening the dialog does not
        /// propagate back into the menu callback.
        /// </summary>
        private void OpenDejavooConfigurator((IViewManager, IReceiptPrinter) arg)
        {
            try
            {
                _viewService.ShowDejavooConfiguration(arg.Item1);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, ex.Message);
            }
        }

        public void Dispose()
        {
            // This releases the menu registration added in the constructor.
            _subscription.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
