// Stand-in for WebActivatorEx (no registry here serves it): ASP.NET calls ActivationManager.Run before
// the application starts; it calls each bin assembly's PreApplicationStartMethod now, and each
// ApplicationShutdownMethod when the application's domain unloads.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;

[assembly: PreApplicationStartMethod(typeof(WebActivatorEx.ActivationManager), "Run")]

namespace WebActivatorEx
{
    public abstract class MethodAttribute : Attribute
    {
        private readonly Type type;
        private readonly string methodName;

        protected MethodAttribute(Type type, string methodName)
        {
            this.type = type;
            this.methodName = methodName;
        }

        public void Invoke()
        {
            type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class PreApplicationStartMethodAttribute : MethodAttribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName) : base(type, methodName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ApplicationShutdownMethodAttribute : MethodAttribute
    {
        public ApplicationShutdownMethodAttribute(Type type, string methodName) : base(type, methodName)
        {
        }
    }

    public static class ActivationManager
    {
        public static void Run()
        {
            var assemblies = Directory.GetFiles(HttpRuntime.BinDirectory, "*.dll")
                .Select(file => { try { return Assembly.LoadFrom(file); } catch (BadImageFormatException) { return null; } })
                .Where(assembly => assembly != null).ToList();
            // Methods run in file and attribute order here; WebActivatorEx's attributes also take
            // an Order property that sorts them.
            foreach (var attribute in assemblies.SelectMany(a => a.GetCustomAttributes<PreApplicationStartMethodAttribute>()))
            {
                attribute.Invoke();
            }
            AppDomain.CurrentDomain.DomainUnload += (sender, e) =>
            {
                foreach (var attribute in assemblies.SelectMany(a => a.GetCustomAttributes<ApplicationShutdownMethodAttribute>()))
                {
                    attribute.Invoke();
                }
            };
        }
    }
}
