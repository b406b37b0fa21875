/*
 * Serves as the host's entry point for the plugin. The constructor builds an Autofac container in
 * one chain: it registers workers, handlers, payment and cheque processors, screens and services
 * from this assembly, all tied to one shared CompositeDisposable. It then publishes the container
 * to the locator, precreates the attributed types and runs the plugin. Any failure there is logged
 * and swallowed, so some fields can stay null. Dispose stops the plugin, then disposes the
 * container, then the subscriptions; each step is guarded on its own, so a failure in one does not
 * skip the others.
 */
using System;
using System.Reactive.Disposables;
using System.Reflection;
using System.Runtime.InteropServices;
using Autofac;
using Plugin.Sdk.Extensions.Builder;
using Plugin.Sdk.Extensions.Container;
using Plugin.Sdk.Wpf.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using Plugin.App.Services;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        private readonly Autofac.IContainer _container;
        private readonly Sdk.Interfaces.IFrontPlugin _frontPlugin;
        private readonly CompositeDisposable _subscription;

        public EntryPoint()
        {
            try
            {
                var executingAssembly = Assembly.GetExecutingAssembly();
                _subscription = new CompositeDisposable();
                _frontPlugin = new FrontPlugin();

                // Build must come before the locator and precreation steps, because they need the
                // finished container. RunPlugin comes last, after the precreated types already
                // exist.
                _container = new ContainerBuilder()
                    .AddIiko()
                    .AddLogger(() => new LoggerConfiguration(), _frontPlugin.GetTags)

                    .AddAndRegisterWorkers(executingAssembly, _subscription)
                    .AddAndRegisterHandlers(executingAssembly, _subscription)

                    .AddPluginConfigurations(_frontPlugin)

                    .AddGeneralConstantsService<GeneralConstantsService>()

                    .AddAndRegisterPaymentProcessors(executingAssembly, _subscription)
                    .AddAndRegisterChequeTaskProcessor(executingAssembly, _subscription)

                    .RegisterScreens(executingAssembly)
                    .RegisterServices(executingAssembly)

                    .Build()
                    .SetContainerToLocator(Sdk.Wpf.PluginContext.SetContainer)
                    .SetReactiveLifetimeScope()
                    .CreateAllWithPrecreationAttribute()
                    .RunPlugin(_frontPlugin, _subscription);
            }
            catch (Exception ex)
            {
                // After a failure here, Dispose still runs its steps, and any
                // NullReferenceException from an unset field is caught and logged there.
                PluginContext.Log.Error(ex.Message, ex);
            }
        }

        public void Dispose()
        {
            try
            {
                // Stop runs first, while the container it receives is still undisposed.
                _frontPlugin.Stop(_container);
            }
            catch (InvalidComObjectException ex)
            {
                PluginContext.Log.Warn(ex.Message);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            try
            {
                _container.Dispose();
            }
            catch (InvalidComObjectException ex)
            {
                PluginContext.Log.Warn(ex.Message);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            try
            {
                // The shared subscriptions are disposed last, after the container.
                _subscription.Dispose();
            }
            catch (InvalidComObjectException ex)
            {
                PluginContext.Log.Warn(ex.Message);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            // Serilog is flushed after every disposal step, so messages from those steps are
            // written. The closing message goes through PluginContext.Log, not Serilog.
            Serilog.Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
