using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using NHibernate.Linq;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioGlobalizationResources : IRepositorioGlobalizationResources
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioGlobalizationResources(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// The text of the resource in the culture, or null when it has none.
        /// </summary>
        public GlobalizationResources ObterPorNameECulture(string name, string culture)
        {
            return _unidadeDeTrabalho.Sessao.Query<GlobalizationResources>().FirstOrDefault(r => r.ResourceName == name && r.Culture == culture);
        }
    }
}
