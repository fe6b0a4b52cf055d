// Stand-in for Ninject, Ninject.Web.Common and Ninject.MVC5 (no registry here serves them): a kernel that
// builds bound types and unbound concrete classes by constructor injection, and hands itself to MVC.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        IBindingToSyntax<T> Bind<T>();
        object Get(Type service);
    }

    public interface IBindingToSyntax<T>
    {
        void To<TImplementation>() where TImplementation : T;
        void ToMethod(Func<IKernel, T> method);
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, Func<object>> bindings = new Dictionary<Type, Func<object>>();

        public IBindingToSyntax<T> Bind<T>()
        {
            return new Binding<T>(this);
        }

        /// <summary>Builds the service, or returns null for an unbound interface, abstract or simple type.</summary>
        public object Get(Type service)
        {
            Func<object> factory;
            if (bindings.TryGetValue(service, out factory))
            {
                return factory();
            }
            // An unbound interface, abstract type, value type or string gives null here; Ninject's
            // Get throws an ActivationException for a type it cannot resolve.
            if (service.IsAbstract || service.IsInterface || service.IsValueType || service == typeof(string))
            {
                return null;
            }
            var constructor = service.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return constructor.Invoke(constructor.GetParameters().Select(p => Get(p.ParameterType)).ToArray());
        }

        public void Dispose()
        {
            bindings.Clear();
        }

        private class Binding<T> : IBindingToSyntax<T>
        {
            private readonly StandardKernel kernel;

            public Binding(StandardKernel kernel)
            {
                this.kernel = kernel;
            }

            public void To<TImplementation>() where TImplementation : T
            {
                // A second binding for the same type replaces the first here, while Ninject keeps
                // both and then fails Get for more than one match.
                kernel.bindings[typeof(T)] = () => kernel.Get(typeof(TImplementation));
            }

            public void ToMethod(Func<IKernel, T> method)
            {
                kernel.bindings[typeof(T)] = () => method(kernel);
            }
        }
    }
}

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        private static IKernel kernel;

        public IKernel Kernel
        {
            get { return kernel; }
        }

        public void Initialize(Func<IKernel> createKernel)
        {
            kernel = createKernel();
            DependencyResolver.SetResolver(new NinjectDependencyResolver(kernel));
        }

        public void ShutDown()
        {
            if (kernel != null)
            {
                kernel.Dispose();
                kernel = null;
            }
        }
    }

    public class NinjectDependencyResolver : IDependencyResolver
    {
        private readonly IKernel kernel;

        public NinjectDependencyResolver(IKernel kernel)
        {
            this.kernel = kernel;
        }

        public object GetService(Type serviceType)
        {
            return kernel.Get(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            var service = kernel.Get(serviceType);
            // At most one service is returned here, whereas Ninject's resolver returns one per
            // binding.
            return service == null ? new object[0] : new[] { service };
        }
    }

    /// <summary>Starts the modules bound to IHttpModule in the kernel.</summary>
    public class NinjectHttpModule : IHttpModule
    {
        private IHttpModule module;

        public void Init(HttpApplication application)
        {
            module = (IHttpModule)new Bootstrapper().Kernel.Get(typeof(IHttpModule));
            if (module != null)
            {
                module.Init(application);
            }
        }

        public void Dispose()
        {
            if (module != null)
            {
                module.Dispose();
            }
        }
    }

    /// <summary>Nothing here is scoped to a request, so there is nothing to release at its end.</summary>
    public class OnePerRequestHttpModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Nothing here is injected into the HttpApplication.</summary>
    public class HttpApplicationInitializationHttpModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
        }

        public void Dispose()
        {
        }
    }
}
