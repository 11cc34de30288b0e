/*
 * A repository that receives an IUnidadeDeTrabalho through its constructor and keeps that
 * reference in a read-only field for as long as it lives.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioPortifolioHistoricoProfissionalEmpresa
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPortifolioHistoricoProfissionalEmpresa(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
