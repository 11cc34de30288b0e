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
        /// The text of the resource in the culture; when the culture has none, the one of the platform's
        /// default language (the first), or null when neither has it.
        /// </summary>
        public GlobalizationResources ObterPorNameECulture(string name, string culture)
        {
            var recursos = _unidadeDeTrabalho.Sessao.Query<GlobalizationResources>();
            var recurso = recursos.FirstOrDefault(r => r.ResourceName == name && r.Culture == culture);
            if (recurso != null)
            {
                return recurso;
            }
            var padrao = new RepositorioIdioma(_unidadeDeTrabalho).ObterTodos().FirstOrDefault()?.Sigla;
            return recursos.FirstOrDefault(r => r.ResourceName == name && r.Culture == padrao);
        }
    }
}
