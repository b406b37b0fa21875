// Stand-in for the maker's Plugin.Sdk: a config kept as XML in the host's configs folder.
using System.IO;
using System.Xml.Serialization;
using LazyCache;
using Resto.Front.Api;
using Serilog;

namespace Plugin.Sdk.Services
{
    public abstract class BaseConfigurationService<T> where T : class
    {
        private readonly IPluginIntegrationService _integrationService;
        private readonly IAppCache _appCache;
        private readonly ILogger _logger;

        protected BaseConfigurationService(IPluginIntegrationService integrationService, IAppCache appCache,
            ILogger logger)
        {
            _integrationService = integrationService;
            _appCache = appCache;
            _logger = logger;
        }

        /// <summary>The config that is read when the plugin has saved none of its own.</summary>
        protected abstract string BaseConfigFileName { get; }

        protected abstract string ConfigFileName { get; }

        protected abstract T GetDefaultConfig();

        /// <summary>The config from <see cref="ConfigFileName"/>, else <see cref="BaseConfigFileName"/>, else the default.</summary>
        public T Get() => _appCache.GetOrAdd(PathOf(ConfigFileName), Load);

        public void Save(T config)
        {
            var path = PathOf(ConfigFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, config);
            }

            _appCache.Add(path, config);
            _logger.Information("Config saved to {Path}", path);
        }

        private T Load()
        {
            foreach (var path in new[] { PathOf(ConfigFileName), PathOf(BaseConfigFileName) })
            {
                if (!File.Exists(path))
                    continue;

                _logger.Information("Config read from {Path}", path);
                using var stream = File.OpenRead(path);
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }

            return GetDefaultConfig();
        }

        private string PathOf(string fileName) =>
            Path.Combine(_integrationService.GetConfigsDirectoryPath(), fileName);
    }
}
