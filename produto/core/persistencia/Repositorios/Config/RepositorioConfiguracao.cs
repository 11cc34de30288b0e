/*
 * Reads Configuracao entities by name through the NHibernate session of the injected unit of work.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Config;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.Config;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.Config;
using NHibernate.Linq;

namespace br.ixvanor.produto.core.persistencia.Repositorios.Config
{
    public class RepositorioConfiguracao : IRepositorioConfiguracao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioConfiguracao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IConfiguracao ObterConfiguracao(string nome)
        {
            // Returns null when no row has that Nome. If names repeat, which row comes back is not
            // fixed, because no ordering is given.
            return _unidadeDeTrabalho.Sessao.Query<Configuracao>().FirstOrDefault(c => c.Nome == nome);
        }
    }
}
