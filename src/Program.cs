/*
 * Builds a Windsor container from installers found in the application directory, points the global
 * service locator at it and runs the cache service once. It then hosts the report service under
 * Topshelf. The report service is resolved once and handed to Topshelf, and stopping it also
 * disposes the container, so the container lives as long as the hosted service.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Castle.Windsor.Installer;
using CommonServiceLocator;
using System;
using Topshelf;
using Topshelf.ServiceConfigurators;
using br.ixvanor.produto.core.dominio.ControleDeCache;
using br.ixvanor.produto.core.infra.InjecaoDependencia;
using System.Configuration;
using br.ixvanor.produto.core.infra.Log;
using br.ixvanor.produto.geradorderelatorios.Tarefas;
using System.Reflection;

namespace br.ixvanor.produto.geradorderelatorios
{
    internal class Program
    {
        private static void Main()
        {
            // Contains is case-sensitive, which is why both casings of the second substring are
            // listed; assemblies matching none of them are not scanned for installers.
            var filtro = new AssemblyFilter(AppDomain.CurrentDomain.BaseDirectory, null).FilterByAssembly(x => x.FullName.Contains("ixvanor") || x.FullName.Contains("lg.") || x.FullName.Contains("Lg."));

            var container = new WindsorContainer().Install(FromAssembly.InDirectory(filtro));

            var cliente = ConfigurationManager.AppSettings["Cliente"];
            var ambiente = ConfigurationManager.AppSettings["Ambiente"];
            var clienteAmbiente = $"{cliente}-{ambiente}";
            ServiceLocator.SetLocatorProvider(() => new WindsorServiceLocator(container));

            var servicoDeCache = new ServicoDeCache();
            servicoDeCache.Execute();

            // Registered before the host runs, so it covers exceptions raised while the service runs.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            HostFactory.Run(c =>
            {
                c.StartAutomatically();
                c.RunAsLocalSystem();
                c.SetServiceName($"{ambiente}");
                c.SetDisplayName($"{ambiente}");
                c.SetDescription($"Serviço para geração de relatórios do LMS do cliente {clienteAmbiente}");

                c.EnableServiceRecovery(cfg =>
                {
                    // Topshelf takes this delay in minutes, so a failed service is restarted after
                    // one minute.
                    cfg.RestartService(1);
                });

                // Resolved outside the service lambda, so ConstructUsing gives Topshelf this same
                // instance instead of building a new one.
                var runner = container.Resolve<Servicos.ServicoDeRelatorios>();

                c.Service<Servicos.ServicoDeRelatorios>(s =>
                {
                    s.ConstructUsing(() => runner);
                    s.WhenStarted(p => p.OnStart());
                    s.WhenStopped(p =>
                    {
                        p.OnStop();
                        // Disposed only after OnStop returns, so the service's dependencies stay
                        // usable while it shuts down.
                        container.Dispose();
                    });
                });
            });

            if (Environment.UserInteractive)
            {
                // HostFactory.Run returns once the host stops; in a console session this holds the
                // window open until Enter is pressed.
                Console.ReadLine();
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var log = new LogAdapter(MethodBase.GetCurrentMethod().DeclaringType);
            log.Error((Exception)(e.ExceptionObject));
        }
    }
}
