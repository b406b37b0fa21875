/*
 * Backs the Dejavoo settings screen, where the user edits the server, the auth token and a list of
 * terminal ids. The constructor builds the commands and logs their failures, then starts
 * LoadConfig at once. LoadConfig copies the stored config into the bound properties on the
 * main-thread scheduler. AddTerminalId and RemoveTerminalIdCommand change that list in place.
 * SaveConfig writes the current values back through the configuration service and then closes the
 * host window on its dispatcher.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using System.Windows.Threading;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Serilog;
using Resto.Front.Api.UI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Clients.Dejavoo.Interfaces;
using Plugin.App.Models;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.Interfaces;

namespace Plugin.App.Wpf.ViewModels
{
    public partial class DejavooConfiguratorViewModel : ReactiveObject, IRoutableViewModel
    {
        #region Private fields

        /// <summary>
        /// Holds the two ThrownExceptions subscriptions and AddTerminalIdCommand, so all three
        /// share one lifetime.
        /// </summary>
        private readonly CompositeDisposable _disposables;

        private readonly ILogger _logger;
        private readonly BaseConfigurationService<DejavooConfig> _configurationService;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// The last value read by LoadConfig; SaveConfig builds a new DejavooConfig from the
        /// properties and does not change this object.
        /// </summary>
        private DejavooConfig _config;

        #endregion

        #region Designer

        /// <summary>
        /// HostScreen must be an AppRouterScreen with a View; otherwise the `as` cast yields null
        /// and reading this property throws.
        /// </summary>
        public Dispatcher Dispatcher => (HostScreen as AppRouterScreen).View.Dispatcher;

        #endregion

        #region Properties

        public string UrlPathSegment { get; } = "DejavooConfiguratorView";

        public IScreen HostScreen { get; }

        public IViewManager ViewManager { get; }

        #endregion

        #region Reactive Properties

        [Reactive]
        public partial string Server { get; set; }
        [Reactive]
        public partial string Token { get; set; }
        
        [Reactive]
        public partial string TerminalId { get; set; }

        /// <summary>
        /// LoadConfig replaces this collection with a new instance, while the add and remove
        /// commands change it in place.
        /// </summary>
        [Reactive]
        public partial ObservableCollection<string> TerminalIds { get; set; }

        #endregion

        #region Reactive Commands

        public ICommand RemoveTerminalIdCommand { get; }
        public ReactiveCommand<Unit, Unit> AddTerminalIdCommand { get; }

        public ReactiveCommand<Unit, Unit> LoadConfigCommand { get; }
        public ReactiveCommand<Unit, Unit> SaveConfigCommand { get; }

        /// <summary>
        /// Each read of this property creates a new command that closes the same host window.
        /// </summary>
        public ReactiveCommand<Unit, Unit> CloseCommand => ReactiveCommand.Create((HostScreen as AppRouterScreen).View.Close);

        #endregion

        public DejavooConfiguratorViewModel(
            ILogger logger,
            BaseConfigurationService<DejavooConfig> configurationService,
            IScreen screen, IDialogService dialogService,
            IViewManager viewManager)
        {
            HostScreen = screen;
            ViewManager = viewManager;
            _configurationService = configurationService;
            _dialogService = dialogService;
            _logger = logger;

            LoadConfigCommand = ReactiveCommand.CreateFromObservable(LoadConfig);
            SaveConfigCommand = ReactiveCommand.CreateFromObservable(SaveConfig);

            // With these subscriptions, load and save failures are only logged, and ReactiveUI
            // does not pass them to its default exception handler.
            _disposables = new CompositeDisposable
            {
                LoadConfigCommand.ThrownExceptions.Subscribe(ex =>
                {
                    _logger.Error(ex, ex.Message);
                }),
                SaveConfigCommand.ThrownExceptions.Subscribe(ex =>
                {
                    _logger.Error(ex, ex.Message);
                })
            };

            // The command parameter is the id string to drop; an id that is not in the list leaves
            // the list unchanged.
            RemoveTerminalIdCommand = ReactiveCommand.Create<string>(item => TerminalIds.Remove(item));

            // ReSharper disable once PossibleNullReferenceException
            AddTerminalIdCommand = ReactiveCommand.CreateFromObservable(AddTerminalId, this.WhenAnyValue(x => x.TerminalId)
                    .Select(x => !string.IsNullOrWhiteSpace(x)))
                .DisposeWith(_disposables);

            // The result is not awaited, so the properties are filled only when the main-thread
            // scheduler runs LoadConfig's action.
            LoadConfigCommand.Execute().RunAsync(CancellationToken.None);
        }

        /// <summary>
        /// The command can run only while TerminalId is not blank. The input is cleared whether or
        /// not the id was added.
        /// </summary>
        public IObservable<Unit> AddTerminalId()
        {
            return Observable.Start(() =>
            {
                // Matching uses the default string equality, which is case-sensitive. With the
                // list ["A"], the input "A" is skipped, but "a" is added.
                if (!TerminalIds.Contains(TerminalId))
                {
                    TerminalIds.Add(TerminalId);
                }

                TerminalId = string.Empty;
            }, RxApp.MainThreadScheduler);
        }

        public IObservable<Unit> LoadConfig()
        {
            return Observable.Start(() =>
            {
                _config = _configurationService.Get();

                Server = _config.Server;
                Token = _config.AuthToken;
                // A stored config with no terminal ids gives an empty list, so the add and remove
                // commands always have a collection to change.
                TerminalIds = new ObservableCollection<string>(_config.TerminalIds ?? Enumerable.Empty<string>());
            }, RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// StartAsync keeps IsExecuting true until the inner task ends. The view uses that flag to
        /// hide itself while a save runs.
        /// </summary>
        public IObservable<Unit> SaveConfig()
        {
            return Observable.StartAsync(() =>
            {
                // The save runs inside a task started by Task.Factory.StartNew, so Server, Token
                // and TerminalIds are read from that task.
                return Task.Factory.StartNew(() =>
                {
                    _configurationService.Save(new DejavooConfig
                    {
                        Server = Server,
                        AuthToken = Token,
                        TerminalIds = TerminalIds.ToArray()
                    });
                    
                    // The window is touched only through its dispatcher, and only after Save
                    // returns. If Save throws, the window stays open and the error reaches the
                    // logging subscription.
                    Dispatcher.Invoke(() =>
                    {
                        (HostScreen as AppRouterScreen).View.Close();
                    });
                });
            }, RxApp.MainThreadScheduler);
        }
    }
}
