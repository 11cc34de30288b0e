using System;
using br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.lms.dominio.DTO.Importacao;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Importacao
{
    /// <summary>
    /// Runs the imports: each one reads the uploaded spreadsheet through its processor and returns
    /// the bytes of its result file (a text log, or a zip of two logs for the combined imports).
    /// </summary>
    public class ServicoDeImportacao
    {
        private const string ImportacoesCursosOnlineConteudosMoedas = "Imports: online courses, participation, contents and coins (J26, J27, J28, J30, J31, J32, J33, J34)";
        private const string ImportacoesCursosPresenciais = "Imports: in-person courses, attendance, schedules, budget profiles, and the attendance web service (J29, J35, J36, J37, J38)";

        private readonly ProcessadorCursoOnline _processadorCursoOnline;
        private readonly ProcessadorParticipacaoCursoOnline _processadorParticipacaoCursoOnline;
        private readonly ProcessadorPresencaCursoPresencial _processadorPresencaCursoPresencial;
        private readonly ProcessadorConteudo _processadorConteudo;
        private readonly ProcessadorConteudoUser _processadorConteudoUser;
        private readonly ProcessadorParticipacaoConteudo _processadorParticipacaoConteudo;
        private readonly ProcessadorMoedas _processadorMoedas;
        private readonly ProcessadorAgendaCursoPresencial _processadorAgendaCursoPresencial;
        private readonly ProcessadorCursoPresencial _processadorCursoPresencial;
        private readonly ProcessadorPerfilOrcamento _processadorPerfilOrcamento;

        public ServicoDeImportacao(
            ProcessadorCursoOnline processadorCursoOnline,
            ProcessadorParticipacaoCursoOnline processadorParticipacaoCursoOnline,
            ProcessadorPresencaCursoPresencial processadorPresencaCursoPresencial,
            ProcessadorConteudo processadorConteudo,
            ProcessadorConteudoUser processadorConteudoUser,
            ProcessadorParticipacaoConteudo processadorParticipacaoConteudo,
            ProcessadorMoedas processadorMoedas,
            ProcessadorAgendaCursoPresencial processadorAgendaCursoPresencial,
            ProcessadorCursoPresencial processadorCursoPresencial,
            ProcessadorPerfilOrcamento processadorPerfilOrcamento)
        {
            _processadorCursoOnline = processadorCursoOnline;
            _processadorParticipacaoCursoOnline = processadorParticipacaoCursoOnline;
            _processadorPresencaCursoPresencial = processadorPresencaCursoPresencial;
            _processadorConteudo = processadorConteudo;
            _processadorConteudoUser = processadorConteudoUser;
            _processadorParticipacaoConteudo = processadorParticipacaoConteudo;
            _processadorMoedas = processadorMoedas;
            _processadorAgendaCursoPresencial = processadorAgendaCursoPresencial;
            _processadorCursoPresencial = processadorCursoPresencial;
            _processadorPerfilOrcamento = processadorPerfilOrcamento;
        }

        public byte[] ExecutarImportacaoCursoEParticipacao(byte[] templateCurso, byte[] templateParticipacao, bool novaRodada, int idTarefa)
        {
            throw new NotImplementedException(ImportacoesCursosOnlineConteudosMoedas);
        }

        public byte[] ExecutarImportacaoCursoOnlineParticipacao(byte[] templateParticipacao, bool novaRodada, int idTarefa)
        {
            throw new NotImplementedException(ImportacoesCursosOnlineConteudosMoedas);
        }

        public byte[] ExecutarImportacaoCursoOnline(byte[] templateCurso, int idTarefa)
        {
            throw new NotImplementedException(ImportacoesCursosOnlineConteudosMoedas);
        }

        public byte[] ExecutarImportacaoPresencaCursoPresencial(FiltrosImportacaoDTO filtros, TarefasInformacaoDTO tarefa)
        {
            throw new NotImplementedException(ImportacoesCursosPresenciais);
        }

        /// <summary>
        /// Imports learning-object contents, or executed PE contents when ehConteudoDePEExecutado
        /// is true.
        /// </summary>
        public byte[] ExecutarImportacaoConteudo(byte[] templateConteudo, int idTarefa, int idUsuario, bool ehConteudoDePEExecutado)
        {
            throw new NotImplementedException(ImportacoesCursosOnlineConteudosMoedas);
        }

        public byte[] ExecutarImportacaoConteudoParticipacao(byte[] templateParticipacaoConteudo, int idTarefa, int idUsuario)
        {
            throw new NotImplementedException(ImportacoesCursosOnlineConteudosMoedas);
        }

        public byte[] ExecutarImportacaoConteudoEParticipacao(byte[] templateConteudo, byte[] templateParticipacaoConteudo, int idTarefa, int idUsuario)
        {
            throw new NotImplementedException(ImportacoesCursosOnlineConteudosMoedas);
        }

        public byte[] ExecutarImportacaoMoedas(byte[] templateMoedas, int idTarefa)
        {
            throw new NotImplementedException(ImportacoesCursosOnlineConteudosMoedas);
        }

        public byte[] ExecutarImportacaoAgendaCursoPresencial(byte[] templateAgendaCursoPresencial, int idTarefa, int idAgenda, int idUsuario, bool ehHistorico)
        {
            throw new NotImplementedException(ImportacoesCursosPresenciais);
        }

        public byte[] ExecutarImportacaoCursoPresencial(byte[] templateCursoPresencial, int idTarefa)
        {
            throw new NotImplementedException(ImportacoesCursosPresenciais);
        }

        public byte[] ExecutarImportacaoPerfilOrcamento(byte[] templatePerfilOrcamento, int idTarefa, int idPlanoOrcamento)
        {
            throw new NotImplementedException(ImportacoesCursosPresenciais);
        }
    }
}
