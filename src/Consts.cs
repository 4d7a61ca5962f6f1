/// <summary>
/// Compile-time settings shared across the plugin: the license module id, log endpoints, and the
/// release and project names that are attached to every log event.
/// </summary>
public static class Consts
{
    public const int PluginLicenseModuleId = 21016318;
    public const string SentryDsn = "https://00000000000000000000000000000000@sentry.example/0";
    public const string ElkUrl = "https://logs.example";
    public const string ReleaseVersion = "3.21.20";
    public const string ReleaseType = "dev";
    public const string ProjectName = "iiko-sailplay";
    public const string SourceName = "plugin";

    public const string PluginName = "SailPlayPlugin";

}
