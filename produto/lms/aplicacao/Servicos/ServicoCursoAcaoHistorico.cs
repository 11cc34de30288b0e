/*
 * Keeps four collaborators in readonly fields: the ServicoCursoUsuarioPagamento defined beside it,
 * ServicoUsuarioConta, ServicoAluno and the history-entry repository. ServicoCursoPresencial takes
 * an instance, so a ServicoCursoUsuarioPagamento and its four repositories must be built before
 * this service.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoCursoAcaoHistorico
    {
        private readonly ServicoCursoUsuarioPagamento _servicoCursoUsuarioPagamento;
        private readonly ServicoUsuarioConta _servicoUsuarioConta;
        private readonly ServicoAluno _servicoAluno;
        private readonly RepositorioLancamentoHistorico _repositorioLancamentoHistorico;

        public ServicoCursoAcaoHistorico(
            ServicoCursoUsuarioPagamento servicoCursoUsuarioPagamento,
            ServicoUsuarioConta servicoUsuarioConta,
            ServicoAluno servicoAluno,
            RepositorioLancamentoHistorico repositorioLancamentoHistorico)
        {
            _servicoCursoUsuarioPagamento = servicoCursoUsuarioPagamento;
            _servicoUsuarioConta = servicoUsuarioConta;
            _servicoAluno = servicoAluno;
            _repositorioLancamentoHistorico = repositorioLancamentoHistorico;
        }
    }
}
