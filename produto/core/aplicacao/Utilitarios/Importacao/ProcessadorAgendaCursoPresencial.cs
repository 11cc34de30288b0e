using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    public class ProcessadorAgendaCursoPresencial
    {
        private readonly IServicoImportarPresencasCursoPresencial _servicoImportarPresencasCursoPresencial;

        public ProcessadorAgendaCursoPresencial(IServicoImportarPresencasCursoPresencial servicoImportarPresencasCursoPresencial)
        {
            _servicoImportarPresencasCursoPresencial = servicoImportarPresencasCursoPresencial;
        }
    }
}
