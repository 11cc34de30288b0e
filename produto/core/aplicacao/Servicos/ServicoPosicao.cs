/*
 * Pairs RepositorioPosicao with a unit of work, both injected; the constructor stores them
 * unchanged and does no validation or storage access.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoPosicao
    {
        private readonly RepositorioPosicao _repositorioPosicao;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public ServicoPosicao(RepositorioPosicao repositorioPosicao, IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _repositorioPosicao = repositorioPosicao;
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
