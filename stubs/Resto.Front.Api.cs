// Stand-in for Resto.Front.Api, iikoFront's plug-in API, and for iikoFront itself: Main loads the plug-in, waits for a line, then stops it.
using Resto.Front.Api.Data.Organization;
using System;
using System.Linq;
using System.Reflection;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    public interface IOperationService
    {
        ITerminal GetHostTerminal();
        IRestaurant GetHostRestaurant();
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
    }

    public class Host : ILog, IOperationService, ITerminal, IRestaurant
    {
        private readonly string[] args;

        private Host(string[] args) => this.args = args;

        public static void Main(string[] args)
        {
            var host = new Host(args);
            PluginContext.Log = host;
            PluginContext.Operations = host;
            var pluginType = Assembly.LoadFrom(args[0]).GetTypes().Single(type => typeof(IFrontPlugin).IsAssignableFrom(type));
            using ((IFrontPlugin)Activator.CreateInstance(pluginType))
            {
                Console.ReadLine();
            }
        }

        public void Info(string message) => Console.WriteLine("INFO " + message);
        public void Warn(string message) => Console.WriteLine("WARN " + message);
        public void Error(string message) => Console.WriteLine("ERROR " + message);
        public void Error(string message, Exception exception) => Console.WriteLine("ERROR " + message + Environment.NewLine + exception);

        public ITerminal GetHostTerminal() => this;
        public IRestaurant GetHostRestaurant() => this;

        public Guid Id { get; } = Guid.NewGuid();
        string ITerminal.Name => args[1];
        string IRestaurant.Name => args[2];
        public string DepartmentCode => args[3];
    }
}

namespace Resto.Front.Api.Attributes
{
    public class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IRestaurant
    {
        string Name { get; }
        string DepartmentCode { get; }
    }
}
