/*
 * Builds and hands out one process-wide NHibernate session factory set up through Fluent
 * NHibernate. Reading SessaoFactory builds it on first use: it resolves the assembly folder, then
 * FluentlyConfig assembles mappings, conventions, caching, the command timeout, audit listeners
 * and a SQL interceptor. The database settings come from the Database app setting and a connection
 * string that an environment variable can override. ObterSessao and ObterSessaoSemEstado open
 * sessions from the stored factory, so SessaoFactory must be read before either is called.
 */
using System;
using br.ixvanor.produto.core.persistencia.Infra;
using br.ixvanor.produto.core.persistencia.Infra.NHibernate.HqlGenerators;
using br.ixvanor.produto.core.persistencia.Infra.NHibernate.Interceptors;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using FluentNHibernate.Conventions.Helpers;
using NHibernate;
using NHibernate.Context;
using System.Configuration;
using System.Globalization;
using FluentNHibernate.Conventions;
using NHibernate.Cfg;
using Environment = System.Environment;

namespace br.ixvanor.produto.geradorderelatorios.Infra
{
    public class SessionFactoryConsole
    {
        static readonly Object SingletonLock = new Object();
        private static ISessionFactory _sessionFactory;
        private static string _assembliesFolder;
        public static ISessionFactory SessaoFactory
        {
            get
            {
                // Built on the first read; later reads return the stored factory.
                if (_sessionFactory == null)
                {
                    _sessionFactory = CreateSessionFactory();
                }
                return _sessionFactory;
            }
        }

        private static ISessionFactory CreateSessionFactory()
        {
            // The mapping scan in FluentlyConfig reads _assembliesFolder, so it must be set before
            // the configuration is built. BaseDirectory is the fallback when there is no private
            // bin path.
            _assembliesFolder = AppDomain.CurrentDomain.RelativeSearchPath;
            if (string.IsNullOrWhiteSpace(_assembliesFolder))
            {
                _assembliesFolder = AppDomain.CurrentDomain.BaseDirectory;
            }

            return FluentlyConfig.BuildSessionFactory();
        }

        public static ISession ObterSessao()
        {
            // Uses the field directly: if SessaoFactory hasn't been read yet, _sessionFactory is
            // null and this throws NullReferenceException.
            return _sessionFactory.OpenSession();
        }

        public IStatelessSession ObterSessaoSemEstado()
        {
            // An instance method over the same static factory, with the same requirement that
            // SessaoFactory has been read first.
            return _sessionFactory.OpenStatelessSession();
        }

        public static FluentConfiguration FluentlyConfig
        {
            get
            {
                // Each get builds a new configuration. The conventions apply to every fluent map
                // found in the assembly folder. The command timeout of 30 minutes is written as
                // the invariant string "1800" seconds.
                var configuration = Fluently.Configure()
                    .Database(GetDatabaseConfigurations)
                    .Mappings(m => m.FluentMappings
                            .AddFromAssembliesInPath(_assembliesFolder)
                            .Conventions.Add<CustomTableNameConvention>()
                            .Conventions.Add<CustomForeignKeyConvention>()
                            .Conventions.Add<CustomJoinedSubclassConvention>()
                            .Conventions.Add<CustomManyToManyTableNameConvention>()
                            .Conventions.Add<StringColumnLengthConvention>()
                            .Conventions.Add<StringPropertyConvention>()
                            .Conventions.Add<ColumnNullabilityConvention>()
                            .Conventions.Add(DefaultLazy.Always())
                    ).CurrentSessionContext<ThreadStaticSessionContext>()
                    .ExposeConfiguration(x => x.SetProperty("cache.provider_class", "NHibernate.Caches.SysCache.SysCacheProvider, NHibernate.Caches.SysCache"))
                     .ExposeConfiguration(x => x.SetProperty("cache.use_second_level_cache", "true"))
                    .ExposeConfiguration(x => x.SetProperty("expiration", "86400"))  // 24 horas
                      .ExposeConfiguration(x => x.SetProperty("command_timeout", TimeSpan.FromMinutes(30).TotalSeconds.ToString(CultureInfo.InvariantCulture)))
                    .ExposeConfiguration(cfg => cfg.Properties.Add("linqtohql.generatorsregistry",
                                                       typeof(CoreLinqToHqlGeneratorsRegistry).AssemblyQualifiedName))
                    .ExposeConfiguration(cfg =>
                        {
                            // Assigning replaces the listener array, so AuditEventListener is the
                            // only pre-insert listener; pre-update gets its own separate instance.
                            cfg.EventListeners.PreInsertEventListeners = new [] {new AuditEventListener() };
                        })
                     .ExposeConfiguration(cfg =>
                        {
                            cfg.EventListeners.PreUpdateEventListeners = new [] { new AuditEventListener() };
                        })
                    .ExposeConfiguration(cfg =>
                    {
                        cfg.SetInterceptor(new SqlInterceptor());
                    })
                    ;

                var database = ConfigurationManager.AppSettings["Database"];

                // A missing Database setting makes Equals throw NullReferenceException here. The
                // Oracle primary-key convention is added on top of the shared mappings.
                if (database.Equals("Oracle"))
                {
                    configuration
                        .Mappings(m => m.FluentMappings.Conventions
                                                    .Add<OraclePrimaryKeySequenceConvention>());
                }

                return configuration;
            }
        }

        static FluentNHibernate.Cfg.Db.IPersistenceConfigurer GetDatabaseConfigurations()
        {
            var database = ConfigurationManager.AppSettings["Database"];

            // Only the exact value SQLServer is accepted; any other value, null included, throws
            // ArgumentOutOfRangeException naming it.
            if (database == "SQLServer")
            {
                // Batches up to 500 statements per round trip, uses the custom 2008 dialect and
                // writes the generated SQL out.
                return MsSqlConfiguration
                    .MsSql2008
                    .ConnectionString(c => GetConnectionStringBuilder(c, "SQLServerConn"))
                    .AdoNetBatchSize(500)
                    .Dialect<CustomMSSQL2008Dialect>()
                    .ShowSql();
            }
            else
            throw new ArgumentOutOfRangeException(String.Format("Não há suporte para o banco de dados {0}!", database));
        }

        private static ConnectionStringBuilder GetConnectionStringBuilder(ConnectionStringBuilder builder, string connStrKey)
        {
            // An environment variable with the same name as the key takes precedence. If
            // SQLServerConn is set and not blank it is used verbatim; otherwise the connection
            // string stored under that key is read.
            var envConnStr = Environment.GetEnvironmentVariable(connStrKey);
            return 
                !string.IsNullOrWhiteSpace(envConnStr) ? 
                    builder.Is(envConnStr) :
                    builder.FromConnectionStringWithKey(connStrKey);
        }
    }
}
