using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoMoedaMovimentacao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioUsuarioContaMovimentacao _repositorioUsuarioContaMovimentacao;

        public ServicoMoedaMovimentacao(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioUsuarioContaMovimentacao repositorioUsuarioContaMovimentacao)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioUsuarioContaMovimentacao = repositorioUsuarioContaMovimentacao;
        }
    }
}
