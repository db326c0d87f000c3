/*
 * Starts the Web API site. Register maps routes, builds the Autofac container, installs the
 * exception filter and a JSON-only formatter, and then creates the tables by running the embedded
 * schema script. AutofacDependencyResolver gives Web API a child lifetime scope for each request,
 * and SQLiteConfiguration points EF6 at SQLite. Register takes the configuration as a parameter,
 * so TestSite can run it on an in-memory configuration.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;
using System.Linq;
using System.Net.Http.Formatting;
using System.Reflection;
using System.Web;
using System.Web.Http;
using System.Web.Http.Dependencies;
using Autofac;
using CylaZo.OrderProcess;
using CylaZo.WebApi.Filters;

namespace CylaZo.Web
{
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // Hands the global configuration to Register, which completes it once the callback
            // returns.
            GlobalConfiguration.Configure(Register);
        }

        /// <summary>
        /// 路由、容器、异常过滤器、JSON 格式化器，并建表（App_Data/Schema.sql）
        /// </summary>
        public static void Register(HttpConfiguration config)
        {
            // Action names are part of the route, so URLs read api/Controller/Action, as in
            // api/MemberInfo/MyMemberInfo.
            config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}");

            var builder = new ContainerBuilder();
            var assembly = typeof(WebApiApplication).Assembly;
            // Every type in this assembly that implements IDependency is registered under all of
            // its interfaces.
            builder.RegisterAssemblyTypes(assembly).Where(t => typeof(IDependency).IsAssignableFrom(t)).AsImplementedInterfaces();
            // Controllers are registered as themselves, so Web API builds them through the
            // resolver with constructor injection.
            builder.RegisterAssemblyTypes(assembly).Where(t => typeof(ApiController).IsAssignableFrom(t));
            config.DependencyResolver = new AutofacDependencyResolver(builder.Build());

            config.Filters.Add(new ApiExceptionFilterAttribute());
            // Clearing first leaves JSON as the only format for request and response bodies.
            config.Formatters.Clear();
            config.Formatters.Add(new JsonMediaTypeFormatter());

            using (var schema = new StreamReader(assembly.GetManifestResourceStream("Schema.sql")))
            using (var dbContext = new OrderProcessDbContext())
            {
                // The script runs on every Register call against the configured database, so it
                // must tolerate tables that already exist. If no resource is named Schema.sql, the
                // stream is null and the StreamReader constructor throws.
                dbContext.Database.ExecuteSqlCommand(schema.ReadToEnd());
            }
        }
    }

    /// <summary>
    /// 把 Autofac 容器交给 Web API
    /// </summary>
    public class AutofacDependencyResolver : IDependencyResolver
    {
        private readonly ILifetimeScope _scope;

        public AutofacDependencyResolver(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public IDependencyScope BeginScope()
        {
            // Each request gets a child lifetime scope that Web API disposes when the request
            // ends, so per-scope services live only for that request.
            return new AutofacDependencyResolver(_scope.BeginLifetimeScope());
        }

        public object GetService(Type serviceType)
        {
            // ResolveOptional returns null for unregistered types, which lets Web API fall back to
            // its own default services.
            return _scope.ResolveOptional(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            // Resolving IEnumerable of the type yields every registration, or an empty list when
            // there are none.
            return ((IEnumerable<object>)_scope.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType))).ToList();
        }

        public void Dispose()
        {
            _scope.Dispose();
        }
    }

    /// <summary>
    /// EF6 使用 SQLite
    /// </summary>
    public class SQLiteConfiguration : DbConfiguration
    {
        public SQLiteConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            // SQLiteProviderFactory (EF6 1.0.115.5) calls into a newer System.Data.SQLite than 1.0.111: take its provider services directly
            var services = typeof(SQLiteProviderFactory).Assembly.GetType("System.Data.SQLite.EF6.SQLiteProviderServices").GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)services.GetValue(null));
            // A null initializer stops EF from creating or checking the database; the tables come
            // from the schema script in Register.
            SetDatabaseInitializer<OrderProcessDbContext>(null);
        }
    }
}
