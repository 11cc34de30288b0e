/*
 * Looks up the active ConfiguracoesTrilhaMandatoria through the unit of work's NHibernate session.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.ConfiguracoesProduto;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using NHibernate.Linq;

namespace br.ixvanor.produto.core.persistencia.Repositorios.Config
{
    public class RepositorioConfiguracoesTrilhaMandatoria
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioConfiguracoesTrilhaMandatoria(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public ConfiguracoesTrilhaMandatoria ObterAtiva()
        {
            // Returns the first entity whose Ativo is true, or null if none is active. If several
            // are active, which one comes back is not fixed.
            return _unidadeDeTrabalho.Sessao.Query<ConfiguracoesTrilhaMandatoria>().FirstOrDefault(c => c.Ativo);
        }
    }
}
