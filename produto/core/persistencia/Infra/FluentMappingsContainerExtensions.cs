using System.IO;
using System.Reflection;
using FluentNHibernate.Cfg;

namespace br.ixvanor.produto.core.persistencia.Infra
{
    public static class FluentMappingsContainerExtensions
    {
        /// <summary>
        /// Adds the ClassMaps of the product's assemblies found in the folder.
        /// </summary>
        public static FluentMappingsContainer AddFromAssembliesInPath(this FluentMappingsContainer mapeamentos, string caminho)
        {
            foreach (var arquivo in Directory.GetFiles(caminho, "*ixvanor*.dll"))
            {
                mapeamentos.AddFromAssembly(Assembly.LoadFrom(arquivo));
            }
            return mapeamentos;
        }
    }
}
