/*
 * Keeps the unit of work given to its constructor in a read-only field; no member reads it.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.cms.persistencia.Repositorios
{
    public class RepositorioConteudoBaseGanho
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioConteudoBaseGanho(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
