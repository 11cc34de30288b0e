using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using br.ixvanor.produto.core.dominio.Cms.Enumeradores;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Core.Resources;
using br.ixvanor.produto.core.dominio.Lms.Const;
using br.ixvanor.produto.core.dominio.Lms.Entidades;
using br.ixvanor.produto.core.dominio.Lms.Enumeradores;
using br.ixvanor.produto.core.dominio.Lms.Enumeradores.VideoConferencia;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Util;
using br.ixvanor.produto.lms.contrato.Filtro;
using br.ixvanor.produto.lms.dominio.DTOs;
using br.ixvanor.produto.lms.persistencia.Mapeamentos;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache;
using br.ixvanor.produto.portifolio.dominio.Portifolio.DTO.Relatorios;
using br.ixvanor.produto.portifolio.dominio.Portifolio.Entidades;
using br.ixvanor.produto.survey.aplicacao.Dtos;
using br.ixvanor.produto.survey.aplicacao.Interfaces;
using OfficeOpenXml.Style;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        private IIdioma _idiomaCorrente;

        private void PreencherAbaParticipacaoConsolidada(OfficeOpenXml.ExcelWorksheet worksheet, List<RelUsuariosDTO> relatorio)
        {
            // The column count comes from the template's used range, so the header must span at
            // least as many columns as each row supplies, or Rows.Add throws.
            var columnCount = worksheet.Dimension.End.Column;
            // The number of level columns comes from the first learner who has any levels.
            // Learners with fewer levels are padded with blanks, and extra levels beyond that
            // count are dropped.
            var columnNiveis = relatorio.Any(x => x.DepartamentoNiveis.Any()) ? relatorio.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis.Count() : 0;
            var tabela = new DataTable();
            double cargaHorariaTotal;

            #region [ colunas ]

            for (var i = 0; i < columnCount; i++)
            {
                // Column types must match the position of each value in a row. Index 7 is the
                // decimal workload, and 30/31 plus the level count are NumeroRodada and
                // MesesValidadeDoCertificado, counting the 14 fixed values, the level values, then
                // the second block.
                if (i.Equals(30 + columnNiveis) || i.Equals(31 + columnNiveis))
                    tabela.Columns.Add(string.Format("Coluna_{0}", i), typeof(int));
                else if (i.Equals(7))
                    tabela.Columns.Add(string.Format("Coluna_{0}", i), typeof(double));
                else
                    tabela.Columns.Add(string.Format("Coluna_{0}", i), typeof(string));
            }

            var lstIdsUsuario = relatorio.Select(item => item.IdUsuario).Distinct().ToList();
            // Built once for all distinct users so the responsible body is not looked up per row.
            var cache = new CacheOrgaoResponsavel(_idiomaCorrente.Id, lstIdsUsuario);

            #endregion

            relatorio.ForEach(item =>
            {
                // CargaHoraria is expected as "H:MM"; "02:30" gives 2 + 30/60 = 2.5 hours. A value
                // without ':' throws here.
                var horas = Convert.ToDouble(item.CargaHoraria.Split(':')[0]);
                var minutos = Convert.ToDouble(item.CargaHoraria.Split(':')[1]) / 60;
                // Declared outside the lambda and overwritten for every learner before it is added
                // to the row.
                cargaHorariaTotal = horas + minutos;

                var pos = new List<object>();

                pos.AddRange(new object[]{item.IdCurso, item.CursoNome, item.CategoriasCurso, item.CompetenciasCurso,
                    item.CursoOrigem, item.CursoTipo, item.CargaHoraria, cargaHorariaTotal, item.Instituicao, item.Documento, item.Email,
                    item.Matricula, item.Nome, item.Situacao});

                // Every row gets exactly columnNiveis level cells so the later columns stay
                // aligned.
                for (var i = 0; i < columnNiveis; i++)
                {
                    if (item.DepartamentoNiveis.Length <= i)
                        pos.Add("");
                    else if (item.DepartamentoNiveis[i] == "null")
                        pos.Add("");
                    else
                        pos.Add(item.DepartamentoNiveis[i]);
                }

                pos.AddRange(new object[]{item.Empresa, item.Unidade, item.CargoNivel, item.Cargo, item.Sexo,
                    item.Admissao, item.PublicoAlvo, cache.ObtenhaOrgaoResponsavel(item.IdUsuario), item.NomeDoLider, item.DocumentoDoLider, item.EmailDoLider, item.MatriculaDoLider,
                    item.AulasTotal.ToString(),item.ConcluidoEm, item.CursoConclusao,
                    item.Rodada, item.NumeroRodada, item.MesesValidadeDoCertificado, item.InicioPeriodoRenovacao,
                    item.ExpiraEm, item.CertificadoStatus, item.MediaPreTeste, item.MediaPosTeste, item.PesquisaDeReacao,
                    item.PrazoUsuarioEficacia, item.PrazoGestorEficacia, item.CursoStatus, item.StatusAvaliacaoPos,
                    item.StatusAvaliacaoEficaciaUsuario, item.StatusAvaliacaoEficaciaGestor, item.StatusGeral, item.DataDeConclusao });

                tabela.Rows.Add(pos.ToArray());
            });

            // An empty report still gets one blank row, so the listing area and the bold row below
            // have a place.
            if (!relatorio.Any())
                tabela.Rows.Add();

            // Data starts at row 5, under the template header, without writing headers.
            worksheet.Cells["A5"].LoadFromDataTable(tabela, false);
            // With data starting at row 5, rows + 5 is the first row after the last data row.
            worksheet.Cells[string.Format("F{0}", tabela.Rows.Count + 5)].Style.Font.Bold = true;
        }

        /// <summary>
        /// Maps a user state to its localized label. SuporteEadcon is shown as active, and any
        /// state not listed throws.
        /// </summary>
        private string ObterStatusDoUsuario(UsuarioStatus status)
        {
            switch (status)
            {
                case UsuarioStatus.Ativo:
                    return ObterResource("Ativo");

                case UsuarioStatus.Inativo:
                    return ObterResource("Inativo");

                case UsuarioStatus.Bloqueado:
                    return ObterResource("bloqueado");

                case UsuarioStatus.Demitido:
                    return ObterResource("demitido");

                case UsuarioStatus.SemConfirmacao:
                    return ObterResource("SemConfirmacao");

                case UsuarioStatus.SuporteEadcon:
                    return ObterResource("Ativo");
            }

            throw new ArgumentOutOfRangeException("status");
        }

        /// <summary>
        /// The checks run in order, and a later one is reached only when the earlier ones fail. No
        /// expiry, or a renewal start today or later, counts as active. A renewal start already
        /// past with expiry not yet past means renew. A past expiry means expired. An expiry today
        /// or later with no renewal start falls through to unavailable.
        /// </summary>
        private string ObterSituacaoCertificado(DateTime? dataExpiracaoCertificado, DateTime? dataInicioRenovacaoCertificado)
        {
            if (dataExpiracaoCertificado == null || (dataInicioRenovacaoCertificado != null && dataInicioRenovacaoCertificado >= DateTime.Today))
            {
                return ObterResource("Ativo");
            }

            if (dataInicioRenovacaoCertificado != null && dataInicioRenovacaoCertificado < DateTime.Today && dataExpiracaoCertificado != null && dataExpiracaoCertificado >= DateTime.Today)
            {
                return ObterResource("Renovar");
            }

            if (dataExpiracaoCertificado != null && dataExpiracaoCertificado < DateTime.Today)
            {
                return ObterResource("expirado");
            }

            return ObterResource("indisponivel");
        }

        /// <summary>
        /// Sheet indexes and cell addresses of the report template.
        /// </summary>
        internal class RelatorioCursoPresencial
        {
            public const int AbaTreinamentos = 1;
            public const int AbaTurmas = 1;
            public const int AbaParticipacaoPresencial = 1;
            public const int AbaParticipacaoOnline = 2;
            public const int AbaConsolidado = 3;
            public const string DataRelatorio = "K1";
            public const string Titulo = "B1";
            public const string Listagem = "A5";
        }

        /// <summary>
        /// One learner row of the report. The DepartamentoNiveis entries fill the level columns in
        /// order.
        /// </summary>
        private class RelUsuariosDTO
        {
            public string CursoNome { get; set; }
            public string CursoOrigem { get; set; }
            public string CursoTipo { get; set; }
            public string CursoTipoTurma { get; set; }
            public int IdCurso { get; set; }
            public string CategoriasCurso { get; set; }
            public string CompetenciasCurso { get; set; }
            public string CargoNivel { get; set; }
            public string CargaHoraria { get; set; }
            public string Aula { get; set; }
            public string Instituicao { get; set; }
            public string Turma { get; set; }
            public string Data { get; set; }
            public string Documento { get; set; }
            public string Email { get; set; }
            public string Matricula { get; set; }
            public string Nome { get; set; }
            public string Situacao { get; set; }
            public string Empresa { get; set; }
            public string Diretoria { get; set; }
            public string Departamento { get; set; }
            public string Unidade { get; set; }
            public string Cargo { get; set; }
            public string Sexo { get; set; }
            public string Admissao { get; set; }
            public string PublicoAlvo { get; set; }
            public string Presenca { get; set; }
            public string Justificativa { get; set; }
            public string Reciclagem { get; set; }
            public string MediaPreTeste { get; set; }
            public string MediaPosTeste { get; set; }
            public string PesquisaDeReacao { get; set; }
            public int? IdLider { get; set; }
            public string NomeDoLider { get; set; }
            public string DocumentoDoLider { get; set; }
            public string EmailDoLider { get; set; }
            public string MatriculaDoLider { get; set; }
            public string[] DepartamentoNiveis { get; set; }
            public int TotalVideos { get; set; }
            public int VideosAssistidos { get; set; }
            public string Andamento { get; set; }
            public string UltimoAcesso { get; set; }
            public string Conclusao { get; set; }
            public int AulasTotal { get; set; }
            public int AulasConclusaoPresencial { get; set; }
            public int AulasConclusaoOnline { get; set; }
            public string CursoConclusao { get; set; }
            public string CursoStatus { get; set; }
            public string CertificadoStatus { get; set; }
            public string CertificadoExpiraEm { get; set; }
            public string Rodada { get; set; }
            public int NumeroRodada { get; set; }
            public string ConcluidoEm { get; set; }
            public string PrazoUsuarioEficacia { get; set; }
            public string PrazoGestorEficacia { get; set; }
            public string ExpiraEm { get; set; }
            public string InicioPeriodoRenovacao { get; set; }
            public int? MesesValidadeDoCertificado { get; set; }
            public string StatusAvaliacaoPos { get; set; }
            public string StatusAvaliacaoEficaciaUsuario { get; set; }
            public string StatusAvaliacaoEficaciaGestor { get; set; }
            public string StatusGeral { get; set; }
            public string DataDeConclusao { get; set; }
            public int IdUsuario { get; set; }
        }
    }
}
