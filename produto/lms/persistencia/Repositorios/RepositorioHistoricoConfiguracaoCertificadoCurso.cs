/*
 * Keeps the unit of work received at construction in a read-only field. The class has no other
 * members, so it holds no further state.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioHistoricoConfiguracaoCertificadoCurso
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioHistoricoConfiguracaoCertificadoCurso(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
