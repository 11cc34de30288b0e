using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    /// <summary>
    /// Puts learners on a session (agenda) of an in-person class, enrolling them in the class; a
    /// historical import records the session as already held (attended). Column: Login ou matrícula*.
    /// </summary>
    public class ProcessadorAgendaCursoPresencial
    {
        private readonly IServicoImportarPresencasCursoPresencial _servicoImportarPresencasCursoPresencial;

        public ProcessadorAgendaCursoPresencial(IServicoImportarPresencasCursoPresencial servicoImportarPresencasCursoPresencial)
        {
            _servicoImportarPresencasCursoPresencial = servicoImportarPresencasCursoPresencial;
        }

        public byte[] Processar(byte[] templateAgendaCursoPresencial, int idTarefa, int idAgenda, int idUsuario, bool ehHistorico)
        {
            return PlanilhaDeImportacao.Processar(templateAgendaCursoPresencial, $"Importação de participantes da agenda {idAgenda}", idTarefa, 1, (folha, linha) =>
            {
                var usuario = PlanilhaDeImportacao.Usuario(folha, linha, 1);
                var data = _servicoImportarPresencasCursoPresencial.InserirNaAgenda(idAgenda, usuario.Id, ehHistorico);
                return ehHistorico ? $"incluído na agenda de {data:dd/MM/yyyy}, presença registrada (histórico)" : $"incluído na agenda de {data:dd/MM/yyyy}";
            });
        }
    }
}
