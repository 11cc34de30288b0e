/*
 * Carries the content repository, RepositorioLancamentoHistorico and the participation repository,
 * each set once in the constructor. No member reads them here, and ServicoCMS takes an instance of
 * this class.
 */
using br.ixvanor.produto.cms.persistencia.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.cms.aplicacao.Servicos
{
    public class ServicoInformacoesConteudo
    {
        private readonly RepositorioConteudo _repositorioConteudo;
        private readonly RepositorioLancamentoHistorico _repositorioLancamentoHistorico;
        private readonly RepositorioConteudoAluno _repositorioConteudoAluno;

        public ServicoInformacoesConteudo(
            RepositorioConteudo repositorioConteudo,
            RepositorioLancamentoHistorico repositorioLancamentoHistorico,
            RepositorioConteudoAluno repositorioConteudoAluno)
        {
            _repositorioConteudo = repositorioConteudo;
            _repositorioLancamentoHistorico = repositorioLancamentoHistorico;
            _repositorioConteudoAluno = repositorioConteudoAluno;
        }
    }
}
