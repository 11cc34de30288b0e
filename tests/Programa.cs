using System;
using br.ixvanor.produto.core.dominio.ControleDeCache;
using br.ixvanor.produto.core.infra.InjecaoDependencia;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Castle.Windsor.Installer;
using CommonServiceLocator;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    /// <summary>
    /// The container, the service locator and the cache as Program.Main sets them up, against the
    /// SQL Server stand-in and Azurite that .ci/run (or ./run.sh deps) starts.
    /// </summary>
    public class Programa : IDisposable
    {
        public IWindsorContainer Container { get; }

        public Programa()
        {
            var filtro = new AssemblyFilter(AppDomain.CurrentDomain.BaseDirectory, null).FilterByAssembly(x => x.FullName.Contains("ixvanor") || x.FullName.Contains("lg.") || x.FullName.Contains("Lg."));
            Container = new WindsorContainer().Install(FromAssembly.InDirectory(filtro));
            ServiceLocator.SetLocatorProvider(() => new WindsorServiceLocator(Container));
            new ServicoDeCache().Execute();
        }

        public void Dispose()
        {
            Container.Dispose();
        }
    }

    [CollectionDefinition("Programa")]
    public class ColecaoPrograma : ICollectionFixture<Programa>
    {
    }
}
