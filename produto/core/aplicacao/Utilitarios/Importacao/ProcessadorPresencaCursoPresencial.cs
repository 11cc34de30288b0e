/*
 * Reads attendance rows from a spreadsheet and passes each one to the attendance service as a
 * PresencaAlunoDTO. It then credits coins to learners marked present. Every cell is checked before
 * any call, so a bad row records nothing. Attendance is always registered before the coin
 * movement. Each row's result names the attendance, the agenda and any coins credited.
 */
using System;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    /// <summary>
    /// Records learners' attendance at sessions (agendas) they are on, and credits the coins of a
    /// learner who attended. Columns: Login ou matrícula*, Agenda* (its id), Presença* (Presente,
    /// Ausente or Dispensado), Moedas.
    /// </summary>
    public class ProcessadorPresencaCursoPresencial
    {
        /// <summary>
        /// The position in this array is the numeric status sent to the service: Presente 0,
        /// Ausente 1, Dispensado 2. Reordering the array changes what is stored.
        /// </summary>
        private static readonly string[] Presencas = { "Presente", "Ausente", "Dispensado" };

        private readonly IServicoImportarPresencasCursoPresencial _servicoImportarPresencasCursoPresencial;
        private readonly ServicoMoedaMovimentacao _servicoMoedaMovimentacao;

        public ProcessadorPresencaCursoPresencial(
            IServicoImportarPresencasCursoPresencial servicoImportarPresencasCursoPresencial,
            ServicoMoedaMovimentacao servicoMoedaMovimentacao)
        {
            _servicoImportarPresencasCursoPresencial = servicoImportarPresencasCursoPresencial;
            _servicoMoedaMovimentacao = servicoMoedaMovimentacao;
        }

        public byte[] Processar(byte[] templatePresenca, int idTarefa, int idUsuario)
        {
            return PlanilhaDeImportacao.Processar(templatePresenca, "Importação de presenças em cursos presenciais", idTarefa, 1, (folha, linha) =>
            {
                var usuario = PlanilhaDeImportacao.Usuario(folha, linha, 1);
                // The agenda id is read as a number and cast to int, which drops any fraction, so
                // 12.7 becomes agenda 12.
                var idAgenda = PlanilhaDeImportacao.Numero(folha, linha, 2, "Agenda");
                if (idAgenda == null)
                    throw new ArgumentException("Agenda: campo obrigatório");
                var presenca = PlanilhaDeImportacao.TextoObrigatorio(folha, linha, 3, "Presença");
                // The match ignores case, so "ausente" gives 1; the result text uses the array's
                // spelling, lowercased.
                var status = Array.FindIndex(Presencas, p => string.Equals(p, presenca, StringComparison.OrdinalIgnoreCase));
                if (status < 0)
                    throw new ArgumentException($"Presença inválida: {presenca}");
                var moedas = PlanilhaDeImportacao.Numero(folha, linha, 4, "Moedas") ?? 0;

                // The idUsuario parameter of Processar is passed beside the DTO; the learner's own
                // id travels inside the DTO.
                _servicoImportarPresencasCursoPresencial.RegistrarPresenca(new PresencaAlunoDTO { IdAgenda = (int)idAgenda, IdUsuario = usuario.Id, Status = status }, idUsuario, false);
                var resultado = Presencas[status].ToLower() + " na agenda " + (int)idAgenda;
                // Coins are credited only for status 0 (Presente) and only when the amount is
                // positive.
                if (status == 0 && moedas > 0)
                {
                    _servicoMoedaMovimentacao.RegistrarMovimentacao(usuario.Id, moedas, $"Presença na agenda {(int)idAgenda}");
                    resultado += $", {PlanilhaDeImportacao.Numero(moedas)} moeda(s) creditada(s)";
                }
                return resultado;
            });
        }
    }
}
