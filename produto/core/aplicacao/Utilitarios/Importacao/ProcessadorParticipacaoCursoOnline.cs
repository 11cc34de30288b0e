/*
 * Enrols users in online courses from a spreadsheet and records their status, grade and dates on a
 * CursoOnlineUsuario round. It credits coins for completed courses. The row callback given to
 * PlanilhaDeImportacao.Processar checks every cell first. It then picks or creates the round,
 * saves it through the unit of work and only afterwards moves coins, so a row that fails a check
 * has saved nothing. Each row's result names the round, the status and any coins credited.
 */
using System;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using CommonServiceLocator;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    /// <summary>
    /// Enrols users in existing online courses and records their participation. Columns: Login ou
    /// matrícula*, Curso* (title), Turma, Status* (CursoUsuarioStatus: Concluído, Em andamento,
    /// Reprovado, A iniciar ... or its number), Nota, Data de início, Data de conclusão, Moedas
    /// (credited when the status is Concluído). The user's latest round is updated, or a new round
    /// is opened when novaRodada is set (or the user has none).
    /// </summary>
    public class ProcessadorParticipacaoCursoOnline
    {
        /// <summary>
        /// The coin service comes from the constructor, while the repositories are taken from the
        /// service locator in Processar.
        /// </summary>
        private readonly ServicoMoedaMovimentacao _servicoMoedaMovimentacao;

        public ProcessadorParticipacaoCursoOnline(ServicoMoedaMovimentacao servicoMoedaMovimentacao)
        {
            _servicoMoedaMovimentacao = servicoMoedaMovimentacao;
        }

        public byte[] Processar(byte[] templateParticipacao, bool novaRodada, int idTarefa)
        {
            var unidadeDeTrabalho = ServiceLocator.Current.GetInstance<IUnidadeDeTrabalho>();
            var repositorioCursoOnline = ServiceLocator.Current.GetInstance<RepositorioCursoOnline>();
            var repositorioTurmaOnline = ServiceLocator.Current.GetInstance<RepositorioTurmaOnline>();
            var repositorioCursoOnlineAluno = ServiceLocator.Current.GetInstance<RepositorioCursoOnlineAluno>();

            return PlanilhaDeImportacao.Processar(templateParticipacao, "Importação de participações em cursos on-line", idTarefa, 1, (folha, linha) =>
            {
                var usuario = PlanilhaDeImportacao.Usuario(folha, linha, 1);
                var titulo = PlanilhaDeImportacao.TextoObrigatorio(folha, linha, 2, "Curso");
                var curso = repositorioCursoOnline.ObterPorTitulo(titulo);
                if (curso == null)
                    throw new ArgumentException($"Curso não encontrado: {titulo}");
                var nomeDaTurma = PlanilhaDeImportacao.Texto(folha, linha, 3);
                var turma = nomeDaTurma.Length > 0 ? repositorioTurmaOnline.ObterPorCursoENome(curso.Id, nomeDaTurma) : null;
                if (nomeDaTurma.Length > 0 && turma == null)
                    throw new ArgumentException($"Turma não encontrada: {nomeDaTurma}");
                var textoDoStatus = PlanilhaDeImportacao.TextoObrigatorio(folha, linha, 4, "Status");
                CursoUsuarioStatus status;
                // Enum.TryParse also accepts numeric text, so "2" selects the member whose value
                // is 2. A number that no member has still parses, and IsDefined then rejects it.
                if (!Enum.TryParse(PlanilhaDeImportacao.SemAcentosEEspacos(textoDoStatus), true, out status) || !Enum.IsDefined(typeof(CursoUsuarioStatus), status))
                    throw new ArgumentException($"Status: valor inválido ({textoDoStatus})");
                // "A iniciar" is the status the online-course reports know as not started.
                if (status == CursoUsuarioStatus.AIniciar)
                    status = CursoUsuarioStatus.NaoIniciado;
                // Nota and the dates are optional. A null one leaves the stored value of an
                // existing round unchanged. A missing Moedas counts as 0.
                var nota = PlanilhaDeImportacao.Numero(folha, linha, 5, "Nota");
                var dataDeInicio = PlanilhaDeImportacao.Data(folha, linha, 6, "Data de início");
                var dataDeConclusao = PlanilhaDeImportacao.Data(folha, linha, 7, "Data de conclusão");
                var moedas = PlanilhaDeImportacao.Numero(folha, linha, 8, "Moedas") ?? 0;

                // Example: with novaRodada false and a latest round 3, the row updates round 3;
                // with novaRodada true it opens round 4. A user with no round gets round 1 either
                // way.
                var ultimaRodada = repositorioCursoOnlineAluno.ObterUltimaRodada(usuario.Id, curso.Id);
                var registro = novaRodada ? null : ultimaRodada;
                if (registro == null)
                {
                    var numeroRodada = (ultimaRodada?.NumeroRodada ?? 0) + 1;
                    // DataInscricao is set only here, on creation, from the start date or the
                    // import time; updating an existing round never changes it.
                    registro = new CursoOnlineUsuario
                    {
                        IdCursoOnline = curso.Id,
                        IdUsuario = usuario.Id,
                        IdIdioma = curso.IdIdioma,
                        NumeroRodada = numeroRodada,
                        Rodada = numeroRodada.ToString(),
                        DataDoRegistro = DateTime.Now,
                        DataInscricao = dataDeInicio ?? DateTime.Now
                    };
                }
                // The class is replaced only when one was named; an empty Turma keeps the round's
                // current class.
                registro.IdTurmaOnline = turma?.Id ?? registro.IdTurmaOnline;
                registro.Status = status;
                // Math.Round uses banker's rounding by default, so 7.5 becomes 8 and 8.5 also
                // becomes 8, and the stored grade is a whole number.
                registro.Nota = nota.HasValue ? (int?)Math.Round(nota.Value) : registro.Nota;
                registro.DataDeInicio = dataDeInicio ?? registro.DataDeInicio;
                registro.DataDeConclusao = dataDeConclusao ?? registro.DataDeConclusao;
                // Completion forces Andamento to 100. Other statuses leave Andamento as it was, or
                // unset on a new round.
                if (status == CursoUsuarioStatus.Concluido)
                    registro.Andamento = 100;
                repositorioCursoOnlineAluno.Salvar(registro);
                unidadeDeTrabalho.Salvar();

                var resultado = $"rodada {registro.NumeroRodada} registrada ({status})";
                // Coins are credited after the save, and only for Concluido with a positive
                // amount; a zero or negative Moedas is ignored.
                if (status == CursoUsuarioStatus.Concluido && moedas > 0)
                {
                    _servicoMoedaMovimentacao.RegistrarMovimentacao(usuario.Id, moedas, "Conclusão do curso on-line " + curso.Titulo);
                    resultado += $", {PlanilhaDeImportacao.Numero(moedas)} moeda(s) creditada(s)";
                }
                return resultado;
            });
        }
    }
}
