using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    public class ProcessadorPresencaCursoPresencial
    {
        private readonly IServicoImportarPresencasCursoPresencial _servicoImportarPresencasCursoPresencial;
        private readonly ServicoMoedaMovimentacao _servicoMoedaMovimentacao;

        public ProcessadorPresencaCursoPresencial(
            IServicoImportarPresencasCursoPresencial servicoImportarPresencasCursoPresencial,
            ServicoMoedaMovimentacao servicoMoedaMovimentacao)
        {
            _servicoImportarPresencasCursoPresencial = servicoImportarPresencasCursoPresencial;
            _servicoMoedaMovimentacao = servicoMoedaMovimentacao;
        }
    }
}
