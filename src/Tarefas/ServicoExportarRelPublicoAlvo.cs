/*
 * Builds the target-audience report as an Excel workbook and returns its bytes. Exportar picks the
 * language and the client logo, copies the configured template into a fresh per-user folder, fills
 * the header, then fills rows from the iterator. The _idiomaCorrente field is shared state:
 * Exportar sets it before the header is filled, and ObterResource reads it to translate the
 * issue-date label.
 */
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelPublicoAlvo;
using OfficeOpenXml;
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
	public class ServicoExportarRelPublicoAlvo : IServicoExportarRelPublicoAlvo
	{
		/// <summary>
		/// Cell that receives the translated "issued on" label followed by today's short date.
		/// </summary>
		private const string DATA_RELATORIO = "K1";

		private IIdioma _idiomaCorrente;

		private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
		private readonly IServicoIdioma _servicoIdioma;
		private readonly IRepositorioUsuario _repositorioUsuario;
		private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

		/// <summary>
		/// The logo is resized to fit within this width and height before it is placed on the
		/// sheet.
		/// </summary>
		private const int MAX_WIDTH = 255;
		private const int MAX_HEIGHT = 88;
		private const int pixelTop = 0;
		private const int pixelLeft = 1;

		public ServicoExportarRelPublicoAlvo(IRepositorioGlobalizationResources repositorioGlobalizationResources,
			IServicoIdioma servicoIdioma, IRepositorioUsuario repositorioUsuario,
			IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
		{
			_repositorioGlobalizationResources = repositorioGlobalizationResources;
			_servicoIdioma = servicoIdioma;
			// Gives ObterResource a language before Exportar runs; First() throws if the service
			// returns no languages.
			_idiomaCorrente = _servicoIdioma.ObterIdiomaPadrao() ?? _servicoIdioma.ObterTodos().First();
			_repositorioUsuario = repositorioUsuario;
			_servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
		}

		public byte[] Exportar(FiltrosRelatorioPublicoAlvoDTO filtros, int idIdioma, int idUsuario)
		{
			// Replaces the language on every call, falling back to the default when the id is
			// unknown.
			_idiomaCorrente = _servicoIdioma.ObterPorId(idIdioma) ?? _servicoIdioma.ObterIdiomaPadrao();

			// A missing position or company yields a null theme name, which is passed on to the
			// logo service as is.
			var nomeTema = _repositorioUsuario.ObterPorId(idUsuario).Posicao?.Empresa?.NomeTema;

			var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTema,
				eTipoProjetoLogoCliente.PublicoAlvo);

			var caminhoTemplate = Path.GetFullPath(Configuracoes.TemplateRelatorioPublicoAlvo);

			// The package opens the per-user copy, so the template file itself is never written.
			using (var file = new ExcelPackage(ObtenhaFileInfoTemplate(idUsuario, "Participacoes_{0}.xlsx", caminhoTemplate)))
			{
				var worksheet = file.Workbook.Worksheets.FirstOrDefault(sheet => sheet.Name.Equals("PublicoAlvo"));

				PreencherCabecalhoNovo(worksheet, logoCliente);

				PreencherRelatorioPublicoAlvo(worksheet, filtros);

				return file.GetAsByteArray();
			}
		}

		private void PreencherCabecalhoNovo(ExcelWorksheet worksheet, System.Drawing.Image logoCliente)
		{
			worksheet.SetValue(DATA_RELATORIO, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");

			// PreencherCabecalhoNovo must run after _idiomaCorrente is set, because the label text
			// comes from ObterResource.
			var logo = logoCliente.Redimensionar(MAX_WIDTH, MAX_HEIGHT);
			var picture = worksheet.Drawings.AddPicture("logoCliente", logo);
			picture.SetPosition(pixelTop, pixelLeft);
		}

		private void PreencherRelatorioPublicoAlvo(ExcelWorksheet worksheet, FiltrosRelatorioPublicoAlvoDTO filtros)
		{
			var relPublicoAlvo = new IteratorRelPublicoAlvo(filtros);

			try
			{
				var dadosRelatorioAtual = relPublicoAlvo.ObtenhaProximo();
				var dataTable = ObtenhaDataTableRelPublicoAlvo();

				// The iterator signals the end by returning null, and records that fail any filter
				// are skipped without a row.
				while (dadosRelatorioAtual != null)
				{
					if (!dadosRelatorioAtual.AtendeTodosFiltros)
					{
						dadosRelatorioAtual = relPublicoAlvo.ObtenhaProximo();
						continue;
					}

					var dataRow = dataTable.NewRow();
					dataRow["Identificador"] = dadosRelatorioAtual.Identificador;
					dataRow["Nome"] = dadosRelatorioAtual.Nome;
					dataRow["RegrasObrigatorias"] = dadosRelatorioAtual.RegrasObrigatorias;
					dataRow["RegrasCombinatorias"] = dadosRelatorioAtual.RegrasCombinatorias;
					dataRow["Status"] = dadosRelatorioAtual.Status;
					dataTable.Rows.Add(dataRow);
					dadosRelatorioAtual = relPublicoAlvo.ObtenhaProximo();
				}

				// No header row is written, so data starts at row 4 and columns A to E follow the
				// DataTable column order.
				worksheet.Cells["A4"].LoadFromDataTable(dataTable, false);
			}
			finally
			{
				// Runs even when reading or loading throws, so the iterator is always finalized.
				relPublicoAlvo.FinalizeIterator();
			}
		}

		private DataTable ObtenhaDataTableRelPublicoAlvo()
		{
			return new DataTable
			{
				Columns =
				{
					{"Identificador", typeof (int)},
					{"Nome", typeof (string)},
					{"RegrasObrigatorias", typeof (string)},
					{"RegrasCombinatorias", typeof (string)},
					{"Status", typeof (string)}
				}
			};
		}

		private FileInfo ObtenhaFileInfoTemplate(int idUsuarioLogado, string nomeArquivo, string template)
		{
			// The folder is deleted and recreated on every call, so the copy below never finds an
			// existing file.
			string caminho = Directory.GetCurrentDirectory() + "\\Layout_" + idUsuarioLogado;

			if (Directory.Exists(caminho))
			{
				Directory.Delete(caminho, true);
				Directory.CreateDirectory(caminho);
			}
			else
			{
				Directory.CreateDirectory(caminho);
			}


			using (var file = new ExcelPackage(new FileInfo(template)))
			{
				string caminhoConstruido = caminho + "\\" + nomeArquivo;

				return file.File.CopyTo(caminhoConstruido);
			}
		}

		private string ObterResource(string resourceName)
		{
			// Looks up the resource by name and by the current language's Sigla.
			return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
		}
	}
}
