/*
 * Shows the Dejavoo settings form and ties it to DejavooConfiguratorViewModel through ReactiveUI
 * bindings. The bindings are made when the view is activated, and they are disposed together on
 * deactivation. The constructor also applies the theme from ResourceService when the locator can
 * supply one.
 */
using System.Reactive.Disposables;
using System.Windows;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.Converters;
using Resto.Front.Api.UI;
using ReactiveUI;
using Splat;

namespace Plugin.App.Wpf.Views
{
    /// <summary>
    /// Логика взаимодействия для DejavooConfiguratorView.xaml
    /// </summary>
    public partial class DejavooConfiguratorView : IViewFor<DejavooConfiguratorViewModel>
    {
        #region Properties

        /// <summary>
        /// Storing the view model in a dependency property lets WPF and ReactiveUI assign it and
        /// notice when it changes.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel",
            typeof(DejavooConfiguratorViewModel),
            typeof(DejavooConfiguratorView)
        );
        public DejavooConfiguratorViewModel ViewModel
        {
            get => (DejavooConfiguratorViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }
        /// <summary>
        /// The non-generic setter casts, so any object that is not a DejavooConfiguratorViewModel
        /// throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (DejavooConfiguratorViewModel)value;
        }

        #endregion

        public DejavooConfiguratorView()
        {
            InitializeComponent();

            // BindViewModel runs on each activation and gets a fresh disposable, so bindings do
            // not pile up across activations.
            this.WhenActivated(BindViewModel);

            // The theme is applied only when both the locator and the service are available; if
            // either is missing, the view keeps its default resources.
            var service = Locator.Current?.GetService<Sdk.Wpf.Services.ResourceService>();
            service?.SetTheme(this.Resources);
        }

        /// <summary>
        /// Биндим вьюшку к вьюмодели
        /// </summary>
        private void BindViewModel(CompositeDisposable disposable)
        {
            this
                .Bind(ViewModel, x => x.Server, x => x.ServerInput.Text)
                .DisposeWith(disposable);
            this
                .Bind(ViewModel, x => x.Token, x => x.TokenInput.Text)
                .DisposeWith(disposable);
            this
                .Bind(ViewModel, x => x.TerminalId, x => x.TerminalIdInput.Text)
                .DisposeWith(disposable);

            // Each input control gets the view model's ViewManager through the same two-way Bind
            // that is used for the text fields.
            this
                .Bind(ViewModel, x => x.ViewManager, x => x.ServerInput.ViewManager)
                .DisposeWith(disposable);
            this
                .Bind(ViewModel, x => x.ViewManager, x => x.TokenInput.ViewManager)
                .DisposeWith(disposable);
            this
                .Bind(ViewModel, x => x.ViewManager, x => x.TerminalIdInput.ViewManager)
                .DisposeWith(disposable);

            // A one-way binding is enough: when LoadConfig replaces the collection, ItemsSource
            // follows the new instance.
            this
                .OneWayBind(ViewModel, x => x.TerminalIds, x => x.TerminalIdList.ItemsSource)
                .DisposeWith(disposable);


            this
                .BindCommand(ViewModel, x => x.AddTerminalIdCommand, x => x.AddTerminalButton)
                .DisposeWith(disposable);

            this
                .BindCommand(ViewModel, x => x.SaveConfigCommand, x => x.ContinueButton)
                .DisposeWith(disposable);

            // The save command's IsExecuting flag drives the Visibility of the whole view through
            // TrueToHiddenConverter, not that of one control.
            this
                .WhenAnyObservable(x => x.ViewModel.SaveConfigCommand.IsExecuting)
                .BindTo(this, x => x.Visibility, null, new TrueToHiddenConverter())
                .DisposeWith(disposable);

            this
                .BindCommand(ViewModel, x => x.CloseCommand, x => x.CloseButton)
                .DisposeWith(disposable);
        }
    }
}
