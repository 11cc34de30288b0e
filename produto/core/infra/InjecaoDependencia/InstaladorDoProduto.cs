using Castle.MicroKernel.Lifestyle;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;

namespace br.ixvanor.produto.core.infra.InjecaoDependencia
{
    /// <summary>
    /// Registers the product's repositories and services, each under its own class and its default
    /// interfaces, with the program's per-thread scope.
    /// </summary>
    public class InstaladorDoProduto : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.Register(Classes.FromThisAssembly()
                .Where(tipo => tipo.Name.StartsWith("Repositorio") || tipo.Name.StartsWith("Servico"))
                .WithService.Self()
                .WithService.DefaultInterfaces()
                .LifestyleScoped<HybridPerWebRequestPerThreadScopeAccessor>());
        }
    }
}
