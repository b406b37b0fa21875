// Stand-in for the maker's Plugin.Sdk.Wpf: the modal dialogs that the plugin's screens are shown in.
using System.Linq;
using System.Reactive.Concurrency;
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Autofac.Core;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.Enums
{
    public enum ProcessAttachingType
    {
        /// <summary>The host's main window is hidden while the dialog is open.</summary>
        HideMainWindow
    }
}

namespace Plugin.Sdk.Wpf.Helpers
{
    public static class ScreenHelper
    {
        /// <summary>The work area of the primary screen.</summary>
        public static Rect GetPrimaryScreen() => SystemParameters.WorkArea;
    }
}

namespace Plugin.Sdk.Wpf.ViewModels
{
    public class AppRouterScreen : IScreen
    {
        public RoutingState Router { get; } = new();

        /// <summary>The window that shows the screen.</summary>
        public Window View { get; set; }
    }
}

namespace Plugin.Sdk.Wpf.Interfaces
{
    public interface IDialogService
    {
        /// <summary>Shows the view of <typeparamref name="TViewModel"/> in a modal window on the screen.</summary>
        void ShowDialog<TViewModel>(ProcessAttachingType attachingType, Rect screen, params Parameter[] parameters)
            where TViewModel : class;

        /// <summary>Shows a modal message with one button.</summary>
        void ShowNotification(string title, string message, string buttonText);
    }
}

namespace Plugin.Sdk.Wpf.Services
{
    public sealed class DialogService : IDialogService
    {
        public void ShowDialog<TViewModel>(ProcessAttachingType attachingType, Rect screen,
            params Parameter[] parameters) where TViewModel : class
        {
            var window = new Window
            {
                WindowStyle = WindowStyle.None, WindowStartupLocation = WindowStartupLocation.Manual, Topmost = true,
                Left = screen.Left, Top = screen.Top, Width = screen.Width, Height = screen.Height
            };
            RxApp.MainThreadScheduler = new DispatcherScheduler(window.Dispatcher);

            var hostScreen = new AppRouterScreen { View = window };
            var view = PluginContext.Container.Resolve<IViewFor<TViewModel>>();
            view.ViewModel = PluginContext.Container.Resolve<TViewModel>(
                parameters.Append(new TypedParameter(typeof(IScreen), hostScreen)));
            window.Content = view;

            var mainWindow = Application.Current?.MainWindow;
            if (attachingType == ProcessAttachingType.HideMainWindow)
                mainWindow?.Hide();
            window.ShowDialog();
            mainWindow?.Show();
        }

        public void ShowNotification(string title, string message, string buttonText)
        {
            var window = new Window
            {
                Title = title, SizeToContent = SizeToContent.WidthAndHeight, Topmost = true,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            var button = new Button { Content = buttonText, IsDefault = true, Margin = new Thickness(0, 20, 0, 0) };
            button.Click += (_, _) => window.Close();
            window.Content = new StackPanel
            {
                Margin = new Thickness(20),
                Children = { new TextBlock { Text = message, MaxWidth = 400, TextWrapping = TextWrapping.Wrap }, button }
            };
            window.ShowDialog();
        }
    }
}
