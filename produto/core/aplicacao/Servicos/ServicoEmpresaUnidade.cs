/*
 * Pairs RepositorioEmpresaUnidade with a unit of work; the constructor stores both references
 * unchanged, so building it performs no storage access and no null checks.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoEmpresaUnidade
    {
        private readonly RepositorioEmpresaUnidade _repositorioEmpresaUnidade;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public ServicoEmpresaUnidade(RepositorioEmpresaUnidade repositorioEmpresaUnidade, IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _repositorioEmpresaUnidade = repositorioEmpresaUnidade;
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
