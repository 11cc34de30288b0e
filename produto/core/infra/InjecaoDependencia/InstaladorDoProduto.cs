using System.Collections.Generic;
using System.Linq;
using Castle.MicroKernel.Lifestyle;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;

namespace br.ixvanor.produto.core.infra.InjecaoDependencia
{
    /// <summary>
    /// Registers the product's classes (repositories, services, processors ...), each under its own
    /// class and its default interfaces, with the program's per-thread scope.
    /// </summary>
    public class InstaladorDoProduto : IWindsorInstaller
    {
        /// <summary>
        /// The constructor arguments (1-based positions) that the services get as null, where their
        /// dependencies would go round in a circle, as the program's task factory builds them.
        /// </summary>
        private static readonly Dictionary<string, int[]> ArgumentosNulos = new Dictionary<string, int[]>
        {
            { "ServicoUsuario", new[] { 16 } },
            { "ServicoAluno", new[] { 11 } },
            { "ServicoCurso", new[] { 20, 21, 22 } },
            { "ServicoTrilha", new[] { 27, 28, 30, 31, 33, 34, 46 } },
            { "ServicoLMS", new[] { 19, 20, 28, 35, 36, 38, 39, 40, 42, 43, 53, 54, 58 } },
            { "ServicoCursoPresencial", new[] { 25, 40 } },
            { "ServicoGaleriaDeFotos", new[] { 6, 7, 8, 13, 14 } },
            { "ServicoCurriculo", new[] { 12 } },
        };

        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.Register(Classes.FromThisAssembly()
                .Pick()
                .WithService.Self()
                .WithService.DefaultInterfaces()
                .ConfigureIf(registro => ArgumentosNulos.ContainsKey(registro.Implementation.Name), registro =>
                {
                    var parametros = registro.Implementation.GetConstructors().Single().GetParameters();
                    foreach (var posicao in ArgumentosNulos[registro.Implementation.Name])
                    {
                        registro.DependsOn(Dependency.OnValue(parametros[posicao - 1].Name, null));
                    }
                })
                .LifestyleScoped<HybridPerWebRequestPerThreadScopeAccessor>());
        }
    }
}
