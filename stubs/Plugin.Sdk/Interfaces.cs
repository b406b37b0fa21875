// Stand-in for the maker's Plugin.Sdk: the plugin's contracts with the SDK.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Autofac;

namespace Plugin.Sdk.Interfaces
{
    /// <summary>The plugin's own part of the start: its tags, registrations, run and stop.</summary>
    public interface IFrontPlugin
    {
        Dictionary<string, string> GetTags(IComponentContext context);
        void Configuration(ContainerBuilder builder);
        void Run(IContainer container, CompositeDisposable subscription);
        void Stop(IContainer container);
    }

    /// <summary>The plugin's constants that the SDK writes into every log event.</summary>
    public interface IGeneralConstantsService
    {
        string ProjectName { get; }
        string ReleaseVersion { get; }
        string ReleaseType { get; }
    }

    /// <summary>A class that handles the host's events: created and kept by the SDK until the plugin stops.</summary>
    public interface IEventsHandler
    {
    }
}

namespace Plugin.Sdk.Attributes
{
    /// <summary>A component created as soon as the container is built.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PrecreationAttribute : Attribute
    {
    }
}
