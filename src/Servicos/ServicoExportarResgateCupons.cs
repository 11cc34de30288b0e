/*
 * Builds an Excel export of prize and coupon records that belong to users the logged-in user may
 * see, filling a spreadsheet template named in configuration. Exportar sets the language, loads
 * the client logo, then has ExcelReport.GenerateReport run PreencherCabecalho and then
 * PreencherDados on the worksheet at index 1. PreencherDados pairs the visible users with the
 * prize records, filters them, gathers each user's additional attributes and writes one row per
 * record starting at the template body cell. The mutable _idiomaCorrente field is shared state:
 * Exportar sets it first, and both the language filter and every ObterResource lookup read it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using OfficeOpenXml;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;

namespace br.ixvanor.produto.geradorderelatorios.Servicos
{
    /// <summary>
    /// Produces the redeemed-coupon workbook as a byte array; each call to Exportar replaces the
    /// language state before any sheet content is written.
    /// </summary>
    public class ServicoExportarResgateCupons : IExportarResgateCupons
    {
        private readonly IRepositorioPremioRelatorio _repositorioPremioRelatorio;
        private readonly IRepositorioIdioma _repositorioIdioma;
        /// <summary>
        /// Not readonly because Exportar overwrites it on every call; the constructor value only
        /// matters for calls that reach ObterResource without going through Exportar.
        /// </summary>
        private IIdioma _idiomaCorrente;
        private readonly IServicoUsuariosQueOUsuarioPodeVer _servicoUsuariosQueOUsuarioPodeVer;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioUsuarioAtributoAdicional _repositorioUsuarioAtributoAdicional;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        public ServicoExportarResgateCupons(IRepositorioGlobalizationResources repositorioGlobalizationResources, IRepositorioPremioRelatorio repositorioPremioRelatorio,
            IRepositorioIdioma repositorioIdioma, IServicoUsuariosQueOUsuarioPodeVer servicoUsuariosQueOUsuarioPodeVer,
            IRepositorioUsuario repositorioUsuario, IRepositorioUsuarioAtributoAdicional repositorioUsuarioAtributoAdicional,
			IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioPremioRelatorio = repositorioPremioRelatorio;
            _repositorioIdioma = repositorioIdioma;
            _servicoUsuariosQueOUsuarioPodeVer = servicoUsuariosQueOUsuarioPodeVer;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioUsuario = repositorioUsuario;
            _repositorioUsuarioAtributoAdicional = repositorioUsuarioAtributoAdicional;
            // First() throws when the repository returns no languages, so the ObterIdiomaCorrente
            // fallback is reached only when the first element itself is null.
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        public byte[] Exportar(FiltrosRelatorioResgateCuponsDTO filtros, int idUsuarioLogado, int idIdioma)
        {
            // The requested language id wins; an unknown id falls back to the first language in
            // the repository, and this choice then drives both the query filter and every
            // localized label.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();

            // The user is read from filtros.IdUsuarioLogado, not from the idUsuarioLogado
            // argument; a null Posicao leaves nomeTema null before the logo service is asked for
            // the Premiacao_OnLine logo.
            var usuario = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado);
            string nomeTema = usuario.Posicao?.Empresa.NomeTema;
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTema, eTipoProjetoLogoCliente.Premiacao_OnLine);


            // The template path from configuration is made absolute, and the header must be filled
            // before the data, since the data step reads the sheet's Dimension to size its table.
            return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateExportarResgateCupons), workbook =>
            {
                var worksheetCorrente = workbook.Worksheets[1];
                PreencherCabecalho(worksheetCorrente, logoCliente);
                PreencherDados(worksheetCorrente, filtros, idUsuarioLogado);
            });
        }

        //PARTE VISUAL
        private void PreencherCabecalho(ExcelWorksheet worksheet, Image logoCliente)
        {
            // The title is a fixed text in D1, while J1 gets the localized "relatorioEmitidoEm"
            // label followed by today's date in the current culture's short format.
            worksheet.SetValue(ExportarResgateCupomConstante.Titulo, "Resgate de Cupons");
            worksheet.SetValue(ExportarResgateCupomConstante.DataRelatorio, ObterResource("relatorioEmitidoEm") + " " +
                DateTime.Now.ToShortDateString());

            
            // With the two-integer SetPosition overload the values are pixel offsets; if the
            // resized logo is 88 pixels high the top offset is 44 - 44 = 0, and a 60-pixel logo
            // would sit at 44 - 30 = 14, one pixel from the left edge.
            var logoRedimensionada = logoCliente.Redimensionar(255, 88);
            var picture = worksheet.Drawings.AddPicture("logoCliente", logoRedimensionada);
            picture.SetPosition((44 - (logoRedimensionada.Height / 2)), 1); //44 == (linha inicial desejada (5) + última linha do cabeçalho) * 11 (tamanho  de cada linha)

        }
		
        private void PreencherDados(ExcelWorksheet worksheet, FiltrosRelatorioResgateCuponsDTO filtros, int idUsuarioLogado)
        {
            // The template's used range sets how many DataTable columns are created, so it must be
            // read before any column is deleted.
            var ultimaColuna = worksheet.Dimension.End.Column;
            // Adding 86399 seconds moves a midnight end date to 23:59:59 of the same day, so
            // purchases made during the last day pass the inclusive comparison; a null Fim stays
            // null and removes the upper bound.
            var dataFinal = filtros.Fim?.AddSeconds(86399);

            // Every visible user is paired with every prize record and only pairs whose IdUsuario
            // equals the user's Id survive, so a record appears once per matching visible user; a
            // null Status or Inicio skips that filter, and only records in the current language
            // are kept.
            var queryPremios = _servicoUsuariosQueOUsuarioPodeVer
                .ObterQueryDosUsuariosQueOUsuarioLogadoPodeVer(idUsuarioLogado, "")
                .SelectMany(usuario => _repositorioPremioRelatorio.ObterTodosLazy(),
                    (usuario, premio) => new { usuario, premio })
                .Where(h => (filtros.Status == null || (h.premio.Status == filtros.Status))
                    && (filtros.Inicio == null || h.premio.DataCompra >= filtros.Inicio)
                    && (dataFinal == null || h.premio.DataCompra <= dataFinal)
                    && h.premio.IdIdioma == _idiomaCorrente.Id
                    && h.premio.IdUsuario == h.usuario.Id)
                .Select(h => h.premio);

            var atributoAdicional = new List<IUsuarioAtributoAdicional>();
            // Attributes are joined per prize record, so a user with three prizes contributes each
            // of their attributes three times; RetornaDadosAdicionais takes the first match by
            // name, so repeats do not change the output.
            var queryAtributosAdicionais = queryPremios
                .SelectMany(premio => _repositorioUsuarioAtributoAdicional.ObterTodosLazy() as IQueryable<IUsuarioAtributoAdicional>,
                    (premio, atributo) => new { premio = premio, atributo = atributo })
                .Where(h => h.atributo.Usuario.Id == h.premio.IdUsuario)
                .Select(h => h.atributo);

            // Both queries are deferred until here; queryAtributosAdicionais repeats the prize
            // query inside it, so the prize filters run once for each list.
            atributoAdicional = queryAtributosAdicionais.ToList();
            var premios = queryPremios.ToList();
            // One flag decides the layout for the whole sheet: if any record's user has an
            // attribute, every row gets the 14 custom columns, with empty strings for users who
            // have none.
            var existeAdicional = atributoAdicional.Any();
            
            //Quando não existirem atributos adicionais não existe colunas dinâmicas e, portanto, será preciso deletar as colunas personalizadas da exportação.
            if (!existeAdicional)
            {
                worksheet.DeleteColumn(36, 49);
                // The 14 removed from the width equals the count of custom values appended per
                // row, leaving room for exactly the 35 fixed values.
                ultimaColuna -= 14; // Atentar pois será preciso ajustar sempre que o template recebar mais colunas fixas 
            }

            // Every column is typed as string, and the column count must be at least the length of
            // each row array added below.
            var dataTable = new DataTable();

            for (int i = 0; i < ultimaColuna; i++)
                dataTable.Columns.Add(String.Format("Coluna_{0}", i), typeof(string));

            foreach (var premio in premios)
            {
                // The 35 fixed values follow the template column order; null text fields show the
                // localized "naoPreenchido" placeholder, and delivery phone and authorized third
                // party also use it when blank or whitespace, with one resource lookup per
                // placeholder.
                var row = new List<object>();
                row.AddRange(new object[]
                {
                    premio.Documento,
                    premio.Matricula,
                    premio.Nome,
                    premio.Email ?? ObterResource("naoPreenchido"),
                    premio.Telefone ?? ObterResource("naoPreenchido"),
                    premio.Departamento ?? ObterResource("naoPreenchido"),
                    premio.Empresa ?? ObterResource("naoPreenchido"),
                    premio.CentroCusto ?? ObterResource("naoPreenchido"),
                    premio.Unidade ?? ObterResource("naoPreenchido"),
                    premio.Premio,
                    premio.CodigoCupom,
                    premio.CodigoRastreio,
                    premio.DataCompra.ToShortDateString(),
                    premio.DataCompra.ToShortTimeString(),
                    string.IsNullOrWhiteSpace(premio.TelefoneEntrega) ? ObterResource("naoPreenchido") : premio.TelefoneEntrega,
                    premio.Status,
                    premio.NomeDoEndereco ?? ObterResource("naoPreenchido"),
                    premio.EnderecoAtual ?? ObterResource("naoPreenchido"),
                    premio.CEP ?? ObterResource("naoPreenchido"),
                    premio.Logradouro ?? ObterResource("naoPreenchido"),
                    premio.Numero ?? ObterResource("naoPreenchido"),
                    premio.Bairro ?? ObterResource("naoPreenchido"),
                    premio.Cidade ?? ObterResource("naoPreenchido"),
                    premio.Estado ?? ObterResource("naoPreenchido"),
                    premio.Complemento ?? ObterResource("naoPreenchido"),
                    premio.Endereco ?? ObterResource("naoPreenchido"),
                    premio.AutorizacaoSMS,
                    premio.AutorizacaoNewsletter,
                    string.IsNullOrWhiteSpace(premio.TerceiroAutorizadoAreceberMercadoria) ? ObterResource("naoPreenchido") : premio.TerceiroAutorizadoAreceberMercadoria,
                    //Datas Precisam ser preenchidas caso contrario a posição do array fica errada e consequentemente os atributo personalizados fica em uma posição errada
                    premio.DataEstorno.ToShortDateString(),
                    premio.DataInicioPendente.ToShortDateString(),
                    premio.DataFimPendente.ToShortDateString(),
                    premio.DataInicioEmTransito.ToShortDateString(),
                    premio.DataFimEmTransito.ToShortDateString(),
                    premio.DataEntrega.ToShortDateString()
                });
                if (existeAdicional)
                {
                    var adicional = new DadosAtributoAdicionalDTO();
                    if (existeAdicional)
                    {
                        // Only the attributes of this record's user are passed in, so each row
                        // shows that user's values.
                        adicional = RetornaDadosAdicionais(
                            atributoAdicional.Where(x => x.Usuario.Id == premio.IdUsuario).ToList());
                    }

                    // These 14 values fill columns 36 to 49 and their order has to follow the
                    // template's custom column headers.
                    row.AddRange(new object[]
                    {
                        adicional.Clio,
                        adicional.CodigoCliente,
                        adicional.Estabelecimento,
                        adicional.NomeAgente,
                        adicional.Filial,
                        adicional.NomeFilial,
                        adicional.Regiao,
                        adicional.DataInicioRelacionamento,
                        adicional.Nucleo,
                        adicional.CentroLucro,
                        adicional.NomeCentroLucro,
                        adicional.CanalLogin,
                        adicional.LoginMaster,
                        adicional.Marca
                    });
                }
                // DataTable.Rows.Add throws when the array is longer than the column count, so any
                // column added to a row needs the template, or ultimaColuna, to grow with it.
                dataTable.Rows.Add(row.ToArray());
            }

            // The table is loaded at A5 without a header row, so the template's own headers stay;
            // with no rows the body is left as the template had it.
            if (dataTable.Rows.Count > 0)
                worksheet.Cells[ExportarResgateCupomConstante.Corpo].LoadFromDataTable(dataTable, false);
        }



        /// <summary>
        /// For each of the 14 field names, the first attribute whose NomeCampo matches after
        /// upper-casing is used; a name with no attribute gives "", and a matching attribute with a
        /// null Valor gives null. For example, a list holding only NomeCampo "marca" with Valor "X"
        /// yields Marca "X" and "" for the other 13.
        /// </summary>
        private static DadosAtributoAdicionalDTO RetornaDadosAdicionais(List<IUsuarioAtributoAdicional> lstUsuarioAD) => new DadosAtributoAdicionalDTO
        {
            CanalLogin = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CANALLOGIN").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CANALLOGIN").FirstOrDefault()?.Valor?.ToString() ?? null,
            CentroLucro = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CENTROLUCRO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CENTROLUCRO").FirstOrDefault()?.Valor?.ToString() ?? null,
            Clio = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CLIO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CLIO").FirstOrDefault()?.Valor?.ToString() ?? null,
            CodigoCliente = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CODIGOCLIENTE").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CODIGOCLIENTE").FirstOrDefault()?.Valor?.ToString() ?? null,
            DataInicioRelacionamento = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "DATAINICIORELACIONAMENTO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "DATAINICIORELACIONAMENTO").FirstOrDefault()?.Valor?.ToString() ?? null,
            Estabelecimento = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "ESTABELECIMENTO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "ESTABELECIMENTO").FirstOrDefault()?.Valor?.ToString() ?? null,
            Filial = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "FILIAL").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "FILIAL").FirstOrDefault()?.Valor?.ToString() ?? null,
            LoginMaster = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "LOGINMASTER").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "LOGINMASTER").FirstOrDefault()?.Valor?.ToString() ?? null,
            Marca = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "MARCA").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "MARCA").FirstOrDefault()?.Valor?.ToString() ?? null,
            NomeAgente = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMEAGENTE").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMEAGENTE").FirstOrDefault()?.Valor?.ToString() ?? null,
            NomeCentroLucro = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMECENTROLUCRO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMECENTROLUCRO").FirstOrDefault()?.Valor?.ToString() ?? null,
            NomeFilial = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMEFILIAL").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMEFILIAL").FirstOrDefault()?.Valor?.ToString() ?? null,
            Nucleo = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NUCLEO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NUCLEO").FirstOrDefault()?.Valor?.ToString() ?? null,
            Regiao = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "REGIAO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "REGIAO").FirstOrDefault()?.Valor?.ToString() ?? null
        };

        //Coisas de idioma, sempre no fim
        private string ObterResource(string resourceName)
        {
            // The resource is found by name and by the Sigla of _idiomaCorrente, so labels follow
            // whatever language Exportar last set.
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }

        /// <summary>
        /// Cell addresses and column numbers that tie the code to the template layout; changing the
        /// template means changing these and the literal column counts in PreencherDados together.
        /// </summary>
        private class ExportarResgateCupomConstante
        {
            //Cabeçalho
            public const string DataRelatorio = "J1";
            public const string Titulo = "D1";

            public const string Corpo = "A5";

            /// <summary>
            /// Column 36 comes right after the 35 fixed values, and 36 through 49 spans the 14
            /// custom attribute columns.
            /// </summary>
            public const int ColunaInicialAtributoAdicional = 36;
            public const int ColunaFinalAtributoAdicional = 49;
        }
    }
}
