using br.ixvanor.produto.core.aplicacao;
using br.ixvanor.produto.core.dominio.Core.Entidades.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Enumeradores;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.Enumeradores;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Entidades.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.contrato.CursoPresencial;
using System;
using System.IO;
using System.Linq;
using static br.ixvanor.produto.core.dominio.Core.Extensions.CargaHorariaExtensions;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Builds the per-course workbook and then a separate certificates workbook, and returns
        /// only the bytes of the certificates workbook. Everything is derived from the rows in
        /// filtros, where one enrolment record can appear many times, once per lesson, class or log
        /// entry. Because of that, most counts deduplicate by course and user before they count
        /// anything.
        /// </summary>
        private byte[] Exportar(IRelatorioCursoPresencialFiltrosConsultas filtros, IRelatorioRegistroLog registro, IIdioma idiomaCorrente, string tamanho)
        {
            var inscritos = filtros.Inscritos;
            var aulas = filtros.Aulas;
            var turmas = filtros.Turmas;
            var avaliacoes = filtros.Avaliacoes;
            var certificados = filtros.Certificados;

            // Groups by course and user, so each person is counted once per course however many
            // lesson or class rows they have. The first row of each group stands for that person
            // in the status counts below.
            var usuariosAgrupados = inscritos
                .GroupBy(x => new { x.IdCurso, x.IdUsuario })
                .ToList();

            // The key holds the certificate dates, the history flag and both statuses. A user
            // whose rows differ in any of these fields forms more than one group. For example, one
            // current certificate and one historical certificate give two groups, which is why the
            // "total" count can be larger than the unique-holders count.
            var certificadosAgrupados = inscritos
                .GroupBy(x => new { x.IdCurso, x.IdUsuario, x.CursoExpiraEm, x.EhHistorico, x.DataInicioRenovacaoCertificado, x.DataExpiracaoCertificado, x.StatusNoCursoPresencial, x.StatusNoCursoVideo })
                .ToList();

            // Produces one summary object per IdCurso. The query reads the course entity from
            // every enrolment row, so a course with no enrolment rows never reaches the report at
            // all.
            var cursos = (from cursoGrupo in inscritos.Select(s => s.Curso).GroupBy(x => x.IdCurso)
                          let ultimoRegistroDoCursoNoPeriodo = cursoGrupo.OrderByDescending(x => x.IdLog).First()
                          let gruposUsuariosDoCurso = usuariosAgrupados.Where(x => x.Key.IdCurso == cursoGrupo.Key).ToList()
                          let usuariosDoCurso = usuariosAgrupados.Where(x => x.Key.IdCurso == cursoGrupo.Key).Select(x => x.First()).ToList()
                          let quantidadeDeAulas = gruposUsuariosDoCurso.SelectMany(x => x).Where(x => x.IdAula.HasValue).Select(x => x.IdAula).Distinct().Count()
                          let quantidadeDeTurmas = gruposUsuariosDoCurso.SelectMany(x => x).Where(x => x.IdTurma.HasValue).Select(x => x.IdTurma).Distinct().Count()
                          let publicoAlvoObrigatorio = usuariosDoCurso.Count(x => x.EhObrigatorio)
                          let publicoAlvoFaltante = usuariosDoCurso.Count(x => x.EhObrigatorio && x.StatusNoCursoPresencial == CursoUsuarioStatus.NaoInscrito && x.StatusNoCursoVideo == CursoUsuarioStatus.NaoInscrito)
                          let inscritosVideo = usuariosDoCurso.Count(x => x.StatusNoCursoVideo != CursoUsuarioStatus.NaoInscrito)
                          let inscritosVideoObrigatorio = usuariosDoCurso.Count(x => x.EhObrigatorio && x.StatusNoCursoVideo != CursoUsuarioStatus.NaoInscrito)
                          let inscritosVideoVoluntario = usuariosDoCurso.Count(x => !x.EhObrigatorio && x.StatusNoCursoVideo != CursoUsuarioStatus.NaoInscrito)
                          let treinadosVideo = usuariosDoCurso.Count(x => x.StatusNoCursoVideo == CursoUsuarioStatus.Concluido)
                          let treinadosVideoObrigatorio = usuariosDoCurso.Count(x => x.EhObrigatorio && x.StatusNoCursoVideo == CursoUsuarioStatus.Concluido)
                          let treinadosVideoVoluntario = usuariosDoCurso.Count(x => !x.EhObrigatorio && x.StatusNoCursoVideo == CursoUsuarioStatus.Concluido)
                          let inscritosPresencial = usuariosDoCurso.Count(x => x.StatusNoCursoPresencial != CursoUsuarioStatus.NaoInscrito)
                          let inscritosPresencialObrigatorio = usuariosDoCurso.Count(x => x.EhObrigatorio && x.StatusNoCursoPresencial != CursoUsuarioStatus.NaoInscrito)
                          let inscritosPresencialVoluntario = usuariosDoCurso.Count(x => !x.EhObrigatorio && x.StatusNoCursoPresencial != CursoUsuarioStatus.NaoInscrito)
                          let inscritosPresencialPendente = usuariosDoCurso.Count(x => x.StatusNoCursoPresencial == CursoUsuarioStatus.Pendente)
                          let inscritosPresencialReprovado = usuariosDoCurso.Count(x => x.StatusNoCursoPresencial == CursoUsuarioStatus.Reprovado)
                          let dispensados = usuariosDoCurso.Count(x => x.StatusNoCursoPresencial == CursoUsuarioStatus.Dispensado)
                          let treinadosPresencial = usuariosDoCurso.Count(x => x.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido)
                          let treinadosPresencialObrigatorio = usuariosDoCurso.Count(x => x.EhObrigatorio && x.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido)
                          let treinadosPresencialVoluntario = usuariosDoCurso.Count(x => !x.EhObrigatorio && x.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido)
                          let totalDeFaltas = usuariosDoCurso.Count(x => x.StatusNoCursoPresencial == CursoUsuarioStatus.Ausente)
                          let totalDeFaltasObrigatorio = usuariosDoCurso.Count(x => x.EhObrigatorio && x.StatusNoCursoPresencial == CursoUsuarioStatus.Ausente)
                          let totalDeFaltasVoluntario = usuariosDoCurso.Count(x => !x.EhObrigatorio && x.StatusNoCursoPresencial == CursoUsuarioStatus.Ausente)
                          let mediaPre = usuariosDoCurso.Where(x => x.NotaPreTeste.HasValue).Select(x => x.NotaPreTeste.Value).DefaultIfEmpty().Average().ToString("0.##")
                          let mediaPos = usuariosDoCurso.Where(x => x.NotaPosTeste.HasValue).Select(x => x.NotaPosTeste.Value).DefaultIfEmpty().Average().ToString("0.##")
                          let pesquisaReacao = usuariosDoCurso.Where(x => x.NotaPesquisaReacao.HasValue).Select(x => x.NotaPesquisaReacao.Value).DefaultIfEmpty().Average().ToString("0.##")
                          let categoriasCurso = ultimoRegistroDoCursoNoPeriodo.Categorias
                          let competenciasCurso = ultimoRegistroDoCursoNoPeriodo.Competencias
                          let total = certificadosAgrupados.Count(x => x.Key.IdCurso == cursoGrupo.Key && x.Key.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido &&
                                (!x.Key.DataInicioRenovacaoCertificado.HasValue || filtros.DataRealiazacaoAte <= x.Key.DataInicioRenovacaoCertificado))
                          let usuariosUnicosCertificados = certificadosAgrupados.Where(x => x.Key.IdCurso == cursoGrupo.Key && x.Key.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido)
                                .Select(x => x.Key.IdUsuario).Distinct().Count()
                          let totalCertificadosAtivos = certificadosAgrupados.Count(x => x.Key.IdCurso == cursoGrupo.Key && x.Key.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido && x.Key.EhHistorico == false &&
                                (filtros.DataRealiazacaoAte <= x.Key.DataInicioRenovacaoCertificado || !x.Key.DataExpiracaoCertificado.HasValue))
                          let totalCertificadosRenovacao = certificadosAgrupados.Count(x => x.Key.IdCurso == cursoGrupo.Key && x.Key.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido && x.Key.EhHistorico == false &&
                                filtros.DataRealiazacaoAte <= x.Key.DataExpiracaoCertificado && filtros.DataRealiazacaoAte > x.Key.DataInicioRenovacaoCertificado && x.Key.DataExpiracaoCertificado.HasValue)
                          let totalCertificadosExpirados = certificadosAgrupados.Count(x => x.Key.IdCurso == cursoGrupo.Key && x.Key.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido && x.Key.EhHistorico == false &&
                                filtros.DataRealiazacaoAte > x.Key.DataExpiracaoCertificado)
                          select new
                          {
                              // Course-level fields such as institution, type, categories,
                              // competencies, workload and renewal settings come from the row with
                              // the highest IdLog, so the latest log in the period wins. The title
                              // and origins instead prefer the row in the current language and
                              // fall back to the first row.
                              IdCurso = cursoGrupo.Key,
                              TituloDoCurso = (cursoGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? cursoGrupo.First()).TituloDoCurso,
                              ultimoRegistroDoCursoNoPeriodo.Instituicao,
                              OrigensConcatenadas = (cursoGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.OrigensConcatenadas != null) ??
                                  cursoGrupo.First(x => x.OrigensConcatenadas != null)).OrigensConcatenadas,
                              TipoDoCurso = ultimoRegistroDoCursoNoPeriodo.TipoDoCurso == CursoPresencialTipo.Curso ? ObterResource("cursoPresencial") :
                                  ultimoRegistroDoCursoNoPeriodo.TipoDoCurso == CursoPresencialTipo.CursoEWebinar ? ObterResource("cursoPresencial") + " / " + ObterResource("Webinar") :
                                  ObterResource("Webinar"),
                              CategoriasCurso = categoriasCurso != null
                                  ? categoriasCurso.Contains(",")
                                  ? categoriasCurso.Substring(0, categoriasCurso.Length - 2)
                                  : categoriasCurso
                                  : string.Empty,
                              CompetenciasCurso = competenciasCurso != null
                                  ? competenciasCurso.Contains(",")
                                  ? competenciasCurso.Substring(0, competenciasCurso.Length - 2) : competenciasCurso
                                  : string.Empty,
                              CargaHoraria = ultimoRegistroDoCursoNoPeriodo.CargaHorariaDoCurso.ObterCargaHorariaNoFormatoHHmm(),
                              quantidadeDeAulas,
                              quantidadeDeTurmas,
                              publicoAlvoObrigatorio,
                              publicoAlvoFaltante,
                              inscritosVideo,
                              inscritosVideoObrigatorio,
                              inscritosVideoVoluntario,
                              treinadosVideo,
                              treinadosVideoObrigatorio,
                              treinadosVideoVoluntario,
                              inscritosPresencial,
                              inscritosPresencialObrigatorio,
                              inscritosPresencialVoluntario,
                              inscritosPresencialPendente,
                              inscritosPresencialReprovado,
                              dispensados,
                              treinadosPresencial,
                              treinadosPresencialObrigatorio,
                              treinadosPresencialVoluntario,
                              totalDeFaltas,
                              totalDeFaltasObrigatorio,
                              totalDeFaltasVoluntario,
                              mediaPre,
                              mediaPos,
                              pesquisaReacao,
                              PossuiRenovacao = ultimoRegistroDoCursoNoPeriodo.PossuiRenovacao ?? false ? ObterResource("sim") : ObterResource("nao"),
                              RealizacaoIlimitada = ultimoRegistroDoCursoNoPeriodo.RealizacaoIlimitada ?? false ? ObterResource("sim") : ObterResource("nao"),
                              QuantidadeDeDiasParaExpirar = ultimoRegistroDoCursoNoPeriodo.ExpiraEm?.ToString() ?? ObterResource("NA"),
                              PrazoDeRenovacao = ultimoRegistroDoCursoNoPeriodo.InicioPeriodoRenovacao?.ToString() ?? ObterResource("NA"),
                              total,
                              usuariosUnicosCertificados,
                              totalCertificadosAtivos,
                              totalCertificadosRenovacao,
                              totalCertificadosExpirados
                          })
                          .ToList();

            // indice is the position of the next sheet that criarCabecalho will take. After a
            // header is written, indice - 1 is the sheet currently being filled. Every later write
            // to the sheet depends on that offset.
            var indice = 0;
            // The logo and report header are placed at most once per workbook, on the first sheet
            // that gets a header. Every later path sets this flag back to false.
            var criarLogoCliente = true;

            // This is a running byte budget per sheet, built from the sizes that WriteRow returns.
            // Only the data rows in the loops add to it; the header rows and section-title rows do
            // not. Once the budget is reached, the current sheet is rebuilt.
            var tamanhoMaximoArquivo = 95076888;
            var tamanhoArquivo = 0;

            using (var exporter = GetNewExcelFile())
            {
                foreach (var cursoGrupo in cursos)
                {
                    // Takes the next sheet, names it after the course, writes the totals row and,
                    // the first time only, adds the logo and header text. The argument chooses
                    // whether the row of totals captions is written above the totals row.
                    Action<bool> criarCabecalho = criaNomeTotais =>
                    {
                        // This assumes the workbook already has a worksheet at position indice.
                        // The method never adds worksheets itself here, so GetNewExcelFile, or the
                        // sheet handling in RemoveSheet, must supply them.
                        var sheet = exporter.Workbook.Worksheets[indice];
                        indice++;

                        // Excel limits sheet names to 31 characters. A title of 31 or more
                        // characters is cut to its first 30. For example, a 40-character title
                        // becomes 30 characters.
                        sheet.Name = cursoGrupo.TituloDoCurso.Length >= 31 ? cursoGrupo.TituloDoCurso.Substring(0, 30) : cursoGrupo.TituloDoCurso;

                        sheet.Column(1).Width = 32.14;
                        sheet.Column(2).Width = 37.57;
                        sheet.Column(3).Width = 19.43;
                        sheet.Column(4).Width = 9.71;
                        sheet.Column(5).Width = 25.57;
                        sheet.Column(6).Width = 37.57;
                        sheet.Column(7).Width = 30.43;

                        if (criaNomeTotais)
                        {
                            // The order of these captions must match the order of values in the
                            // totals row below, one column each. Adding a field in only one of the
                            // two lists shifts every later column.
                            exporter.WriteRow(sheet, new[]
                                             {
                                                ObterResource("tituloDoCurso"),
                                                ObterResource("instituicao"),
                                                ObterResource("origens"),
                                                ObterResource("tipoDeCurso"),
                                                ObterResource("categorias"),
                                                ObterResource("competencias"),
                                                ObterResource("cargaHoraria"),
                                                ObterResource("quantidadesDeAulas"),
                                                ObterResource("quantidadesDeTurmas"),
                                                ObterResource("participantes_obrigatorios_maisColaboradoresInsc"),
                                                ObterResource("aguardandoInscricao"),
                                                ObterResource("subtotal_inscritosVideo"),
                                                ObterResource("participantes_obrigatorios"),
                                                ObterResource("participantes_voluntarios"),
                                                ObterResource("treinados"),
                                                ObterResource("treinadosObrigatorios"),
                                                ObterResource("treinadosVoluntarios"),
                                                ObterResource("subtotal_inscritosPresencial"),
                                                ObterResource("participantes_obrigatorios"),
                                                ObterResource("participantes_voluntarios"),
                                                ObterResource("dentro_inscritosPresencialPendente"),
                                                ObterResource("reprovados"),
                                                ObterResource("quebraRelatorio_Dispensados"),
                                                ObterResource("LiberadosPorValidacao"),
                                                ObterResource("treinados"),
                                                ObterResource("treinadosObrigatorios"),
                                                ObterResource("treinadosVoluntarios"),
                                                ObterResource("ausentes"),
                                                ObterResource("ausentesObrigatorios"),
                                                ObterResource("ausentesVoluntarios"),
                                                $"{ObterResource("mediaPre")} ({ObterResource("mediaPosRealizacao")})",
                                                $"{ObterResource("mediaPosRealizacao")} ({ObterResource("mediaPosRealizacao")})",
                                                ObterResource("pesquisaReacao"),
                                                ObterResource("possuiRenovacao"),
                                                ObterResource("realizacaoIlimitada"),
                                                ObterResource("quantidadeDeDiasParaExpirar"),
                                                ObterResource("prazoDeRenovacao"),
                                                ObterResource("possuiRenovacao_totalDeCertificados"),
                                                ObterResource("usuariosUnicosCertificados"),
                                                ObterResource("certificadosAtivos"),
                                                ObterResource("emRenovacao"),
                                                ObterResource("expirados")
                                             }, false);
                        }

                        // This row always holds 41 values. The caption list above also holds 41
                        // entries, with some captions repeated, such as participants and trained,
                        // because they appear under both the video block and the classroom block.
                        exporter.WriteRow(sheet, new[]
                        {
                            cursoGrupo.TituloDoCurso,
                            cursoGrupo.Instituicao,
                            cursoGrupo.OrigensConcatenadas,
                            cursoGrupo.TipoDoCurso,
                            cursoGrupo.CategoriasCurso,
                            cursoGrupo.CompetenciasCurso,
                            cursoGrupo.CargaHoraria,
                            cursoGrupo.quantidadeDeAulas.ToString(),
                            cursoGrupo.quantidadeDeTurmas.ToString(),
                            cursoGrupo.publicoAlvoObrigatorio.ToString(),
                            cursoGrupo.publicoAlvoFaltante.ToString(),
                            cursoGrupo.inscritosVideo.ToString(),
                            cursoGrupo.inscritosVideoObrigatorio.ToString(),
                            cursoGrupo.inscritosVideoVoluntario.ToString(),
                            cursoGrupo.treinadosVideo.ToString(),
                            cursoGrupo.treinadosVideoObrigatorio.ToString(),
                            cursoGrupo.treinadosVideoVoluntario.ToString(),
                            cursoGrupo.inscritosPresencial.ToString(),
                            cursoGrupo.inscritosPresencialObrigatorio.ToString(),
                            cursoGrupo.inscritosPresencialVoluntario.ToString(),
                            cursoGrupo.inscritosPresencialPendente.ToString(),
                            cursoGrupo.inscritosPresencialReprovado.ToString(),
                            cursoGrupo.dispensados.ToString(),
                            cursoGrupo.treinadosPresencial.ToString(),
                            cursoGrupo.treinadosPresencialObrigatorio.ToString(),
                            cursoGrupo.treinadosPresencialVoluntario.ToString(),
                            cursoGrupo.totalDeFaltas.ToString(),
                            cursoGrupo.totalDeFaltasObrigatorio.ToString(),
                            cursoGrupo.totalDeFaltasVoluntario.ToString(),
                            cursoGrupo.mediaPre,
                            cursoGrupo.mediaPos,
                            cursoGrupo.pesquisaReacao,
                            cursoGrupo.PossuiRenovacao,
                            cursoGrupo.RealizacaoIlimitada,
                            cursoGrupo.QuantidadeDeDiasParaExpirar,
                            cursoGrupo.PrazoDeRenovacao,
                            cursoGrupo.total.ToString(),
                            cursoGrupo.usuariosUnicosCertificados.ToString(),
                            cursoGrupo.totalCertificadosAtivos.ToString(),
                            cursoGrupo.totalCertificadosRenovacao.ToString(),
                            cursoGrupo.totalCertificadosExpirados.ToString(),
                        });

                        if (criarLogoCliente)
                        {
                            criarLogoCliente = false;
                            var inicioColuna = 2;

                            var logoCliente = filtros.ObterLogoCliente();
                            var cabecalhoRelatorio = filtros.ObterCabecalhoRelatorio();

                            if (logoCliente != null && logoCliente.Length > 0)
                            {
                                using (var arquivoLogoCliente = new MemoryStream(logoCliente))
                                {
                                    // AddImage is given a column that is 13 columns to the right
                                    // of inicioColuna, and 13 is taken back off its result. The
                                    // header text is then written after the logo, in the column
                                    // AddImage reports.
                                    inicioColuna = exporter.AddImage(arquivoLogoCliente, sheet, inicioColuna + 13) - 13;
                                }
                            }

                            if (cabecalhoRelatorio != null && cabecalhoRelatorio.Trim().Length > 0)
                            {
                                exporter.WriteText(sheet, cabecalhoRelatorio, inicioColuna + 13);
                            }
                        }
                    };

                    // Every course starts on a new sheet that has both the captions row and the
                    // totals row.
                    criarCabecalho(true);

                    // Only the rows for this course are taken. InscritosPorStatus then gets them
                    // sorted by user name. What it filters or groups by status is up to filtros.
                    var inscritosCurso = new { Inscritos = inscritos.Where(w => w.IdCurso == cursoGrupo.IdCurso).ToList() };

                    if (inscritosCurso.Inscritos.Count > 0)
                    {
                        var inscritosTela = filtros.InscritosPorStatus(inscritosCurso.Inscritos.OrderBy(x => x.UsuarioNome));
                        exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                        {
                        ObterResource("Login"),
                        ObterResource("nomeColaborador"),
                        ObterResource("email"),
                        ObterResource("local"),
                        ObterResource("departamento"),
                        ObterResource("cargo"),
                        ObterResource("rehired"),
                        ObterResource("dataInscricao"),
                        ObterResource("dataConclusao"),
                        ObterResource("status"),
                        ObterResource("tipoEncerramentoTreinamento"),
                        ObterResource("feedbackFaltaObrigatorioDemandado"),
                        ObterResource("data_aprovacao"),
                        ObterResource("gestor"),
                        ObterResource("aprovado"),
                        ObterResource("notaCurso"),
                        ObterResource("pesquisaSatisfacao"),
                        ObterResource("certificado"),
                        ObterResource("dataValidadeCertificado"),
                        ObterResource("prazoParaRenovacao"),
                        ObterResource("dataUltimoCertificado"),
                        ObterResource("origens"),
                        ObterResource("tagCertificadosComValidade")
                        }, false);

                        // The first sheet already carries the logo if there was one, so this
                        // setting only prevents a second placement.
                        criarLogoCliente = false;

                        foreach (var inscrito in inscritosTela)
                        {
                            // The size check happens before a row is written, so one row can push
                            // the total past the limit. The sheet is removed and indice is moved
                            // back, so criarCabecalho(false) rebuilds the sheet at the same
                            // position with only the totals row. The rows already written to the
                            // removed sheet are not written again.
                            if (tamanhoArquivo >= tamanhoMaximoArquivo)
                            {
                                exporter.RemoveSheet(indice - 1);
                                indice--;
                                criarCabecalho(false);
                                criarLogoCliente = false;
                                tamanhoArquivo = 0;
                            }

                            // The people list puts Login before name. The lesson and class lists
                            // below put name first, so the column orders are not the same across
                            // sections.
                            tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                            inscrito.UsuarioLogin,
                            inscrito.UsuarioNome,
                            inscrito.UsuarioEmail,
                            inscrito.UsuarioLocal,
                            inscrito.UsuarioDepartamento,
                            inscrito.UsuarioCargo,
                            inscrito.UsuarioRehired?.ToString() ?? ObterResource("NA"),
                            (inscrito.TurmaHistorico?.DataInscricao ?? inscrito.UsuarioStatusCursoInicio)?.ToString() ?? ObterResource("NA"),
                            (inscrito.TurmaHistorico?.DataRealizadoAte ?? inscrito.UsuarioStatusCursoFim)?.ToString() ?? ObterResource("NA"),
                            inscrito.TurmaHistorico?.StatusTurmaUsuarioNome ?? inscrito.UsuarioStatusCursoNome ?? ObterResource("NA"),
                            inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaManual ? ObterResource("necessarioJustificarFalta") :
                                inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaAutomatica ? ObterResource("reprovadoPorFaltaAutomatica") :
                                inscrito.FeedbackFaltaObrigatorioDemandado == true ? ObterResource("participanteFoiDemandado") : ObterResource("NA"),
                            inscrito.DataAprovacao?.ToString() ?? ObterResource("NA"),
                            inscrito.UsuarioGestorNome,
                            inscrito.TurmaHistorico?.UsuarioAprovado?.ConverterParaEscolhe(ObterResource("sim"), ObterResource("nao")) ?? ObterResource("NA"),
                            inscrito.TurmaHistorico?.AlunoCursoNota ?? ObterResource("NA"),
                            inscrito.PesquisaSatisfacaoNota ?? ObterResource("NA"),
                            inscrito.ValidadeCertificadoInicio?.ToString("yyyy-MM-dd") ?? inscrito.UltimoLogCertificadoData?.ToString("yyyy-MM-dd") ?? ObterResource("NA"),
                            inscrito.ValidadeCertificadoInicio?.AddDays(inscrito.CursoExpiraEm ?? 0).ToString("yyyy-MM-dd") ?? ObterResource("NA"),
                            inscrito.RenovacaoProximoPrazoEm?.ToString("yyyy-MM-dd") ?? ObterResource("NA"),
                            inscrito.UltimoLogCertificadoData?.ToString("yyyy-MM-dd") ?? ObterResource("NA"),
                            inscrito.OrigensConcatenadas,
                            inscrito.TagString
                            });
                        }
                    }

                    // Each lesson adds a title row, a column-caption row and its enrolled people,
                    // then a blank separator row. The blank row counts toward the size budget.
                    var aulasCurso = new { Aulas = aulas.Where(w => w.IdCurso == cursoGrupo.IdCurso).ToList() };
                    if (aulasCurso.Aulas.Count > 0)
                    {
                        // If the budget is reached partway through a lesson, the rebuilt sheet
                        // goes on with data rows but without this lesson's title row or caption
                        // row.
                        foreach (var aula in aulasCurso.Aulas)
                        {
                            exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                            $"{ObterResource("aula")}: {aula.Aula}",
                            $"{ObterResource("dataEncerramentoCurso")}: {aula.DataCurso.ToString("yyyy-MM-dd")}"
                            }, false);

                            exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                                ObterResource("nomeColaborador"),
                                ObterResource("Login"),
                                ObterResource("email"),
                                ObterResource("local"),
                                ObterResource("departamento"),
                                ObterResource("cargo"),
                                ObterResource("rehired"),
                                ObterResource("dataInscricao"),
                                ObterResource("dataConclusao"),
                                ObterResource("status"),
                                ObterResource("tipoEncerramentoTreinamento"),
                                ObterResource("feedbackFaltaObrigatorioDemandado"),
                                ObterResource("data_aprovacao"),
                                ObterResource("gestor")
                            }, false);

                            var aulaInscritos = new { aula.Inscritos };
                            if (aulaInscritos.Inscritos.Count > 0)
                            {
                                foreach (var inscrito in aulaInscritos.Inscritos)
                                {
                                    if (tamanhoArquivo >= tamanhoMaximoArquivo)
                                    {
                                        exporter.RemoveSheet(indice - 1);
                                        indice--;
                                        criarCabecalho(false);
                                        criarLogoCliente = false;
                                        tamanhoArquivo = 0;
                                    }

                                    tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                                    {
                                        inscrito.UsuarioNome,
                                        inscrito.UsuarioLogin,
                                        inscrito.UsuarioEmail,
                                        inscrito.UsuarioLocal,
                                        inscrito.UsuarioDepartamento,
                                        inscrito.UsuarioCargo,
                                        inscrito.UsuarioRehired?.ToString() ?? ObterResource("NA"),
                                        (inscrito.TurmaHistorico?.DataInscricao ?? inscrito.UsuarioStatusCursoInicio)?.ToString() ?? ObterResource("NA"),
                                        (inscrito.TurmaHistorico?.DataRealizadoAte ?? inscrito.UsuarioStatusCursoFim)?.ToString() ?? ObterResource("NA"),
                                        inscrito.TurmaHistorico?.StatusTurmaUsuarioNome ?? inscrito.UsuarioStatusCursoNome ?? ObterResource("NA"),
                                        inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaManual ? ObterResource("necessarioJustificarFalta") :
                                            inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaAutomatica ? ObterResource("reprovadoPorFaltaAutomatica") :
                                            inscrito.FeedbackFaltaObrigatorioDemandado == true ? ObterResource("participanteFoiDemandado") : ObterResource("NA"),
                                        inscrito.DataAprovacao?.ToString() ?? ObterResource("NA"),
                                        inscrito.UsuarioGestorNome,
                                    });
                                }
                            }

                            tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[] { "" });
                        }
                    }

                    // Assessments are listed in alphabetical order of their name. Lessons and
                    // classes keep the order the filter supplies.
                    var avaliacoesCurso = new { Avaliacoes = avaliacoes.Where(w => w.IdCurso == cursoGrupo.IdCurso).ToList() };
                    if (avaliacoesCurso.Avaliacoes.Count > 0)
                    {
                        foreach (var avaliacao in avaliacoesCurso.Avaliacoes.OrderBy(x => x.Avaliacao))
                        {
                            // The assessment section adds ApprovedGestor and a score column. It
                            // leaves out the rehired column that the lesson and class sections
                            // include.
                            var retornoLinha = exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                                $"{ObterResource("avaliacao")}: {avaliacao.Avaliacao}"
                            }, false);

                            exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                                ObterResource("login"),
                                ObterResource("nomeColaborador"),
                                ObterResource("email"),
                                ObterResource("local"),
                                ObterResource("departamento"),
                                ObterResource("cargo"),
                                ObterResource("dataInscricao"),
                                ObterResource("dataConclusao"),
                                ObterResource("status"),
                                ObterResource("tipoEncerramentoTreinamento"),
                                ObterResource("feedbackFaltaObrigatorioDemandado"),
                                ObterResource("approved"),
                                ObterResource("data_aprovacao"),
                                ObterResource("manager"),
                                ObterResource("approvedGestorAlias"),
                                ObterResource("notaAlias")
                            }, false);

                            var avaliacaoInscritos = new { avaliacao.Inscritos };
                            if (avaliacaoInscritos.Inscritos.Count > 0)
                            {
                                foreach (var inscrito in avaliacaoInscritos.Inscritos)
                                {
                                    if (tamanhoArquivo >= tamanhoMaximoArquivo)
                                    {
                                        exporter.RemoveSheet(indice - 1);
                                        indice--;
                                        criarCabecalho(false);
                                        criarLogoCliente = false;
                                        tamanhoArquivo = 0;
                                    }

                                    tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                                    {
                                        inscrito.UsuarioLogin,
                                        inscrito.UsuarioNome,
                                        inscrito.UsuarioEmail,
                                        inscrito.UsuarioLocal,
                                        inscrito.UsuarioDepartamento,
                                        inscrito.UsuarioCargo,
                                        (inscrito.TurmaHistorico?.DataInscricao ?? inscrito.UsuarioStatusCursoInicio)?.ToString() ?? ObterResource("NA"),
                                        (inscrito.TurmaHistorico?.DataRealizadoAte ?? inscrito.UsuarioStatusCursoFim)?.ToString() ?? ObterResource("NA"),
                                        inscrito.TurmaHistorico?.StatusTurmaUsuarioNome ?? inscrito.UsuarioStatusCursoNome ?? ObterResource("NA"),
                                        inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaManual ? ObterResource("necessarioJustificarFalta") :
                                            inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaAutomatica ? ObterResource("reprovadoPorFaltaAutomatica") :
                                            inscrito.FeedbackFaltaObrigatorioDemandado == true ? ObterResource("participanteFoiDemandado") : ObterResource("NA"),
                                        inscrito.TurmaHistorico?.UsuarioAprovado?.ConverterParaEscolhe(ObterResource("sim"), ObterResource("nao")) ?? ObterResource("NA"),
                                        inscrito.DataAprovacao?.ToString() ?? ObterResource("NA"),
                                        inscrito.UsuarioGestorNome,
                                        inscrito.ApprovedGestor ?? ObterResource("NA"),
                                        inscrito.TurmaHistorico?.AlunoCursoNota ?? (!string.IsNullOrWhiteSpace(inscrito.UltimoLogAvalicaoNota) && Convert.ToDouble(inscrito.UltimoLogAvalicaoNota) == 0
                                            ? (inscrito.UltimoLogAvalicaoNota = inscrito.PosTesteAvaliacaoLogs.OrderByDescending(o => (int?)
                                                (o.AcertouAvaliacao == true ? 2 : o.AcertouAvaliacao == null ? 1 : 0)).ThenByDescending(o => o.Nota).FirstOrDefault()?.Nota.ToString()) : null) ?? ObterResource("NA")
                                    });
                                }
                            }

                            tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[] { "" });
                        }
                    }

                    // Classes print a stored score without the zero-score replacement used in the
                    // assessment section. A value written by the assessment section for the same
                    // inscrito object would show up here.
                    var turmasCurso = new { Turmas = turmas.Where(w => w.IdCurso == cursoGrupo.IdCurso).ToList() };
                    if (turmasCurso.Turmas.Count > 0)
                    {
                        foreach (var turma in turmasCurso.Turmas)
                        {
                            var retornoLinha = exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                                $"{ObterResource("turma")}: {turma.Turma}"
                            }, false);

                            exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                                ObterResource("nomeColaborador"),
                                ObterResource("Login"),
                                ObterResource("email"),
                                ObterResource("local"),
                                ObterResource("departamento"),
                                ObterResource("cargo"),
                                ObterResource("rehired"),
                                ObterResource("dataInscricao"),
                                ObterResource("dataConclusao"),
                                ObterResource("status"),
                                ObterResource("tipoEncerramentoTreinamento"),
                                ObterResource("feedbackFaltaObrigatorioDemandado"),
                                ObterResource("approved"),
                                ObterResource("data_aprovacao"),
                                ObterResource("manager"),
                                ObterResource("approvedGestorAlias"),
                                ObterResource("notaAlias")
                            }, false);

                            var turmaInscritos = new { turma.Inscritos };
                            if (turmaInscritos.Inscritos.Count > 0)
                            {
                                foreach (var inscrito in turmaInscritos.Inscritos)
                                {
                                    if (tamanhoArquivo >= tamanhoMaximoArquivo)
                                    {
                                        exporter.RemoveSheet(indice - 1);
                                        indice--;
                                        criarCabecalho(false);
                                        criarLogoCliente = false;
                                        tamanhoArquivo = 0;
                                    }

                                    tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                                    {
                                        inscrito.UsuarioNome,
                                        inscrito.UsuarioLogin,
                                        inscrito.UsuarioEmail,
                                        inscrito.UsuarioLocal,
                                        inscrito.UsuarioDepartamento,
                                        inscrito.UsuarioCargo,
                                        inscrito.UsuarioRehired?.ToString() ?? ObterResource("NA"),
                                        (inscrito.TurmaHistorico?.DataInscricao ?? inscrito.UsuarioStatusCursoInicio)?.ToString() ?? ObterResource("NA"),
                                        (inscrito.TurmaHistorico?.DataRealizadoAte ?? inscrito.UsuarioStatusCursoFim)?.ToString() ?? ObterResource("NA"),
                                        inscrito.TurmaHistorico?.StatusTurmaUsuarioNome ?? inscrito.UsuarioStatusCursoNome ?? ObterResource("NA"),
                                        inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaManual ? ObterResource("necessarioJustificarFalta") :
                                            inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaAutomatica ? ObterResource("reprovadoPorFaltaAutomatica") :
                                            inscrito.FeedbackFaltaObrigatorioDemandado == true ? ObterResource("participanteFoiDemandado") : ObterResource("NA"),
                                        inscrito.TurmaHistorico?.UsuarioAprovado?.ConverterParaEscolhe(ObterResource("sim"), ObterResource("nao")) ?? ObterResource("NA"),
                                        inscrito.DataAprovacao?.ToString() ?? ObterResource("NA"),
                                        inscrito.UsuarioGestorNome,
                                        inscrito.ApprovedGestor ?? ObterResource("NA"),
                                        inscrito.TurmaHistorico?.AlunoCursoNota ?? inscrito.UltimoLogAvalicaoNota ?? ObterResource("NA")
                                    });
                                }
                            }

                            tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[] { "" });
                        }
                    }
                }
            }

            //Cria planilha separada de certificados
            using (var exporterCertificados = GetNewExcelFile())
            {
                // The certificates workbook has one sheet, named from a resource. Its 15 column
                // widths are set once and shared by every course block that follows.
                var sheetCertificado = exporterCertificados.Workbook.Worksheets[0];
                sheetCertificado.Name = ObterResource("certificados");

                sheetCertificado.Column(1).Width = 32.14;
                sheetCertificado.Column(2).Width = 37.57;
                sheetCertificado.Column(3).Width = 32.14;
                sheetCertificado.Column(4).Width = 19.43;
                sheetCertificado.Column(5).Width = 9.71;
                sheetCertificado.Column(6).Width = 25.57;
                sheetCertificado.Column(7).Width = 37.57;
                sheetCertificado.Column(8).Width = 30.43;
                sheetCertificado.Column(9).Width = 19.43;
                sheetCertificado.Column(10).Width = 25.57;
                sheetCertificado.Column(11).Width = 32.14;
                sheetCertificado.Column(12).Width = 37.57;
                sheetCertificado.Column(13).Width = 32.14;
                sheetCertificado.Column(14).Width = 32.14;
                sheetCertificado.Column(15).Width = 32.14;

                // Courses come in the same order as in the main workbook. Each course that has
                // certificates adds its own caption row and then one row per certificate, all on
                // the same sheet.
                foreach (var cursoGrupo in cursos)
                {
                    var certificadosCurso = certificados.Where(w => w.IdCurso == cursoGrupo.IdCurso).ToList();

                    // Se existem certificados
                    if (certificadosCurso.Count.ToString() != "0")
                    {
                        // The budget counter is reset and added to here, but it is never compared
                        // in this workbook, so certificate rows never cause a sheet to be rebuilt.
                        tamanhoArquivo = 0;

                        // This writes to the sheet at position indice, which is the sheet count
                        // left over from the main workbook, not the sheet named above at position
                        // 0.
                        tamanhoArquivo += exporterCertificados.WriteRow(exporterCertificados.Workbook.Worksheets[indice], new[]
                        {
                            ObterResource("tituloDoCurso"),
                            ObterResource("colaboradorNome"),
                            ObterResource("colaboradorLogin"),
                            ObterResource("email"),
                            ObterResource("citem_globalization_registrationDate"),
                            ObterResource("cargo"),
                            ObterResource("departamento"),
                            ObterResource("local"),
                            ObterResource("codigoDoCertificado"),
                            ObterResource("validade"),
                            ObterResource("cm_navigationmenu_management_id"),
                            ObterResource("nome"),
                            ObterResource("expiresOn"),
                            ObterResource("dataUltimaAtualizacao"),
                            ObterResource("prazoRenovacao")
                            });

                        foreach (var cursoCertificado in certificadosCurso)
                        {
                            // The first column repeats the course title on every certificate row,
                            // so the rows can still be told apart after all courses are merged on
                            // one sheet. The expiry date and renewal start use the default
                            // ToString, while the other dates use yyyy-MM-dd.
                            tamanhoArquivo += exporterCertificados.WriteRow(exporterCertificados.Workbook.Worksheets[indice], new[]
                            {
                                cursoGrupo.TituloDoCurso,
                                cursoCertificado.UsuarioNome,
                                cursoCertificado.UsuarioLogin,
                                cursoCertificado.UsuarioEmail,
                                cursoCertificado.UsuarioRegistroDataCriacao.ToString(),
                                cursoCertificado.UsuarioCargo,
                                cursoCertificado.UsuarioDepartamento,
                                cursoCertificado.UsuarioLocal,
                                cursoCertificado.Codigo,
                                cursoCertificado.ValidadeCertificadoInicio?.ToString("yyyy-MM-dd") ?? cursoCertificado.UltimoLogCertificadoData?.ToString("yyyy-MM-dd") ?? ObterResource("NA"),
                                cursoCertificado.CertificadoId.ToString(),
                                cursoCertificado.Nome,
                                cursoCertificado.DataExpiraCertificado.ToString(),
                                cursoCertificado.DataInicioRenovacaoCertificado.ToString(),
                                cursoCertificado.RenovacaoProximoPrazoEm?.ToString("yyyy-MM-dd") ?? ObterResource("NA")
                            }, false);
                        }
                    }
                }
                // Only the certificates workbook is turned into bytes. The course workbook built
                // above is disposed when its using block ends, without being saved.
                return exporterCertificados.GetAsByteArray();
            }
        }
    }
}
