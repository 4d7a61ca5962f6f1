// Stand-in for Awesome.Iiko.ViewSession, the maker's view library; no views are shown here.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize() => Serilog.Log.Information("View session initialized.");
        public static void Shutdown() => Serilog.Log.Information("View session shut down.");
    }
}
