/*
 * Built around a unit of work, which the constructor takes and keeps in a read-only field for the
 * instance.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioMoedaOficial
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioMoedaOficial(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
