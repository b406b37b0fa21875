/*
 * Gives the SDK the plugin's fixed values through IGeneralConstantsService: the license module id,
 * user PIN, release version and type, project name, and the error and log endpoints.
 */
using Plugin.Sdk.Interfaces;

namespace Plugin.App.Services
{
    public sealed class GeneralConstantsService : IGeneralConstantsService
    {
        /// <summary>
        /// PluginLicense and Version are const, so C# copies their values into any assembly that
        /// reads them at compile time; after changing them, rebuild those callers too.
        /// </summary>
        public const int PluginLicense = 21016318;
        public const string Version = "0.1.5";

        public int PluginLicenseModuleId => PluginLicense;
        public string IikoUserPin => "<USER_PIN>";
        public string ReleaseVersion => Version;


        public string SentryDsn => "https://sentry-key@sentry.example/94";
        public string ElkUrl => "https://logs.example";
        public string ProjectName => "Iiko-dejavoo";
        public string ReleaseType => "dev";
    }
}
