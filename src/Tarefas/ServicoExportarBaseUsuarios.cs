/*
 * Builds an Excel export of user records: Exportar resolves the output language and client logo,
 * then fills a template workbook with a header and one row per user. User data comes from several
 * sources. ObterUsuarios builds a filtered IQueryable of users, a repository call returns position
 * data, and raw Dapper queries read country, unit, job level and directorate.
 * ObterUsuariosConsolidados left-joins these in memory by user id and maps each joined row through
 * Monte into a RelUsuarioConsolidado. All labels come from globalization resources in the language
 * held in _idiomaCorrente, which Exportar sets before any lookup. When department levels exist,
 * columns are inserted into the sheet before the header and listing are written, so the listing's
 * width includes them.
 */
using Castle.Core;
using Castle.Windsor;
using FluentNHibernate.Testing.Values;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Style;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Servicos;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.lms.dominio.Entidades;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using br.ixvanor.produto.lms.contrato;
using br.ixvanor.produto.lms.persistencia;
using Castle.MicroKernel.Registration;
using Core = br.ixvanor.produto.core.dominio.Core;
using Core_Entity = br.ixvanor.produto.core.dominio.Core.Entidades;
using Core_Interface = br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.enumerador;
using cms_core_repository = br.ixvanor.produto.core.dominio.Core.Repositorios;
using System.Management;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.core.aplicacao;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.infra.Extensions;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using Dapper;
using System.Drawing.Imaging;
using br.ixvanor.produto.core.dominio.Core.Extensions;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {
        private IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private IRepositorioUsuario _repositorioUsuario;
        private IRepositorioDepartamento _repositorioDepartamento;
        private IRepositorioDepartamentoNiveisConcatenados _repositorioDepartamentoNiveisConcatenados;
        private IRepositorioIdioma _repositorioIdioma;
        /// <summary>
        /// Language used for every resource label, order-body translation and department-level row.
        /// The constructor seeds it and Exportar replaces it on each call.
        /// </summary>
        private IIdioma _idiomaCorrente;
        private readonly IRepositorioUsuarioConta _repositorioUsuarioConta;
        private readonly IServicoQRCode _servicoQRCode;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        public ServicoExportarBaseUsuarios(IRepositorioGlobalizationResources repositorioGlobalizationResources, IRepositorioUsuario repositorioUsuario, IRepositorioDepartamento repositorioDepartamento,
            IRepositorioDepartamentoNiveisConcatenados repositorioDepartamentoNiveisConcatenados
            , IRepositorioIdioma repositorioIdioma, IRepositorioUsuarioConta repositorioUsuarioConta, IServicoQRCode servicoQRCode, IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioUsuario = repositorioUsuario;
            _repositorioDepartamento = repositorioDepartamento;
            _repositorioDepartamentoNiveisConcatenados = repositorioDepartamentoNiveisConcatenados;
            _repositorioIdioma = repositorioIdioma;
            // Takes the first stored language; ObterIdiomaCorrente is consulted only when that
            // first element is null.
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _repositorioUsuarioConta = repositorioUsuarioConta;
            _servicoQRCode = servicoQRCode;
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        public byte[] Exportar(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado, int idIdioma)
        {
            // Must run before any ObterResource call below, because every label lookup reads
            // _idiomaCorrente. An unknown idIdioma falls back to the first stored language.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();

            // The logo prefix is the theme name of the company of the user given in
            // filtros.IdUsuarioLogado. A user without a position yields a null prefix, which is
            // passed on as is.
            string prefixoLogoCliente = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa.NomeTema;
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(prefixoLogoCliente, eTipoProjetoLogoCliente.LMS);

            var pathTemplate = Path.GetFullPath(Configuracoes.TemplateExportarBaseUsuarios);

            // Computed once and handed to every data query that needs to know whether company
            // filtering applies.
            var usuarioLogadoPossuiRestricaoDeEmpresa = VerificarSeUsuarioLogadoPossuiRestricaoDeEmpresa(idUsuarioLogado);

            // GenerateReport receives the absolute template path and a callback that fills the
            // workbook; the byte array it produces is what Exportar returns.
            return ExcelReport.GenerateReport(pathTemplate, (workbook) =>
            {
                var worksheet = workbook.Worksheets[1];
                List<RelUsuarioConsolidado> usuariosConsolidados = ObterUsuariosConsolidados(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);

                // Column insertion must happen before PreencherCabecalho and PreencherListagem,
                // because the listing reads the sheet's used width after the new columns exist.
                // The level titles are sized from the first user that has any levels, and
                // PreencherListagem takes its count from that same user, so header and data
                // columns agree.
                if (usuariosConsolidados.Any(x => x.DepartamentoNiveis.Any()))
                {
                    AdicionarColunasDepartamentoNivel(worksheet, usuariosConsolidados.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis, ExportarBaseUsuariosConstantes.StartColumnDepartamento);
                }
                PreencherCabecalho(worksheet, logoCliente);
                PreencherListagem(worksheet, usuariosConsolidados);
            });
        }

        /// <summary>
        /// Adiciona as colunas do departamento nivel
        /// </summary>
        /// <param name="worksheet">ExcelWorksheet</param>
        /// <param name="departamentoNiveis">Lista de departamento nivel</param>
        /// <param name="startColumn">Inicio da coluna aonde criar as colunas de departamento</param>
        private void AdicionarColunasDepartamentoNivel(ExcelWorksheet worksheet, string[] departamentoNiveis, Int32 startColumn)
        {
            // Conta a quantidade de colunas a serem adicionadas
            Int32 quantidadeDeColunas = departamentoNiveis.Count();

            // Insere as colunas na planilha, deslocando as colunas existentes para a direita
            worksheet.InsertColumn(startColumn, quantidadeDeColunas);

            // Define a cor laranja
            var corLaranja = System.Drawing.ColorTranslator.FromHtml("#F79646");

            // Define o estilo das células
            worksheet.Cells[5, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.Font.Bold = true;
            worksheet.Cells[5, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[5, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[5, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.Fill.PatternType = ExcelFillStyle.Solid;

            // Adiciona bordas superior e inferior
            worksheet.Cells[3, startColumn, 4, startColumn + quantidadeDeColunas - 1].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[3, startColumn, 4, startColumn + quantidadeDeColunas - 1].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.Black);
            worksheet.Cells[3, startColumn, 4, startColumn + quantidadeDeColunas - 1].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[3, startColumn, 4, startColumn + quantidadeDeColunas - 1].Style.Border.Top.Color.SetColor(System.Drawing.Color.Black);

            // Adiciona borda inferior
            worksheet.Cells[5, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[5, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.Black);

            // Define as cores de fundo e da fonte da linha de titulos
            worksheet.Cells[6, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.Fill.BackgroundColor.SetColor(corLaranja);
            worksheet.Cells[6, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.Font.Color.SetColor(System.Drawing.Color.White);

            // Each inserted column gets a title from resource keys numbered from zero. With three
            // levels starting at column 17, columns 17, 18 and 19 get dep_nivel_0, dep_nivel_1 and
            // dep_nivel_2.
            int currentColumn = startColumn;
            int index = 0;
            while (currentColumn < startColumn + quantidadeDeColunas)
            {
                // Thin borders are drawn per cell on top of the range-wide medium borders set
                // above, so each title cell is boxed on its own.
                worksheet.Cells[5, currentColumn].Style.Border.BorderAround(ExcelBorderStyle.Thin, System.Drawing.Color.Black);
                worksheet.Cells[6, currentColumn].Style.Border.BorderAround(ExcelBorderStyle.Thin, System.Drawing.Color.Black);

                worksheet.SetValue(6, currentColumn, ObterResource("dep_nivel_" + index));
                currentColumn++;
                index++;
            }
        }

        /// <summary>
        /// A user counts as restricted exactly when the repository returns at least one company id
        /// for them. An empty list means no company restriction.
        /// </summary>
        private bool VerificarSeUsuarioLogadoPossuiRestricaoDeEmpresa(int idUsuarioLogado)
        {
            return ObterIdsDasEmpresasQueUsuarioLogadoPodeVer(idUsuarioLogado).Any();
        }

        private IEnumerable<int> ObterIdsDasEmpresasQueUsuarioLogadoPodeVer(int idUsuarioLogado)
        {
            return _repositorioUsuario.ObterIdsDasEmpresasRestritasDoUsuario(idUsuarioLogado);
        }

        /// <summary>
        /// Reads every user-country pair over the read-only connection. The inner join leaves out
        /// users without a country, and the later left join turns those into an empty country name.
        /// ToList runs the projection before the connection is disposed.
        /// </summary>
        private IEnumerable<dynamic> ObterUsuariosPais(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado, bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query("SELECT u.Id AS IdUsuario, pa.Nome AS NomePais FROM Usuario u INNER JOIN Pais pa ON pa.Id = u.IdPais")
                    .Select(linha => (dynamic)new { IdUsuario = (int)linha.IdUsuario, NomePais = (string)linha.NomePais }).ToList();
            }
        }

        /// <summary>
        /// Same pattern for units: one row per user whose position has a unit. IdUnidade is kept so
        /// that ObterDiretorias rows can be matched to the user's unit.
        /// </summary>
        private IEnumerable<dynamic> ObterUsuariosUnidade(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado, bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query("SELECT u.Id AS IdUsuario, un.Id AS IdUnidade, un.Nome AS NomeUnidade FROM Usuario u INNER JOIN Posicao p ON p.Id = u.IdPosicao INNER JOIN Unidade un ON un.Id = p.IdUnidade")
                    .Select(linha => (dynamic)new { IdUsuario = (int)linha.IdUsuario, IdUnidade = (int)linha.IdUnidade, NomeUnidade = (string)linha.NomeUnidade }).ToList();
            }
        }

        /// <summary>
        /// Same pattern for job levels, reached through the user's position.
        /// </summary>
        private IEnumerable<dynamic> ObterUsuariosCargosNiveis(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado, bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query("SELECT u.Id AS IdUsuario, n.Nome AS NomeCargoNivel FROM Usuario u INNER JOIN Posicao p ON p.Id = u.IdPosicao INNER JOIN NivelCargo n ON n.Id = p.IdNivelCargo")
                    .Select(linha => (dynamic)new { IdUsuario = (int)linha.IdUsuario, NomeCargoNivel = (string)linha.NomeCargoNivel }).ToList();
            }
        }

        /// <summary>
        /// Maps each unit to its directorate name. ObterUsuariosConsolidados takes the first entry
        /// whose unit matches, so a unit with several directorates shows the first one returned.
        /// </summary>
        private IEnumerable<dynamic> ObterDiretorias()
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query("SELECT un.Id AS IdUnidade, d.Nome AS NomeDiretoria FROM Unidade un INNER JOIN Diretoria d ON d.Id = un.IdDiretoria")
                    .Select(linha => (dynamic)new { IdUnidade = (int)linha.IdUnidade, NomeDiretoria = (string)linha.NomeDiretoria }).ToList();
            }
        }

        /// <summary>
        /// A null idEmpresa never equals the int IdEmpresa, so the result is then false for every
        /// user.
        /// </summary>
        private bool VerificaExisteUsuarioNaEmpresa(RelUsuarioConsolidado usuario, int? idEmpresa)
        {
            return usuario.IdEmpresa == idEmpresa;
        }

        /// <summary>
        /// Users without a position carry IdCargo 0 from Monte, so they match only when 0 is in the
        /// list.
        /// </summary>
        private bool VerificaExisteUsuarioComDeterminadoCargo(RelUsuarioConsolidado usuario, List<int> idsCargos)
        {
            return idsCargos.Contains(usuario.IdCargo);
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {
        /// <summary>
        /// Fetches each source once, joins them in memory, then applies department, company and job
        /// filters to the mapped rows. Users arrive sorted by name from ObterUsuariosDados, and the
        /// group joins keep the outer order, so the sheet lists users by name.
        /// </summary>
        private List<RelUsuarioConsolidado> ObterUsuariosConsolidados(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado, bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            var consolidado = new List<RelUsuarioConsolidado>();
            var resources = ObterResourcesDoRelatorio();

            var usuarios = ObterUsuariosDados(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);
            var usuarioPais = ObterUsuariosPais(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);
            var usuarioPosicao = ObterUsuariosPosicaoDapper(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);
            var usuarioLider = ObterUsuariosLider(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);
            var usuarioUnidade = ObterUsuariosUnidade(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);
            var usuarioCargoNivel = ObterUsuariosCargosNiveis(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);
            // The concatenated department levels are refreshed in the repository before they are
            // read. Only rows for the current language are kept.
            _repositorioDepartamentoNiveisConcatenados.AtualizarDepartamentosNiveisConcatenados();
            var departamentosNiveis = _repositorioDepartamentoNiveisConcatenados.ObterTodosOnde(x => x.IdIdioma == _idiomaCorrente.Id);
            // Access groups are fetched only for the ids of users that passed ObterUsuarios.
            var gruposDeAcesso = ObterGruposDeUsuarioTratados(usuarios.Select(x => x.Id).ToList());
            var diretorias = ObterDiretorias();

            // Each join is a left outer join on the user id. A user with no match gets a null
            // partner, and a user with two matches in one source appears once per match. The
            // department-level join keys on the position's department, or on 0 when there is no
            // position.
            var query = (from usuario in usuarios
                         join usuarioPaisLeft in usuarioPais
                            on usuario.Id equals usuarioPaisLeft.IdUsuario
                         into upa
                         from pais in upa.DefaultIfEmpty()
                         join usuarioPosicaoLeft in usuarioPosicao
                            on usuario.Id equals usuarioPosicaoLeft.IdUsuario
                         into up
                         from posicao in up.DefaultIfEmpty()
                         join usuarioLiderLeft in usuarioLider
                            on usuario.Id equals usuarioLiderLeft.IdUsuario
                         into ul
                         from lider in ul.DefaultIfEmpty()
                         join usuarioUnidadeLeft in usuarioUnidade
                            on usuario.Id equals usuarioUnidadeLeft.IdUsuario
                         into uu
                         from unidade in uu.DefaultIfEmpty()
                         join usuarioCargoNivelLeft in usuarioCargoNivel
                            on usuario.Id equals usuarioCargoNivelLeft.IdUsuario
                         into ucn
                         from cargoNivel in ucn.DefaultIfEmpty()
                         join usuarioDepartamentoNiveis in departamentosNiveis
                            on (posicao != null ? posicao.IdDepartamento : 0) equals usuarioDepartamentoNiveis.IdOriginal into dn
                         from departamentoNiveis in dn.DefaultIfEmpty()
                         select (RelUsuarioConsolidado)Monte(usuario, pais, posicao, lider, unidade, cargoNivel, departamentoNiveis,
                             filtros.EmitirQrCode ? _servicoQRCode.ObtenhaQRCodeDoUsuario(usuario) : null,
                             diretorias.FirstOrDefault(diretoria => unidade != null && diretoria.IdUnidade == unidade.IdUnidade), filtros, resources, gruposDeAcesso));

            // The query runs here. Everything above is deferred, including the QR codes and the
            // directorate lookup, so they execute once per joined row while the list is built.
            var usuarioConsolidado = query.ToList();

            #region Filtro Departamento e Empresa

            // These filters run on the mapped rows, and each applies only when its filter value is
            // present. IdDepartamento is 0 for users without a position, so such users pass only
            // if 0 is listed.
            if (filtros.Departamentos != null && filtros.Departamentos.Any())
            {
                List<int> departamentos = filtros.Departamentos.ToList();
                usuarioConsolidado = usuarioConsolidado.Where(u => departamentos.Contains(u.IdDepartamento)).ToList();
            }

            // When IdEmpresa is null, the lifted comparison is false and this step is skipped.
            // ObterUsuarios also narrows by the same company.
            if (filtros.IdEmpresa > 0)
            {
                usuarioConsolidado = usuarioConsolidado.Where(u => VerificaExisteUsuarioNaEmpresa(u, filtros.IdEmpresa)).ToList();
            }

            if (filtros.Cargos != null && filtros.Cargos.Any())
            {
                List<int> cargos = filtros.Cargos.ToList();
                usuarioConsolidado = usuarioConsolidado.Where(u => VerificaExisteUsuarioComDeterminadoCargo(u, cargos)).ToList();
            }

            #endregion Filtro Departamento e Empresa

            consolidado.AddRange(usuarioConsolidado);

            // Returns a fresh list holding the filtered rows.
            return consolidado.ToList();
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {
        /// <summary>
        /// Loads the fixed label set once per export so that Monte can look labels up in memory.
        /// Every name Monte searches for must be in this array, because First throws when a name is
        /// absent.
        /// </summary>
        private List<ResourceModel> ObterResourcesDoRelatorio()
        {
            var listaResources = new List<ResourceModel>();

            var resources = new[] {
                "Ativo",
                "bloqueado",
                "demitido",
                "Inativo",
                "SemConfirmacao",
                "administrador",
                "gestor",
                "usuarioExterno",
                "usuario",
                "feminino",
                "masculino",
                "consultor",
                "nao",
                "sim"
            };

            foreach (var resource in resources)
            {
                var valor = ObterResource(resource);
                listaResources.Add(new ResourceModel { ResourceName = resource, Valor = valor });
            }

            return listaResources;
        }

        private IEnumerable<IUsuario> ObterUsuariosDados(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado,
            bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            // Materialized and sorted by name; this order becomes the output order of the report.
            return ObterUsuarios(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa).OrderBy(item => item.Nome)
                .ToList();
        }

        /// <summary>
        /// Formats "code - description" using the translation in the current language. Code 12 with
        /// a translation "Finance" gives "12 - Finance", and with no translation "12 - ". A null
        /// body, a null code or code 0 give an empty string.
        /// </summary>
        private string ObtenhaOrgaoResponsavelFormatado(IOrgaoResponsavel orgaoResponsavel)
        {
            if (orgaoResponsavel != null)
            {
                int? codigo = orgaoResponsavel.Codigo;
                if (codigo.HasValue && orgaoResponsavel.Codigo != 0)
                {
                    var descricoes = orgaoResponsavel.Traducoes.Where(traducao => traducao.Idioma.Id == _idiomaCorrente.Id)
                        .Select(traducao => traducao.Descricao);
                    string descricao = descricoes != null && descricoes.Any() ? descricoes.First() : string.Empty;

                    return codigo + " - " + descricao;
                }
            }

            return string.Empty;
        }

        private IEnumerable<dynamic> ObterUsuariosPosicaoDapper(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado,
            bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            // Renames the repository's Empresa, Departamento, Cargo and CentroCusto fields to the
            // Nome* names that Monte reads through dynamic.
            var usuariosDapper = ObterUsuariosDapper(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);

            // The rows are anonymous types read through dynamic, so their property names are only checked
            // by name at runtime. Renaming a property changes what consumers see.
            return usuariosDapper.Select(usuario => new
            {
                IdUsuario = usuario.IdUsuario,
                IdEmpresa = usuario.IdEmpresa,
                NomeEmpresa = usuario.Empresa,
                IdDepartamento = usuario.IdDepartamento,
                NomeDepartamento = usuario.Departamento,
                IdCargo = usuario.IdCargo,
                NomeCargo = usuario.Cargo,
                IdCentroCusto = usuario.IdCentroCusto,
                NomeCentroCusto = usuario.CentroCusto
            }).ToList();
        }

        /// <summary>
        /// Keeps users whose position has a parent position held by a user, and emits one row per
        /// such user carrying that holder's document, registration, e-mail and name as leader data.
        /// </summary>
        private IEnumerable<dynamic> ObterUsuariosLider(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado,
            bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            var usuarios = ObterUsuarios(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);

            return
                usuarios.Select(usuario => new { usuario, lider = usuario.Posicao.PosicaoPai.Usuario })
                .Where(p => p.usuario.Posicao != null && p.usuario.Posicao.PosicaoPai != null && p.usuario.Posicao.PosicaoPai.Usuario != null)
                .Select(p => new
                {
                    IdUsuario = p.usuario.Id,
                    DocumentoLider = p.lider.Documento.Valor,
                    MatriculaLider = p.lider.Matricula,
                    EmailLider = p.lider.Email,
                    NomeLider = p.lider.Nome
                })
                .ToList();
        }

        /// <summary>
        /// Materializes the filtered users and hands the whole list to the account repository,
        /// returning its result as a list.
        /// </summary>
        private IEnumerable<object> ObterUsuariosMilhas(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado,
            bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            var usuarios = ObterUsuarios(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa)
                 .ToList();

            var informacoes = _repositorioUsuarioConta.ObterUsuariosMilhas(usuarios);
            return informacoes.ToList();
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {
        /// <summary>
        /// Collects all descendants of a department: direct children first, then each child's
        /// descendants in turn. With 1 having children 2 and 3, and 2 having child 4, asking for 1
        /// returns 2, 3, 4. Rows are dynamic and read through the IdDepartamentPai and
        /// IdDepartamento names.
        /// </summary>
        private List<dynamic> ObterDepartamentosFilhos(int idDepartamentoPai, List<dynamic> departamentos)
        {
            var newList = new List<dynamic>();

            newList.AddRange(departamentos.Where(x => x.IdDepartamentPai == idDepartamentoPai).ToList());

            foreach (var item in departamentos.Where(x => x.IdDepartamentPai == idDepartamentoPai))
                newList.AddRange(ObterDepartamentosFilhos(item.IdDepartamento, departamentos));

            return newList;
        }

        /// <summary>
        /// Builds a deferred query, so nothing runs until a caller enumerates it, and each
        /// enumeration executes it again.
        /// </summary>
        private IQueryable<IUsuario> ObterUsuarios(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado, bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            // Target audiences arrive as nested collections; both levels are flattened into one id
            // list, which is empty when none is given.
            var idsDosPerfisAlvos = (filtros.PublicosAlvo != null ? filtros.PublicosAlvo.SelectMany(x => x.SelectMany(c => c)).ToList() : new List<int>());

            var usuariosDaConsulta = _repositorioUsuario.ObterQueryUsuariosPermitidosRestricaoEPublicoAlvo(idUsuarioLogado,
                filtros.Status.ToString(), idsDosPerfisAlvos).Select(usuario => usuario);

            // Moves the end date to the last second of its day and writes it back into filtros,
            // the object shared with the other queries of this export.
            if (filtros.DataFim.HasValue)
                filtros.DataFim = filtros.DataFim.Value.AddHours(23).AddMinutes(59).AddSeconds(59);

            // For a restricted user, only users holding a position in one of the allowed companies
            // remain.
            if (usuarioLogadoPossuiRestricaoDeEmpresa)
            {
                var idsDasEmpresasQueUsuarioLogadoPodeVer = ObterIdsDasEmpresasQueUsuarioLogadoPodeVer(idUsuarioLogado);
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario => usuario.Posicao != null && idsDasEmpresasQueUsuarioLogadoPodeVer.Contains(usuario.Posicao.Empresa.Id));
            }


            if (filtros.IdEmpresa.HasValue)
            {
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario => usuario.Posicao != null && usuario.Posicao.Empresa.Id == filtros.IdEmpresa);
            }

            if (filtros.Perfil.HasValue)
            {
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario => usuario.Perfil == filtros.Perfil);
            }

            // Filtering by Ativo also keeps users outside their access period
            // (ForaDeTempoDeAcesso); any other status must match exactly.
            if (filtros.Status.HasValue)
            {
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario =>
                    ((filtros.Status == UsuarioStatus.Ativo) && ((int)usuario.Status == (int)UsuarioStatus.Ativo || (int)usuario.Status == (int)UsuarioStatus.ForaDeTempoDeAcesso))
                    || (filtros.Status != UsuarioStatus.Ativo && usuario.Status == filtros.Status));
            }

            // Rounds DataFim to the end of its calendar day. Day D at 23:59:59 becomes D+1 at
            // 23:59:59, then D+1 at 00:00:00, then D at 23:59:59. The admission date must then
            // fall inside the closed range.
            if (filtros.DataInicio.HasValue && filtros.DataFim.HasValue)
            {
                filtros.DataFim = filtros.DataFim.Value.AddDays(1).Date.AddSeconds(-1);
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario => usuario.DataAdmissao.Value >= filtros.DataInicio.Value && usuario.DataAdmissao.Value <= filtros.DataFim.Value);
            }
            // With only an end date, admissions up to the end of that day are kept.
            if (!filtros.DataInicio.HasValue && filtros.DataFim.HasValue)
            {
                filtros.DataFim = filtros.DataFim.Value.AddDays(1).Date.AddSeconds(-1);
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario => usuario.DataAdmissao.Value <= filtros.DataFim.Value);
            }
            // With only a start date, admissions from that moment on are kept, with no upper
            // bound.
            if (filtros.DataInicio.HasValue && !filtros.DataFim.HasValue)
            {
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario => usuario.DataAdmissao.Value >= filtros.DataInicio.Value);
            }

            return usuariosDaConsulta;
        }

        /// <summary>
        /// Flattens audiences and reads allowed companies as ObterUsuarios does, but leaves all
        /// filtering to the repository, which receives the whole filtros object.
        /// </summary>
        private IQueryable<UsuarioRelatorioDTO> ObterUsuariosDapper(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado, bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            var idsDosPerfisAlvos = (filtros.PublicosAlvo != null ? filtros.PublicosAlvo.SelectMany(x => x.SelectMany(c => c)).ToList() : new List<int>());

            var idsDasEmpresasQueUsuarioLogadoPodeVer = ObterIdsDasEmpresasQueUsuarioLogadoPodeVer(idUsuarioLogado);

            return _repositorioUsuario.ObterQueryUsuariosPermitidosRestricaoEPublicoAlvoDapper(idUsuarioLogado, 
                usuarioLogadoPossuiRestricaoDeEmpresa, filtros, idsDasEmpresasQueUsuarioLogadoPodeVer, idsDosPerfisAlvos);
        }

        /// <summary>
        /// Returns access-group entries for the given users; Monte uses the first entry that
        /// matches each user id.
        /// </summary>
        private List<ConsultaUsuarioGruposDeAcessoDTO> ObterGruposDeUsuarioTratados(List<int> idsUsuario)
        {
            return _repositorioUsuario.ObtenhaGruposDeAcessoTratadoDosUsuarios(idsUsuario);
        }

        private void PreencherCabecalho(ExcelWorksheet worksheet, System.Drawing.Image logoCliente)
        {
            // The title and date cells (D1, O1) lie left of column 17, so the department columns
            // inserted earlier do not move them.
            worksheet.SetValue(ExportarBaseUsuariosConstantes.Titulo, ObterResource("baseDeUsuarios"));

            worksheet.SetValue(ExportarBaseUsuariosConstantes.DataRelatorio, String.Format("{0} {1}", ObterResource("relatorioEmitidoEm"), DateTime.Now.ToString("dd/MM/yyyy")));

            System.Drawing.Image logo = logoCliente.Redimensionar(255, 88);
            var picture = worksheet.Drawings.AddPicture("logoCliente", logo);
            picture.SetPosition(44 - (logo.Height / 2), 1);
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {
        internal class ExportarBaseUsuariosConstantes
        {
            public const string DataRelatorio = "O1";
            public const string Titulo = "D1";
            /// <summary>
            /// The listing is loaded at A7, and the QR code pictures use StartRowListagem as a
            /// zero-based row index, which is the same sheet row 7.
            /// </summary>
            public const string Listagem = "A7";

            /// <summary>
            /// The sixteen fixed columns A to P come before the department levels, so the levels
            /// start at column 17 (Q).
            /// </summary>
            public const int StartColumnDepartamento = 17;
            public const int StartRowListagem = 6;
        }

        /// <summary>
        /// One flattened report row per user. Most fields are preformatted strings, plus ids kept
        /// for the filters applied after the join.
        /// </summary>
        class RelUsuarioConsolidado
        {
            public string Situacao { get; set; }
            public string Perfil { get; set; }
            public string Nome { get; set; }
            public string NomeCivil { get; set; }
            public string TipoDoDocumento { get; set; }
            public string Documento { get; set; }
            public string DataDeNascimento { get; set; }
            public string DataDeCadastro { get; set; }
            public string DataDeDemissao { get; set; }
            public string Sexo { get; set; }
            public string Login { get; set; }
            public string Email { get; set; }
            public string Telefone { get; set; }
            public string Pais { get; set; }
            public string Matricula { get; set; }
            public int IdEmpresa { get; set; }
            public string Empresa { get; set; }
            public string Diretoria { get; set; }
            public int IdDepartamento { get; set; }
            public string Departamento { get; set; }
            public int IdCargo { get; set; }
            public string Cargo { get; set; }
            public int IdCentroCusto { get; set; }
            public string CentroCusto { get; set; }
            public string CargoNivel { get; set; }
            public string Unidade { get; set; }
            public string DataDeAdmissao { get; set; }
            public string MatriculaDoLider { get; set; }
            public string EmailDoLider { get; set; }
            public string DocumentoDoLider { get; set; }
            public string Lider { get; set; }
            public decimal PontosAcumulados { get; set; }
            public decimal PontosUtilizados { get; set; }
            public decimal PontosDisponiveis { get; set; }
            /// <summary>
            /// Level names split from the concatenated text. An entry may be the literal "null",
            /// which the listing shows as blank.
            /// </summary>
            public string[] DepartamentoNiveis { get; set; }
            public System.Drawing.Image QRCode { get; set; }
            public int IdUsuario { get; set; }
            public string OrgaoResponsavel { get; set; }
            public string GruposDeAcesso { get; set; }
            public string PeriodoDeAcessoDoConsultorDataInicial { get; set; }
            public string PeriodoDeAcessoDoConsultorDataFinal { get; set; }
            public string PossuiCadastroFacial { get; set; }
        }

        class ResourceModel
        {
            public string ResourceName { get; set; }
            public string Valor { get; set; }
        }

        /// <summary>
        /// Builds a DataTable matching the sheet's used width and loads it at A7 without a header
        /// row.
        /// </summary>
        private void PreencherListagem(ExcelWorksheet worksheet, List<RelUsuarioConsolidado> usuarios)
        {
            int lastColumn = worksheet.Dimension.End.Column;
            // Takes the level count from the first user with levels, matching the columns inserted
            // by AdicionarColunasDepartamentoNivel.
            int quantidadeDeNiveis = usuarios.Any(x => x.DepartamentoNiveis.Any()) ? usuarios.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis.Count() : 0;

            DataTable dataTable = new DataTable();

            for (int i = 0; i < lastColumn; i++)
            {
                // Each row supplies 28 + n values: 16 fixed, n levels and 12 fixed. Columns with
                // index above 28 + n are typed Int32 and the rest String. Columns a row does not
                // supply keep their default value.
                dataTable.Columns.Add(string.Format("Coluna_{0}", i), i > 28 + quantidadeDeNiveis ? typeof(Int32) : typeof(String));
            }

            int iRow = ExportarBaseUsuariosConstantes.StartRowListagem;

            foreach (var usuario in usuarios)
            {
                List<object> row = new List<object>();

                // The order here must match the template headers for columns A to P. The civil
                // name falls back to the display name when it is blank.
                row.AddRange(new object[] {
                    usuario.Documento,
                    usuario.TipoDoDocumento,
                    usuario.Matricula,
                    usuario.Nome,
                    string.IsNullOrWhiteSpace(usuario.NomeCivil) ? usuario.Nome : usuario.NomeCivil,
                    usuario.DataDeCadastro,
                    usuario.PeriodoDeAcessoDoConsultorDataInicial,
                    usuario.PeriodoDeAcessoDoConsultorDataFinal,
                    usuario.DataDeNascimento,
                    usuario.DataDeAdmissao,
                    usuario.DataDeDemissao,
                    usuario.Sexo,
                    usuario.Login,
                    usuario.Email,
                    usuario.Telefone,
                    usuario.Empresa,
                });

                // Users with fewer than n levels, or with a "null" entry, get empty strings so
                // that later columns stay aligned. Levels beyond n are dropped.
                for (int i = 0; i < quantidadeDeNiveis; i++)
                {
                    if (!usuario.DepartamentoNiveis.Any() || usuario.DepartamentoNiveis.Count() <= i)
                        row.Add("");
                    else if (usuario.DepartamentoNiveis[i] == "null")
                        row.Add("");
                    else
                        row.Add(usuario.DepartamentoNiveis[i]);
                }

                // The twelve columns that follow the department levels, in template order.
                row.AddRange(new object[]
                {
                    usuario.CentroCusto,
                    usuario.Cargo,
                    usuario.CargoNivel,
                    usuario.Unidade,
                    usuario.OrgaoResponsavel,
                    usuario.Situacao,
                    usuario.Perfil,
                    usuario.GruposDeAcesso,
                    usuario.MatriculaDoLider,
                    usuario.Lider,
                    usuario.EmailDoLider,
                    usuario.PossuiCadastroFacial,
                });

                if (usuario.QRCode != null)
                {
                    // The drawing name is built from the document number. A user whose document is
                    // already taken (the same or no document) gets the row added, as names must differ.
                    var picture = worksheet.Drawings.AddPicture("qrCode " + usuario.Documento + (worksheet.Drawings["qrCode " + usuario.Documento] == null ? "" : " " + iRow), usuario.QRCode);
                    // The zero-based row iRow places the image at sheet row iRow + 1, the row this
                    // user's data lands on, in the last used column. That row is then made 150
                    // high to fit the 150 by 150 image.
                    picture.SetPosition(iRow, 0, worksheet.Dimension.End.Column - 1, 0);
                    picture.SetSize(150, 150);
                    worksheet.Row(iRow + 1).Height = 150;
                }

                dataTable.Rows.Add(row.ToArray());

                iRow++;
            }

            // With no users, the table gets one row of default values before loading.
            if (!usuarios.Any())
                dataTable.Rows.Add(new object[] { });
            worksheet.Cells[ExportarBaseUsuariosConstantes.Listagem].LoadFromDataTable(dataTable, false);
        }

        /// <summary>
        /// Looks up a label by name using the culture code of the current language, so Exportar
        /// must have set _idiomaCorrente first.
        /// </summary>
        private string ObterResource(string resourceName)
        {
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {
        #region Fields

        #endregion Fields
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {

        /// <summary>
        /// Maps one joined row. Every dynamic partner may be null when its left join found no
        /// match, and each such field then becomes an empty string or 0.
        /// </summary>
        private RelUsuarioConsolidado Monte(IUsuario usuario, dynamic pais, dynamic posicao, dynamic lider, dynamic unidade, dynamic cargoNivel, DepartamentoNiveisConcatenados departamentoNiveis, Image qrCode, dynamic diretoria, dynamic filtros, IEnumerable<ResourceModel> resources, IEnumerable<ConsultaUsuarioGruposDeAcessoDTO> gruposDeAcesso)
        {
            // Status: Ativo and ForaDeTempoDeAcesso show the Ativo label; Bloqueado, Demitido and
            // Inativo show their own; any other status shows SemConfirmacao. Profile:
            // Administrador, Gestor, UsuarioExterno and Consultor get their own labels, and any
            // other gets usuario. Sex: null stays null, Feminino gets feminino, any other value
            // gets masculino. Dates use dd/MM/yyyy or are empty. Levels are split on '|', so
            // "A|null|C" yields three entries. Access groups take the first matching entry, or
            // null if none.
            return new RelUsuarioConsolidado
                            {
                                Situacao = (usuario.Status == UsuarioStatus.Ativo || usuario.Status == UsuarioStatus.ForaDeTempoDeAcesso) ?
                                            resources.First(res => res.ResourceName.Equals("Ativo")).Valor :

                                            (usuario.Status == UsuarioStatus.Bloqueado ?
                                                resources.First(res => res.ResourceName.Equals("bloqueado")).Valor :

                                                (usuario.Status == UsuarioStatus.Demitido ?
                                                    resources.First(res => res.ResourceName.Equals("demitido")).Valor :

                                                    (usuario.Status == UsuarioStatus.Inativo ?
                                                        resources.First(res => res.ResourceName.Equals("Inativo")).Valor :
                                                        resources.First(res => res.ResourceName.Equals("SemConfirmacao")).Valor)
                                                )
                                            ),
                                Perfil = ((usuario.Perfil == Perfil.Administrador) ?
                                            resources.First(res => res.ResourceName.Equals("administrador")).Valor :

                                            (usuario.Perfil == Perfil.Gestor ?
                                                resources.First(res => res.ResourceName.Equals("gestor")).Valor :

                                                (usuario.Perfil == Perfil.UsuarioExterno ?
                                                    resources.First(res => res.ResourceName.Equals("usuarioExterno")).Valor :

                                                    (usuario.Perfil == Perfil.Consultor ?
                                                        resources.First(res => res.ResourceName.Equals("consultor")).Valor :
                                                        resources.First(res => res.ResourceName.Equals("usuario")).Valor)
                                                )
                                            )
                                             ),

                                Nome = usuario.Nome,
                                NomeCivil = usuario.NomeCivil,
                                TipoDoDocumento = usuario.Documento != null ? usuario.Documento.Tipo.ToString() : string.Empty,
                                Documento = usuario.Documento?.Valor,
                                DataDeNascimento = usuario.DataNascimento != null ? ((DateTime)usuario.DataNascimento).ToString("dd/MM/yyyy") : "",
                                DataDeCadastro = usuario.DataCadastro != null ? ((DateTime)usuario.DataCadastro).ToString("dd/MM/yyyy") : "",
                                DataDeDemissao = usuario.DataDemissao != null ? ((DateTime)usuario.DataDemissao).ToString("dd/MM/yyyy") : "",
                                Sexo = usuario.Sexo != null ? (usuario.Sexo != Sexo.Feminino ? resources.First(res => res.ResourceName.Equals("masculino")).Valor : resources.First(res => res.ResourceName.Equals("feminino")).Valor) : null,
                                Login = usuario.Login,
                                Email = usuario.Email,
                                Telefone = usuario.Telefone,
                                Pais = pais != null ? pais.NomePais : string.Empty,
                                Matricula = usuario.Matricula,
                                IdEmpresa = posicao != null ? posicao.IdEmpresa : 0,
                                Empresa = posicao != null ? posicao.NomeEmpresa : string.Empty,
                                IdCentroCusto = (posicao != null && posicao.IdCentroCusto != null) ? posicao.IdCentroCusto : 0,
                                CentroCusto = (posicao != null && posicao.NomeCentroCusto != null) ? posicao.NomeCentroCusto : string.Empty,
                                Diretoria = diretoria != null ? diretoria.NomeDiretoria : string.Empty,
                                IdDepartamento = posicao != null ? posicao.IdDepartamento : 0,
                                Departamento = posicao != null ? posicao.NomeDepartamento : string.Empty,
                                IdCargo = posicao != null ? posicao.IdCargo : 0,
                                Cargo = posicao != null ? posicao.NomeCargo : string.Empty,
                                CargoNivel = cargoNivel != null ? cargoNivel.NomeCargoNivel : string.Empty,
                                Unidade = unidade != null ? unidade.NomeUnidade : string.Empty,
                                DataDeAdmissao = usuario.DataAdmissao != null ? ((DateTime)usuario.DataAdmissao).ToString("dd/MM/yyyy") : String.Empty,
                                GruposDeAcesso = gruposDeAcesso.Where(p => p.IdUsuario == usuario.Id).Select(x => x.GruposDeAcesso).FirstOrDefault(),
                                MatriculaDoLider = (lider != null) ? (lider.MatriculaLider) : string.Empty,
                                EmailDoLider = (lider != null) ? (lider.EmailLider) : string.Empty,
                                Lider = (lider != null) ? (lider.NomeLider) : string.Empty,
                                DepartamentoNiveis = (departamentoNiveis == null || departamentoNiveis.DepartamentoNiveis == null) ? new string[] { } : departamentoNiveis.DepartamentoNiveis.Split('|'),
                                QRCode = filtros.EmitirQrCode ? qrCode : null,
                                OrgaoResponsavel = ObtenhaOrgaoResponsavelFormatado(usuario.OrgaoResponsavel),
                                PeriodoDeAcessoDoConsultorDataInicial = usuario.PeriodoDeAcessoConsultorDataInicial == null ? string.Empty : ((DateTime)usuario.PeriodoDeAcessoConsultorDataInicial).ToString("dd/MM/yyyy"),
                                PeriodoDeAcessoDoConsultorDataFinal = usuario.PeriodoDeAcessoConsultorDataFinal == null ? string.Empty : ((DateTime)usuario.PeriodoDeAcessoConsultorDataFinal).ToString("dd/MM/yyyy"),
                                PossuiCadastroFacial = usuario.PossuiCadastroFacial ? resources.First(res => res.ResourceName.Equals("sim")).Valor : resources.First(res => res.ResourceName.Equals("nao")).Valor
                            };
        }
    }
}
