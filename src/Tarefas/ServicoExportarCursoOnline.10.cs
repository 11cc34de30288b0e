using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Repositorios.Config;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.ExportarRelatorio.Servico;
using br.ixvanor.produto.core.dominio.Produtos.CMS.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.Portifolio.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.Survey.Repositorios;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.core.infra.Util;
using br.ixvanor.produto.core.infra.Utilitarios;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline.Performance;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline.Sintetico;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using br.ixvanor.produto.core.dominio.Produtos.Survey.Entidades;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        private string ObterTipoDoCursoOnline(CursoOnlineTipo tipoDeCursoOnline)
        {
            // Only Scorm and Video have a label. Any other course type throws instead of printing
            // a blank type.
            switch (tipoDeCursoOnline)
            {
                case CursoOnlineTipo.Scorm:
                    return ObterResource("scorm");

                case CursoOnlineTipo.Video:
                    return ObterResource("video");

                default:
                    throw new ArgumentOutOfRangeException("tipoDeCursoOnline");
            }
        }

        private string ObterResource(string resourceName)
        {
            // Resources are looked up by name together with the current language code, so the same
            // key can return different text for each language.
            var globalizationResource = _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla);
            return globalizationResource.ResourceValue;
        }

        private static DadosAtributoAdicionalDTO RetornaDadosAdicionais(List<UsuarioAtributoAdicional> lstUsuarioAD)
        {

            // Field names are compared case-insensitively, and the first matching attribute wins
            // when a user has duplicates. A missing attribute yields an empty string, but an
            // attribute that is present with a null value yields null.
            return new DadosAtributoAdicionalDTO
            {
                CanalLogin = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CANALLOGIN").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CANALLOGIN").FirstOrDefault().Valor?.ToString(),
                CentroLucro = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CENTROLUCRO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CENTROLUCRO").FirstOrDefault().Valor?.ToString(),
                Clio = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CLIO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CLIO").FirstOrDefault().Valor?.ToString(),
                CodigoCliente = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CODIGOCLIENTE").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CODIGOCLIENTE").FirstOrDefault().Valor?.ToString(),
                DataInicioRelacionamento = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "DATAINICIORELACIONAMENTO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "DATAINICIORELACIONAMENTO").FirstOrDefault().Valor?.ToString(),
                Estabelecimento = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "ESTABELECIMENTO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "ESTABELECIMENTO").FirstOrDefault().Valor?.ToString(),
                Filial = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "FILIAL").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "FILIAL").FirstOrDefault().Valor?.ToString(),
                LoginMaster = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "LOGINMASTER").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "LOGINMASTER").FirstOrDefault().Valor?.ToString(),
                Marca = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "MARCA").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "MARCA").FirstOrDefault().Valor?.ToString(),
                NomeAgente = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMEAGENTE").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMEAGENTE").FirstOrDefault().Valor?.ToString(),
                NomeCentroLucro = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMECENTROLUCRO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMECENTROLUCRO").FirstOrDefault().Valor?.ToString(),
                NomeFilial = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMEFILIAL").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMEFILIAL").FirstOrDefault().Valor?.ToString(),
                Nucleo = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NUCLEO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NUCLEO").FirstOrDefault().Valor?.ToString(),
                Regiao = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "REGIAO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "REGIAO").FirstOrDefault().Valor?.ToString(),
            };
        }

        private RelatorioCursoOnlineDTO RetornarRelatorioCursoOnLineUsuarioNovo(FiltrosRelatorioCursosDTO filtros, Image logoCliente, out string extensao, bool habilitarColunasScorm)
        {
            // Only the text "TRUE", in any letter case, turns on the performance path. Any other
            // value of the setting falls back to the other processing.
            var utilizarNovoMetodoProcessamentoRelatorioUsuario = _repositorioConfiguracao.ObterConfiguracao("UtilizarNovoProcessamentoRelatorioCursoOnlineUsuarios").Valor.ToUpper() == "TRUE";


            // An empty period gets the same code as "INICIO" (2), so filtering by start date is
            // the default.
            if (filtros.Periodo.IsNullOrEmpty())
            {
                filtros.TipoData = 2;
            }
            else
            {
                // The period is matched case-insensitively and mapped to the codes 0 (enrolment),
                // 1 (completion) and 2 (start). Any other text aborts the report.
                switch (filtros.Periodo.ToUpper())
                {
                    case "INSCRICAO":
                        filtros.TipoData = 0;
                        break;
                    case "CONCLUSAO":
                        filtros.TipoData = 1;
                        break;
                    case "INICIO":
                        filtros.TipoData = 2;
                        break;
                    default:
                        throw new Exception("O período informado como filtro está inválido");
                }
            }

            // TipoData must already be set here, because both processing paths read it from the
            // same filters object.
            if (utilizarNovoMetodoProcessamentoRelatorioUsuario)
            {
                return ObtenhaDadosRelatorioCursoOnlineUsuarioPerformance(filtros, logoCliente, out extensao,
                    habilitarColunasScorm);
            }
            return ObtenhaDadosRelatorioCursoOnlineUsuarioNovo(filtros, logoCliente, out extensao,
                    habilitarColunasScorm);
        }

        private void PreencherCabecalhoUsuarioNovo(ExcelWorksheet worksheet, Image logoCliente)
        {
            // The issue date is taken from the server's local clock and formatted with the current
            // thread culture's short date pattern, while the label before it comes from the report
            // language's resources.
            worksheet.SetValue("L1", $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");

            // The logo is resized to fit 255 by 88 before it is placed, so the vertical centring
            // above is computed from the resized height, not the original.
            var logo = logoCliente.Redimensionar(255, 88);
            var logoCliente2 = worksheet.Drawings.AddPicture("logoCliente", logo);
            // EPPlus SetPosition takes the top and left offsets in pixels, so the top is set to 44
            // minus half the logo height, centring the logo on pixel 44. With the 88-pixel target
            // height the top is 0; a logo resized to 60 pixels high starts at 14.
            logoCliente2.SetPosition(44 - logo.Height / 2, 1);
        }

    }
}
