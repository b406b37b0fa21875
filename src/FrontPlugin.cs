/*
 * Supplies this plugin's registrations and hooks to the SDK: a single shared cache, the Dejavoo
 * payment client, and a client config built from the stored DejavooConfig. The tag, Run and Stop
 * hooks add nothing.
 */
using System.Collections.Generic;
using System.Reactive.Disposables;
using Autofac;
using Clients.Dejavoo.Clients;
using Clients.Dejavoo.Interfaces;
using Clients.Dejavoo.Models.Configs;
using LazyCache;
using Plugin.App.Models;
using Plugin.Sdk.Services;

namespace Plugin
{
    public class FrontPlugin : Sdk.Interfaces.IFrontPlugin
    {
        /// <summary>
        /// Each call returns a new empty dictionary, so no extra tags are supplied.
        /// </summary>
        public Dictionary<string, string> GetTags(IComponentContext context)
        {
            var tags = new Dictionary<string, string>();

            return tags;
        }

        public void Configuration(ContainerBuilder builder)
        {
            builder
                .Register(context => new CachingService())
                .As<IAppCache>()
                .SingleInstance();

            // With no lifetime set, Autofac makes a new PaymentClient for every resolution.
            builder
                .RegisterType<PaymentClient>()
                .As<IPaymentClient>();

            builder
                .Register(context =>
                {
                    // This delegate has no lifetime set either, so the stored config is read again
                    // at every resolution and a newly saved Server is used from then on.
                    var configuration = context.Resolve<BaseConfigurationService<DejavooConfig>>().Get();

                    return new DejavooClientConfig()
                    {
                        Server = configuration.Server,
                    };
                })
                .AsSelf();
        }

        public void Run(IContainer container, CompositeDisposable subscription)
        {
        }

        public void Stop(IContainer container)
        {
        }
    }
}
