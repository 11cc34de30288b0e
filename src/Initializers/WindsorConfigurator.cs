/*
 * Points the product's session factory at this program's and registers this program's services
 * with the Castle Windsor container. Every registration uses the hybrid per-web-request/per-thread
 * scope. Within one web request or thread, the unit of work, the coupon export service and the
 * mappers are each resolved once and shared.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Infra;
using br.ixvanor.produto.geradorderelatorios.Infra;
using br.ixvanor.produto.geradorderelatorios.Repositorios;
using br.ixvanor.produto.geradorderelatorios.Servicos;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using Castle.MicroKernel.Lifestyle;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using br.ixvanor.produto.core.infra.Mappers;

namespace br.ixvanor.produto.geradorderelatorios.Initializers
{
    public class WindsorConfigurator : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // The product's sessions come from this program's session factory.
            SessionFactory.Fabrica = () => SessionFactoryConsole.SessaoFactory;

            // Because of the scope, each thread or web request gets its own unit of work and so
            // its own NHibernate sessions.
            container.Register(Component.For<IUnidadeDeTrabalho>().ImplementedBy<UnidadeDeTrabalhoConsole>().LifestyleScoped<HybridPerWebRequestPerThreadScopeAccessor>());

            container.Register(Component.For<IExportarResgateCupons>().ImplementedBy<ServicoExportarResgateCupons>().LifestyleScoped<HybridPerWebRequestPerThreadScopeAccessor>());

            // WithService.Base registers each mapping class under the closed IMapeamento<,>
            // interfaces it implements. DespesaMapeamento, for example, resolves both as
            // IMapeamento<DespesaDTO, DespesaModel> and as IMapeamento<DespesaModel, DespesaDTO>.
            container.Register(Classes.FromThisAssembly().BasedOn(typeof(IMapeamento<,>)).WithService.Base().LifestyleScoped<HybridPerWebRequestPerThreadScopeAccessor>());
            // DefaultInterfaces registers each class under the interfaces whose name matches the
            // class name.
            container.Register(Classes.FromThisAssembly().Pick().WithService.DefaultInterfaces().LifestyleScoped<HybridPerWebRequestPerThreadScopeAccessor>());

        }
    }
}
