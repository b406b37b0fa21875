// Stand-in for the maker's Plugin.Sdk.Wpf: the extensions that join the plugin's screens to the container,
// ReactiveUI and the host.
using System;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Core;
using Plugin.Sdk.Extensions.Builder;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Resto.Front.Api.UI;
using Splat;

namespace Plugin.Sdk.Wpf
{
    public static class PluginContext
    {
        public static IContainer Container { get; private set; }

        public static void SetContainer(IContainer container) => Container = container;
    }
}

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class WpfExtensions
    {
        /// <summary>The assembly's view models and views, the dialog and resource services.</summary>
        public static ContainerBuilder RegisterScreens(this ContainerBuilder builder, Assembly assembly)
        {
            foreach (var type in assembly.GetLoadableTypes().Where(t => t.IsClass && !t.IsAbstract))
            {
                if (typeof(IRoutableViewModel).IsAssignableFrom(type))
                    builder.RegisterType(type).AsSelf();

                var view = type.GetInterfaces()
                    .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IViewFor<>));
                if (view != null)
                    builder.RegisterType(type).As(view);
            }

            builder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
            builder.RegisterType<ResourceService>().AsSelf().SingleInstance();
            return builder;
        }

        public static IContainer SetContainerToLocator(this IContainer container, Action<IContainer> setter)
        {
            setter(container);
            return container;
        }

        /// <summary>Splat's Locator, which ReactiveUI and the views use, resolves the container's services.</summary>
        public static IContainer SetReactiveLifetimeScope(this IContainer container)
        {
            var types = container.ComponentRegistry.Registrations
                .SelectMany(r => r.Services).OfType<TypedService>().Select(s => s.ServiceType).Distinct();
            foreach (var type in types)
                Locator.CurrentMutable.Register(() => container.Resolve(type), type);

            Locator.CurrentMutable.Register(() => new ViewActivationFetcher(), typeof(IActivationForViewFetcher));
            Locator.CurrentMutable.Register(() => new DependencyPropertyObservable(), typeof(ICreatesObservableForProperty));
            return container;
        }

        /// <summary>Asks the cashier for a PIN and the host whether it is an administrator's.</summary>
        public static bool CheckAdminPermission(this IViewManager viewManager) =>
            Resto.Front.Api.PluginContext.Operations.IsAdministratorPin(
                viewManager.ShowKeyboard("Введите пин-код администратора", string.Empty));
    }
}
