using br.ixvanor.produto.core.aplicacao.Servicos;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    public class ProcessadorParticipacaoCursoOnline
    {
        private readonly ServicoMoedaMovimentacao _servicoMoedaMovimentacao;

        public ProcessadorParticipacaoCursoOnline(ServicoMoedaMovimentacao servicoMoedaMovimentacao)
        {
            _servicoMoedaMovimentacao = servicoMoedaMovimentacao;
        }
    }
}
