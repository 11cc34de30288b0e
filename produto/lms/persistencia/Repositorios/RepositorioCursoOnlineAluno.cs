using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioCursoOnlineAluno
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioAluno _repositorioAluno;
        private readonly RepositorioCursosPatLevantamento _repositorioCursosPatLevantamento;
        private readonly ServicoMoedaMovimentacao _servicoMoedaMovimentacao;

        public RepositorioCursoOnlineAluno(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioAluno repositorioAluno,
            RepositorioCursosPatLevantamento repositorioCursosPatLevantamento,
            ServicoMoedaMovimentacao servicoMoedaMovimentacao)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioAluno = repositorioAluno;
            _repositorioCursosPatLevantamento = repositorioCursosPatLevantamento;
            _servicoMoedaMovimentacao = servicoMoedaMovimentacao;
        }
    }
}
