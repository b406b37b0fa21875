// Stand-in for the maker's Plugin.Sdk: the extensions that build the plugin's container and join it to the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using Awesome.Worker.Base;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Resto.Front.Api;
using Resto.Front.Api.Devices;
using IFrontPlugin = Plugin.Sdk.Interfaces.IFrontPlugin;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Display;

namespace Plugin.Sdk.Extensions.Builder
{
    public static class ContainerBuilderExtensions
    {
        /// <summary>The host's services.</summary>
        public static ContainerBuilder AddIiko(this ContainerBuilder builder)
        {
            builder.Register(_ => PluginContext.Operations).As<IOperationService>().ExternallyOwned();
            builder.Register(_ => PluginContext.Integration).As<IPluginIntegrationService>().ExternallyOwned();
            return builder;
        }

        /// <summary>The Serilog logger, enriched with the plugin's tags and constants, writing into the host's log.</summary>
        public static ContainerBuilder AddLogger(this ContainerBuilder builder,
            Func<LoggerConfiguration> configuration, Func<IComponentContext, Dictionary<string, string>> tags)
        {
            builder.Register(context =>
                {
                    var loggerConfiguration = configuration().WriteTo.Sink(new HostLogSink());
                    foreach (var tag in tags(context))
                        loggerConfiguration.Enrich.WithProperty(tag.Key, tag.Value);

                    if (context.TryResolve<IGeneralConstantsService>(out var constants))
                        loggerConfiguration
                            .Enrich.WithProperty(nameof(constants.ProjectName), constants.ProjectName)
                            .Enrich.WithProperty(nameof(constants.ReleaseVersion), constants.ReleaseVersion)
                            .Enrich.WithProperty(nameof(constants.ReleaseType), constants.ReleaseType);

                    return Log.Logger = loggerConfiguration.CreateLogger();
                })
                .As<ILogger>()
                .SingleInstance();
            return builder;
        }

        public static ContainerBuilder AddAndRegisterWorkers(this ContainerBuilder builder, Assembly assembly,
            CompositeDisposable subscription)
        {
            builder.RegisterTypes(Find<BaseWorker>(assembly)).AsSelf().SingleInstance()
                .OnActivated(e => subscription.Add((IDisposable)e.Instance));
            return builder;
        }

        public static ContainerBuilder AddAndRegisterHandlers(this ContainerBuilder builder, Assembly assembly,
            CompositeDisposable subscription)
        {
            builder.RegisterTypes(Find<IEventsHandler>(assembly)).AsSelf().As<IEventsHandler>().SingleInstance()
                .OnActivated(e =>
                {
                    if (e.Instance is IDisposable handler)
                        subscription.Add(handler);
                });
            return builder;
        }

        /// <summary>The payment processors, each registered with the host when created.</summary>
        public static ContainerBuilder AddAndRegisterPaymentProcessors(this ContainerBuilder builder,
            Assembly assembly, CompositeDisposable subscription)
        {
            builder.RegisterTypes(Find<IPaymentProcessor>(assembly)).AsSelf().As<IPaymentProcessor>().SingleInstance()
                .OnActivated(e => subscription.Add(
                    e.Context.Resolve<IOperationService>().RegisterPaymentSystem((IPaymentProcessor)e.Instance)));
            return builder;
        }

        /// <summary>The cheque task processors, each registered with the host when created.</summary>
        public static ContainerBuilder AddAndRegisterChequeTaskProcessor(this ContainerBuilder builder,
            Assembly assembly, CompositeDisposable subscription)
        {
            builder.RegisterTypes(Find<IChequeTaskProcessor>(assembly)).AsSelf().As<IChequeTaskProcessor>()
                .SingleInstance()
                .OnActivated(e => subscription.Add(e.Context.Resolve<IOperationService>()
                    .RegisterChequeTaskProcessor((IChequeTaskProcessor)e.Instance)));
            return builder;
        }

        /// <summary>The plugin's own registrations.</summary>
        public static ContainerBuilder AddPluginConfigurations(this ContainerBuilder builder, IFrontPlugin plugin)
        {
            plugin.Configuration(builder);
            return builder;
        }

        public static ContainerBuilder AddGeneralConstantsService<T>(this ContainerBuilder builder)
            where T : IGeneralConstantsService
        {
            builder.RegisterType<T>().As<IGeneralConstantsService>().SingleInstance();
            return builder;
        }

        /// <summary>The assembly's *Service classes, as themselves, their interfaces and their base classes.</summary>
        public static ContainerBuilder RegisterServices(this ContainerBuilder builder, Assembly assembly)
        {
            foreach (var type in Find<object>(assembly).Where(t => t.Name.EndsWith("Service")))
            {
                var services = type.GetInterfaces().ToList();
                for (var baseType = type.BaseType; baseType != typeof(object); baseType = baseType.BaseType)
                    services.Add(baseType);

                builder.RegisterType(type).AsSelf().As(services.ToArray()).SingleInstance();
            }

            return builder;
        }

        /// <summary>The assembly's types, less those that cannot load (WPF's, under Mono).</summary>
        public static IEnumerable<Type> GetLoadableTypes(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }

        private static Type[] Find<T>(Assembly assembly) => assembly.GetLoadableTypes()
            .Where(t => t.IsClass && !t.IsAbstract && typeof(T).IsAssignableFrom(t))
            .ToArray();

        private sealed class HostLogSink : ILogEventSink
        {
            private readonly MessageTemplateTextFormatter _formatter =
                new("[{ProjectName} {ReleaseVersion}] {Message:lj}");

            public void Emit(LogEvent logEvent)
            {
                var message = new StringWriter();
                _formatter.Format(logEvent, message);

                if (logEvent.Level >= LogEventLevel.Error)
                    PluginContext.Log.Error(message.ToString(), logEvent.Exception);
                else if (logEvent.Level == LogEventLevel.Warning)
                    PluginContext.Log.Warn(message.ToString());
                else
                    PluginContext.Log.Info(message.ToString());
            }
        }
    }
}

namespace Plugin.Sdk.Extensions.Container
{
    public static class ContainerExtensions
    {
        /// <summary>Creates every registered component that has the [Precreation] attribute.</summary>
        public static IContainer CreateAllWithPrecreationAttribute(this IContainer container)
        {
            foreach (var registration in container.ComponentRegistry.Registrations.ToList())
            {
                var type = registration.Activator.LimitType;
                if (type.IsDefined(typeof(PrecreationAttribute), false))
                    container.Resolve(type);
            }

            return container;
        }

        public static IContainer RunPlugin(this IContainer container, IFrontPlugin plugin,
            CompositeDisposable subscription)
        {
            plugin.Run(container, subscription);
            return container;
        }
    }
}
