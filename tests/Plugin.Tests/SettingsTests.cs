/*
 * Tests the Dejavoo settings path: the order in which the configuration service looks for a config
 * and how it saves one, how the configurator view model loads a config and edits its terminal IDs,
 * and how the view service responds to a PIN that is not an administrator's. Each configuration
 * service gets its own memory cache, so a value cached by one instance cannot hide a file written
 * by another. The host is given "0000" as input, which the last test depends on.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using Autofac;
using LazyCache;
using LazyCache.Providers;
using Microsoft.Extensions.Caching.Memory;
using Plugin.App.Models;
using Plugin.App.Services;
using Plugin.App.Services.Configs;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Interfaces;
using ReactiveUI;
using Serilog;
using Xunit;

namespace Plugin.Tests
{
    public class SettingsTests : HostTest
    {
        /// <summary>
        /// The host reads "0000" as the answer to its next prompt; the view service test needs this
        /// not to be an administrator's PIN.
        /// </summary>
        public SettingsTests() : base("0000\n")
        {
        }

        /// <summary>A service with a cache of its own (CachingService() shares one in the process).</summary>
        private DejavooConfigurationService NewConfigurationService() => new(Host,
            new CachingService(new MemoryCacheProvider(new MemoryCache(new MemoryCacheOptions()))), Log.Logger);

        [Fact]
        public void ConfigIsTheSavedFileElseTheBaseFileElseTheDefault()
        {
            // No config file exists yet, and the directory has not even been created, so Get falls
            // back to the default server.
            Assert.Equal("https://api.spinpos.net", NewConfigurationService().Get().Server);

            // A new service is built after each file change, so its fresh cache reads what is on
            // disk now.
            Directory.CreateDirectory(ConfigsDirectory);
            File.WriteAllText(Path.Combine(ConfigsDirectory, "base.dejavoo_config.xml"),
                "<DejavooConfig><Server>https://base.example</Server></DejavooConfig>");
            Assert.Equal("https://base.example", NewConfigurationService().Get().Server);

            // The saved file takes precedence over the base file; a further fresh service reads
            // back all three saved fields.
            NewConfigurationService().Save(new DejavooConfig
                { Server = "https://saved.example", AuthToken = "token", TerminalIds = new[] { "T1", "T2" } });
            var config = NewConfigurationService().Get();
            Assert.Equal("https://saved.example", config.Server);
            Assert.Equal("token", config.AuthToken);
            Assert.Equal(new[] { "T1", "T2" }, config.TerminalIds);
        }

        /// <summary>The dialog's screen, less its window (AppRouterScreen's Window does not load under Mono).</summary>
        private sealed class Screen : IScreen
        {
            public RoutingState Router { get; } = new();
        }

        [Fact]
        public void ViewModelLoadsTheConfigAddsAndRemovesTerminalIds()
        {
            NewConfigurationService().Save(new DejavooConfig
                { Server = "https://saved.example", AuthToken = "token", TerminalIds = new[] { "T1" } });
            var viewModel = Sdk.Wpf.PluginContext.Container.Resolve<DejavooConfiguratorViewModel>(
                new NamedParameter("viewManager", Host), new TypedParameter(typeof(IScreen), new Screen()));

            Assert.Equal("https://saved.example", viewModel.Server);
            Assert.Equal("token", viewModel.Token);
            Assert.Equal(new[] { "T1" }, viewModel.TerminalIds);

            // A whitespace-only ID makes the add command unavailable; the first value of
            // CanExecute is waited on synchronously.
            viewModel.TerminalId = " ";
            Assert.False(viewModel.AddTerminalIdCommand.CanExecute.FirstAsync().Wait());

            // Adding "T1", which is already in the list, leaves one copy. After an add the input
            // field is empty.
            viewModel.TerminalId = "T1";
            viewModel.AddTerminalIdCommand.Execute().Wait();
            viewModel.TerminalId = "T2";
            viewModel.AddTerminalIdCommand.Execute().Wait();
            Assert.Equal(new[] { "T1", "T2" }, viewModel.TerminalIds);
            Assert.Equal(string.Empty, viewModel.TerminalId);

            viewModel.RemoveTerminalIdCommand.Execute("T1");
            Assert.Equal(new[] { "T2" }, viewModel.TerminalIds);
        }

        private sealed class DialogServiceSpy : IDialogService
        {
            /// <summary>
            /// Holds the type name of the last dialog shown or the title of the last notification,
            /// whichever came last.
            /// </summary>
            public string Shown;

            public void ShowDialog<TViewModel>(ProcessAttachingType attachingType, System.Windows.Rect screen,
                params Autofac.Core.Parameter[] parameters) where TViewModel : class => Shown = typeof(TViewModel).Name;

            public void ShowNotification(string title, string message, string buttonText) => Shown = title;
        }

        [Fact]
        public void ViewServiceShowsAnErrorForAPinThatIsNotAnAdministrators()
        {
            var dialogs = new DialogServiceSpy();

            // The host is passed as the view manager. With "0000" read as the PIN, the last thing
            // shown is a notification titled "Ошибка" rather than the configuration dialog.
            new ViewService(dialogs).ShowDejavooConfiguration(Host);

            Assert.Equal("Ошибка", dialogs.Shown);
        }
    }
}
