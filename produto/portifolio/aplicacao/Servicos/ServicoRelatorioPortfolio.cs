/*
 * Builds the whole PerfilDTO behind the portfolio export for one user in one language.
 * ObtenhaDados resolves the language's culture, reads the user and the newest curriculum, and
 * fills the personal, internal and history parts. It also creates an empty export holder and
 * zeroed counters. The four Preencha methods then each read one source (LMS courses, LMS trails,
 * CMS contents, extracurricular courses), tally statuses into their own counter object and attach
 * the list. Traduza turns status and kind names into the culture's text, while Normalize makes
 * free-text statuses comparable regardless of case, spaces and accents.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using br.ixvanor.produto.cms.aplicacao.Servicos;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.portifolio.dominio.DTO.Portfolio;
using br.ixvanor.produto.portifolio.dominio.Servicos;

namespace br.ixvanor.produto.portifolio.aplicacao.Servicos
{
    public class ServicoRelatorioPortfolio : IServicoRelatorioPortfolio
    {
        private readonly ServicoUsuario _servicoUsuario;
        private readonly ServicoCurriculo _servicoCurriculo;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly ServicoAluno _servicoAluno;
        private readonly ServicoConfiguracao _servicoConfiguracao;
        private readonly ServicoCMS _servicoCMS;
        private readonly ServicoLMS _servicoLMS;
        private readonly ServicoCursoExtracurricular _servicoCursoExtracurricular;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;

        public ServicoRelatorioPortfolio(
            ServicoUsuario servicoUsuario,
            ServicoCurriculo servicoCurriculo,
            IServicoIdioma servicoIdioma,
            ServicoAluno servicoAluno,
            ServicoConfiguracao servicoConfiguracao,
            ServicoCMS servicoCMS,
            ServicoLMS servicoLMS,
            ServicoCursoExtracurricular servicoCursoExtracurricular,
            IRepositorioGlobalizationResources repositorioGlobalizationResources)
        {
            _servicoUsuario = servicoUsuario;
            _servicoCurriculo = servicoCurriculo;
            _servicoIdioma = servicoIdioma;
            _servicoAluno = servicoAluno;
            _servicoConfiguracao = servicoConfiguracao;
            _servicoCMS = servicoCMS;
            _servicoLMS = servicoLMS;
            _servicoCursoExtracurricular = servicoCursoExtracurricular;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
        }

        /// <summary>
        /// Everything the portfolio shows about the user, with the statuses and kinds written in the
        /// language's texts (the resource name itself when it has no text).
        /// </summary>
        public PerfilDTO ObtenhaDados(int idUsuario, int idIdioma)
        {
            // Sigla is the culture key for every Traduza lookup. When the language id matches
            // nothing, cultura stays null and is still passed on.
            var cultura = _servicoIdioma.ObterPorId(idIdioma)?.Sigla;
            var usuario = _servicoUsuario.ObterPorId(idUsuario);
            // Both values may be null. The null-conditional reads below then leave the matching
            // fields null instead of throwing, and the history is skipped entirely when there is
            // no curriculum.
            var curriculo = _servicoCurriculo.ObtenhaCurriculo(idUsuario);

            // The export holder and the four status objects are created here because the Preencha
            // calls increment and assign into them without creating them. Nascimento keeps only
            // the day and month, so 7 March 1990 gives "07/03"; in .NET custom formats, "/"
            // becomes the current culture's date separator.
            var perfil = new PerfilDTO
            {
                DadosPessoais = new DadosPessoaisDTO
                {
                    Nome = usuario?.Nome,
                    Nascimento = usuario?.DataNascimento?.ToString("dd/MM"),
                    DataAlteracao = curriculo?.DataAlteracao?.ToString("dd/MM/yyyy")
                },
                DadosInternos = _servicoCurriculo.ObtenhaDadosInternos(idUsuario),
                HistoricoProfissional = curriculo == null ? null : _servicoCurriculo.ObtenhaHistoricoProfissional(curriculo.Id),
                DesenvolvimentoNaPlataformaExportacao = new DesenvolvimentoNaPlataformaExportacaoDTO(),
                CursosStatus = new StatusCursosDTO(),
                TrilhasStatus = new StatusCursosDTO(),
                ConteudosStatus = new StatusConteudosDTO(),
                CursosExtraCurricularesStatus = new StatusCursosExtraCurricularesDTO()
            };

            // The fills are independent, each touching only its own counter object and list, so
            // their order does not change the result.
            PreenchaCursos(perfil, idUsuario, cultura);
            PreenchaTrilhas(perfil, idUsuario, idIdioma, cultura);
            PreenchaConteudos(perfil, idUsuario);
            PreenchaCursosExtracurriculares(perfil, idUsuario);
            return perfil;
        }

        private void PreenchaCursos(PerfilDTO perfil, int idUsuario, string cultura)
        {
            var status = perfil.CursosStatus;
            // Select is lazy, so the counters only move while ToList enumerates, once per course.
            // Without ToList the counts would stay at zero, and enumerating the query twice would
            // double them.
            perfil.DesenvolvimentoNaPlataformaExportacao.Cursos = _servicoAluno.ObtenhaCursosDoAluno(idUsuario).Select(curso =>
            {
                // Status arrives as an int and is cast to the enum. A value outside the listed
                // cases is counted nowhere but is still exported, with its enum name or number as
                // the text to translate.
                var situacao = (CursoUsuarioStatus)curso.Status;
                // Only this one failure reason is split out. A course with Status Reprovado and
                // MotivoReprovacao PorPrazoEmAtrasoNaTurma raises QuantiadeCursosReprovadoPorPrazo
                // and exports the text for "ReprovadoPorPerderOPrazoDaTurma". Reprovado for any
                // other reason raises QuantidadeCursosReprovado and exports the text for
                // "Reprovado".
                var reprovadoPorPrazo = situacao == CursoUsuarioStatus.Reprovado && curso.MotivoReprovacao == (int)MotivoReprovacao.PorPrazoEmAtrasoNaTurma;
                switch (situacao)
                {
                    case CursoUsuarioStatus.Inscrito:
                    case CursoUsuarioStatus.NaoIniciado:
                    case CursoUsuarioStatus.AIniciar:
                    case CursoUsuarioStatus.Agendado:
                        status.QuantidadeCursosAIniciar++;
                        break;
                    case CursoUsuarioStatus.EmAndamento:
                    case CursoUsuarioStatus.PreenchendoPre:
                    case CursoUsuarioStatus.PreTeste:
                        status.QuantidadeCursosEmAndamento++;
                        break;
                    case CursoUsuarioStatus.Concluido:
                    case CursoUsuarioStatus.Aprovado:
                    case CursoUsuarioStatus.Finalizado:
                        status.QuantidadeCursosConcluidos++;
                        break;
                    case CursoUsuarioStatus.Reprovado:
                        if (reprovadoPorPrazo)
                            status.QuantiadeCursosReprovadoPorPrazo++;
                        else
                            status.QuantidadeCursosReprovado++;
                        break;
                    case CursoUsuarioStatus.Faltou:
                    case CursoUsuarioStatus.Ausente:
                        status.QuantidadeCursosFaltou++;
                        break;
                }

                // CargaHoraria keeps at most two decimals and drops trailing zeros, using the
                // current culture's decimal separator: 40 gives "40" and 12.50 gives "12.5". A
                // null value stays null.
                return new CursoExportacaoDTO
                {
                    Titulo = curso.Titulo,
                    Tipo = Traduza(curso.Tipo, cultura),
                    CargaHoraria = curso.CargaHoraria?.ToString("0.##"),
                    Status = Traduza(reprovadoPorPrazo ? "ReprovadoPorPerderOPrazoDaTurma" : situacao.ToString(), cultura),
                    DataConclusao = curso.DataConclusao
                };
            }).ToList();
        }

        private void PreenchaTrilhas(PerfilDTO perfil, int idUsuario, int idIdioma, string cultura)
        {
            var trilhas = _servicoLMS.ObtenhaTrilhasDoUsuario(idUsuario, idIdioma);
            foreach (var trilha in trilhas)
            {
                // Trail statuses are compared as exact, case-sensitive keys, and any other value,
                // null included, counts as concluded. The counting must stay before the
                // translation below, because that overwrites Status with display text that would
                // no longer match.
                if (trilha.Status == "aIniciar")
                    perfil.TrilhasStatus.QuantidadeCursosAIniciar++;
                else if (trilha.Status == "emAndamento")
                    perfil.TrilhasStatus.QuantidadeCursosEmAndamento++;
                else
                    perfil.TrilhasStatus.QuantidadeCursosConcluidos++;

                // Trails and their contents are translated in place, so the list attached at the
                // end carries display texts rather than keys.
                trilha.Tipo = Traduza(trilha.Tipo, cultura);
                trilha.Status = Traduza(trilha.Status, cultura);
                foreach (var conteudo in trilha.Conteudos)
                {
                    conteudo.Tipo = Traduza(conteudo.Tipo, cultura);
                    conteudo.StatusConteudo = Traduza(conteudo.StatusConteudo, cultura);
                }
            }

            perfil.DesenvolvimentoNaPlataformaExportacao.Trilhas = trilhas;
        }

        /// <summary>
        /// A content counts as completed when its latest situation is "Concluído"; any other as to
        /// start.
        /// </summary>
        private void PreenchaConteudos(PerfilDTO perfil, int idUsuario)
        {
            var conteudos = _servicoCMS.ObtenhaConteudosDoUsuario(idUsuario);
            // Normalize lets "Concluído", "concluido" and "CONCLUIDO" all match: FormD splits the
            // accented i into a plain i plus a combining mark, the mark is dropped, and the text
            // is lowercased. Unlike trail statuses, content statuses are counted but not
            // translated.
            perfil.ConteudosStatus.QuantidadeConcluidos = conteudos.Count(conteudo => Normalize(conteudo.StatusConteudo) == "concluido");
            // Derived by subtraction, so the two counters always sum to the number of contents
            // returned.
            perfil.ConteudosStatus.QuantidadeAIniciar = conteudos.Count - perfil.ConteudosStatus.QuantidadeConcluidos;
            perfil.DesenvolvimentoNaPlataformaExportacao.Conteudos = conteudos;
        }

        /// <summary>
        /// The extracurricular statuses are recorded as text ("Em andamento", "Sem conceito"...);
        /// they are counted by that text, whatever its case, spaces or accents.
        /// </summary>
        private void PreenchaCursosExtracurriculares(PerfilDTO perfil, int idUsuario)
        {
            var cursos = _servicoCursoExtracurricular.ObtenhaCursosDoUsuario(idUsuario);
            var status = perfil.CursosExtraCurricularesStatus;
            foreach (var curso in cursos)
            {
                // An unknown or null status falls through every case and is counted nowhere,
                // though it stays in the exported list. For example, "Em Andamento" normalizes to
                // "emandamento" and "Sem conceito" to "semconceito".
                switch (Normalize(curso.Status))
                {
                    case "ausente": status.QuantidadeCursosAusente++; break;
                    case "emandamento": status.QuantidadeCursosEmAndamento++; break;
                    case "aprovado": status.QuantidadeCursosAprovado++; break;
                    case "reprovado": status.QuantidadeCursosReprovado++; break;
                    case "desistente": status.QuantidadeCursosDesistente++; break;
                    case "trancado": status.QuantidadeCursosTrancado++; break;
                    case "semconceito": status.QuantidadeCursosSemConceito++; break;
                    case "cancelado": status.QuantidadeCursosCancelado++; break;
                }
            }

            perfil.DesenvolvimentoNaPlataformaExportacao.CursosExtracurriculares = cursos;
        }

        private string Traduza(string nomeDoRecurso, string cultura)
        {
            // Null or empty names are returned untouched, without a repository lookup.
            if (string.IsNullOrEmpty(nomeDoRecurso))
                return nomeDoRecurso;

            // Each call makes its own repository lookup. A found resource whose ResourceValue is
            // null falls back to the name in the same way as a missing resource.
            return _repositorioGlobalizationResources.ObterPorNameECulture(nomeDoRecurso, cultura)?.ResourceValue ?? nomeDoRecurso;
        }

        private static string Normalize(string texto)
        {
            // Null becomes empty. FormD decomposes accented letters into a base letter plus
            // NonSpacingMark characters, which the filter removes. Only the plain space is then
            // stripped, not tabs or other whitespace, and the invariant lowercasing ignores the
            // current culture.
            var semAcentos = new string((texto ?? string.Empty).Normalize(NormalizationForm.FormD).Where(letra => CharUnicodeInfo.GetUnicodeCategory(letra) != UnicodeCategory.NonSpacingMark).ToArray());
            return semAcentos.Replace(" ", string.Empty).ToLowerInvariant();
        }
    }
}
