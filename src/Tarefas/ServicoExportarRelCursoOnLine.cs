/*
 * Builds an Excel course report as a byte array from a template. Exportar sets the report
 * language, resolves the client's logo file and hands a callback to ExcelReport.GenerateReport.
 * That callback fills one worksheet: first a header with a localized issue-date label and the
 * resized logo, then a body with one row per record from the course report repository. The records
 * pass through a DataTable whose column order becomes the sheet's column order. The language is
 * kept in _idiomaCorrente, and ObterResource reads it, so it must be set before the header is
 * filled.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.Config;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public class ServicoExportarRelCursoOnLine : IExportarRelCursoOnline, IExportarRelCurso
    {
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioRelatorioCursoOnlineCursos _repositorioRelatorioCursoOnlineCursos;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioConfiguracao _repositorioConfiguracao;
        /// <summary>
        /// Language read by ObterResource. It starts as the default language, or the current one
        /// when there is no default, and each Exportar call replaces it.
        /// </summary>
        private IIdioma _idiomaCorrente;

        public ServicoExportarRelCursoOnLine(
            IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IServicoIdioma servicoIdioma,
            IRepositorioRelatorioCursoOnlineCursos repositorioRelatorioCursoOnlineCursos,
            IRepositorioUsuario repositorioUsuario, IRepositorioConfiguracao repositorioConfiguracao)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoIdioma = servicoIdioma;
            _repositorioRelatorioCursoOnlineCursos = repositorioRelatorioCursoOnlineCursos;
            _repositorioUsuario = repositorioUsuario;
            _repositorioConfiguracao = repositorioConfiguracao;
            // This is only the starting value. Exportar sets the language again before any
            // resource text is read.
            _idiomaCorrente = _servicoIdioma.ObterIdiomaPadrao() ?? _servicoIdioma.ObterIdiomaCorrente();
        }

        /// <summary>
        /// Cell addresses in the template. J1 takes the issue date, A2 is the title cell and A5 is
        /// the top-left cell where the data body starts.
        /// </summary>
        private class ExportarRelatoriosConsolidadosConstante
        {
            public const string DataRelatorio = "J1";
            public const string Titulo = "A2";
            public const string Corpo = "A5";
            public const int ColunaInicialAvaliacao = 28;
        }

        public byte[] Exportar(FiltrosRelatorioCursosDTO filtros, string visao, int idIdioma)
        {
            try
            {
                // The requested language is used first. An id with no match falls back to the
                // default language, so ObterResource still has a culture to look up.
                _idiomaCorrente = _servicoIdioma.ObterPorId(idIdioma) ?? _servicoIdioma.ObterIdiomaPadrao();
                var usuario = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado);
                // When the user has no position, the theme name is null and the path uses only the
                // base client folder. A theme named "temaA" gives "{Cliente}/temaA".
                var nomePastaCliente = usuario.Posicao?.Empresa.NomeTema;
                var pathClienteComUrlEmpresa = string.IsNullOrEmpty(nomePastaCliente) ? Configuracoes.Cliente : $"{Configuracoes.Cliente}/{nomePastaCliente}";
                // The logo is looked up two folders above the working directory, so the resolved
                // file depends on where the process was started. Configuracoes.LogoCliente is a
                // format string that receives the client folder as its argument.
                var retrocedendoPastas2Casas = Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), @"..\..\"));
                var logoCliente = Path.GetFullPath(Path.Combine(retrocedendoPastas2Casas, string.Format(Configuracoes.LogoCliente, pathClienteComUrlEmpresa)));
                var usoFlagRelatorioConsolidadoNovo = _repositorioConfiguracao.ObterConfiguracao("UsoFlagRelatorioConsolidadoNovo");
                return RetornarRelatorioCursoOnLineUsuarioNovo(filtros, logoCliente);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private byte[] RetornarRelatorioCursoOnLineUsuarioNovo(FiltrosRelatorioCursosDTO filtros, string logoCliente)
        {
            // The template path is made absolute against the working directory. GenerateReport
            // runs the lambda on the opened workbook, and its byte array is returned straight to
            // Exportar.
            return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateCursoOnlineUsuarios), workbook =>
            {
                // The header and the body are written to the same worksheet.
                var worksheet = workbook.Worksheets[1];
                PreencherCabecalhoNovo(worksheet, logoCliente);
                PreencherDadosRelatorioCursoOnlineUsuarioNovo(worksheet, filtros);
            });
        }

        private void PreencherCabecalhoNovo(ExcelWorksheet worksheet, string logoCliente)
        {
            // The label text comes from the report language, but the date uses the thread
            // culture's short date pattern, so the two can follow different cultures.
            worksheet.SetValue(ExportarRelatoriosConsolidadosConstante.DataRelatorio, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");

            //Img
            using (var imagemDoArquivo = Image.FromFile(logoCliente))
            using (var imageLogo = imagemDoArquivo.Redimensionar(255, 88))
            {
                var pictureLogo = worksheet.Drawings.AddPicture("logoCliente", imageLogo);
                // EPPlus SetPosition takes the top and then the left offset in pixels. The top is
                // 44 minus half the image height, using integer division, which centres the logo
                // on y = 44. A height of 88 gives top 0, and a height of 60 gives 14. The left
                // offset is fixed at 1 pixel.
                pictureLogo.SetPosition((44 - imageLogo.Height / 2), 1);
            }
        }

        private string ObterResource(String resourceName)
        {
            var culture = _idiomaCorrente;
            // Returns the stored text for the resource name under the current language's Sigla.
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, culture.Sigla).ResourceValue;
        }

        private void PreencherDadosRelatorioCursoOnlineUsuarioNovo(ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros)
        {
            // The columns are added without a type, so each one is a string column and every
            // number or date assigned below is stored as text. Their order sets the sheet columns:
            // 52 columns, from A (IdCursoOnLine) to AZ (NotaScorm).
            var dt = new DataTable("Geral");
            dt.Columns.Add("IdCursoOnLine");
            dt.Columns.Add("Curso");
            dt.Columns.Add("Origem");
            dt.Columns.Add("Categoria");
            dt.Columns.Add("Competencia");
            dt.Columns.Add("Tipo");
            dt.Columns.Add("CargaHoraria");
            dt.Columns.Add("CargaHorariaDecimal");
            dt.Columns.Add("Turma");
            dt.Columns.Add("Instituicao");
            dt.Columns.Add("IdUsuario");
            dt.Columns.Add("Documento");
            dt.Columns.Add("Matricula");
            dt.Columns.Add("Nome");
            dt.Columns.Add("Email");
            dt.Columns.Add("StatusDoUsuario");
            dt.Columns.Add("Diretoria");
            dt.Columns.Add("DepartamentoNiveis");
            dt.Columns.Add("Empresa");
            dt.Columns.Add("CentroCusto");
            dt.Columns.Add("Unidade");
            dt.Columns.Add("Cargo");
            dt.Columns.Add("NiveDeCargo");
            dt.Columns.Add("Sexo");
            dt.Columns.Add("DataAdmissao");
            dt.Columns.Add("PublicoAlvo");
            dt.Columns.Add("FatorExposicao");
            dt.Columns.Add("DocumentoLider");
            dt.Columns.Add("MatriculaLider");
            dt.Columns.Add("NomeLider");
            dt.Columns.Add("EmailLider");
            dt.Columns.Add("PorcentagemDeConclusao");
            dt.Columns.Add("Nota");
            dt.Columns.Add("DataInicio");
            dt.Columns.Add("DataTermino");
            dt.Columns.Add("HoraConclusao");
            dt.Columns.Add("NRodada");
            dt.Columns.Add("Rodada");
            dt.Columns.Add("ValidadeDoCertificado");
            dt.Columns.Add("DataLiberacaoRenovacaoCertificado");
            dt.Columns.Add("DataExpiracaoCertificado");
            dt.Columns.Add("StatusCertificado");
            dt.Columns.Add("MediaAvaliacaoPre");
            dt.Columns.Add("MediaAvaliacaoPos");
            dt.Columns.Add("Pesquisa");
            dt.Columns.Add("StatusCurso");
            dt.Columns.Add("MediaAvaliacaoPos2");
            dt.Columns.Add("MediaGeral");
            dt.Columns.Add("Observacao");
            dt.Columns.Add("StudentId");
            dt.Columns.Add("QuantidadeDeAcessos");
            dt.Columns.Add("NotaScorm");

            // ToList reads every record before any row is built.
            var dados = _repositorioRelatorioCursoOnlineCursos.ObterDados(filtros, 0).ToList();

            foreach (var dado in dados)
            {
                var linha = dt.NewRow();

                linha["IdCursoOnLine"] = dado.IdCurso;
                linha["Curso"] = dado.NomeDoCurso;
                linha["Origem"] = dado.OrigensConcatenadas;
                linha["Categoria"] = dado.CategoriasConcatenadas;
                linha["Competencia"] = dado.CompetenciasConcatenadas;
                linha["Tipo"] = dado.TipoDeCursoOnline;
                // The workload is written twice: once formatted as hours and minutes, and once as
                // the raw value in the next column.
                linha["CargaHoraria"] = dado.CargaHoraria.ObterCargaHorariaNoFormatoHHmm();
                linha["CargaHorariaDecimal"] = dado.CargaHoraria;
                linha["Turma"] = dado.NomeDaTurma;
                linha["Instituicao"] = dado.Instituicao;
                linha["Documento"] = dado.Documento;
                linha["Matricula"] = dado.Matricula;
                linha["Nome"] = dado.NomeDoUsuario;
                linha["Email"] = dado.Email;
                linha["StatusDoUsuario"] = dado.Status;
                linha["Diretoria"] = dado.NomeDaDiretoria;
                linha["DepartamentoNiveis"] = dado.DepartamentoNiveis;
                linha["Empresa"] = dado.NomeDaEmpresa;
                linha["CentroCusto"] = dado.NomeDoCentroCusto;
                linha["Unidade"] = dado.NomeDaUnidade;
                linha["Cargo"] = dado.NomeDoCargo;
                linha["NiveDeCargo"] = dado.NomeDoNivelDoCargo;
                linha["Sexo"] = dado.Sexo;
                // Optional dates are written as day-month-year separated by hyphens, or as an
                // empty string when there is no value. The other date columns below follow the
                // same rule.
                linha["DataAdmissao"] = dado.DataDeAdmissao.HasValue ? dado.DataDeAdmissao.ToString("dd-MM-yyyy") : "";
                linha["PublicoAlvo"] = dado.PublicoAlvo;
                linha["FatorExposicao"] = dado.OrgaoResponsavel;
                linha["DocumentoLider"] = dado.DocumentoDoLider;
                linha["MatriculaLider"] = dado.MatriculaDoLider;
                linha["NomeLider"] = dado.NomeDoLider;
                linha["EmailLider"] = dado.EmailDoLider;
                linha["PorcentagemDeConclusao"] = dado.Andamento;
                linha["Nota"] = dado.Nota;
                linha["DataInicio"] = dado.DataDeInicio.HasValue ? dado.DataDeInicio.ToString("dd-MM-yyyy") : "";
                linha["DataTermino"] = dado.DataDeConclusao.HasValue ? dado.DataDeConclusao.ToString("dd-MM-yyyy") : "";
                linha["HoraConclusao"] = dado.HoraDeConclusao;
                linha["NRodada"] = dado.NumeroRodada;
                linha["Rodada"] = dado.Rodada;
                linha["ValidadeDoCertificado"] = dado.ValidadeDoCertificado;
                linha["DataLiberacaoRenovacaoCertificado"] = dado.DataDeLiberacaoDaRenovacaoDoCertificado.HasValue ? dado.DataDeLiberacaoDaRenovacaoDoCertificado.ToString("dd-MM-yyyy") : "";
                linha["DataExpiracaoCertificado"] = dado.DataDeExpiracaoDoCertificado.HasValue ? dado.DataDeExpiracaoDoCertificado.ToString("dd-MM-yyyy") : "";
                linha["StatusCertificado"] = dado.StatusDoCertificado;
                linha["MediaAvaliacaoPre"] = dado.MediaPre;
                linha["MediaAvaliacaoPos"] = dado.MediaPos;
                linha["Pesquisa"] = dado.StatusDasPesquisas;
                linha["StatusCurso"] = dado.StatusCurso;
                // The post-assessment average is written a second time into the MediaAvaliacaoPos2
                // column.
                linha["MediaAvaliacaoPos2"] = dado.MediaPos;


                // The overall average is a whole number. It averages the grade and the
                // post-questionnaire score when both exist, otherwise it uses whichever one
                // exists, and it is 0 when neither does.
                var mediaGeral = 0;

                if (dado.Nota != null && dado.MediaPos != null) //calcula a media entre avaliação e questionario final
                {
                    // The int cast applies to the sum, and the division by 2 is then integer
                    // division. For Nota 7 and MediaPos 8.6, the sum 15.6 is cast to 15, and 15 /
                    // 2 gives 7.
                    mediaGeral = (int)(dado.Nota.Value + dado.MediaPos.Value) / 2;
                }
                else if (dado.Nota != null) //usa a nota 
                {
                    mediaGeral = dado.Nota ?? 0;
                }
                else //usa a do questionario final
                {
                    // This branch covers two cases: MediaPos alone, where 8.6 becomes 8, and
                    // neither value present, which gives 0.
                    mediaGeral = (int)(dado.MediaPos ?? 0);
                }
                linha["MediaGeral"] = mediaGeral;
                linha["Observacao"] = dado.Observacao;

                linha["StudentId"] = dado.StudentId;
                linha["QuantidadeDeAcessos"] = dado.QuantidadeDeAcessos;
                linha["NotaScorm"] = dado.NotaScorm;

                dt.Rows.Add(linha);
            }

            // With no records, the template body is left as it is.
            if (dt.Rows.Count > 0)
            {
                // Passing false skips the header row. The first record therefore lands in row 5,
                // and record n lands in row 4 + n, across columns A to AZ.
                worksheet.Cells[ExportarRelatoriosConsolidadosConstante.Corpo].LoadFromDataTable(dt, false);
            }
        }
    }
}
