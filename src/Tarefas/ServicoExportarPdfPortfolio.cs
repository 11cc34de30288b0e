/*
 * Builds a user's portfolio report as a PDF and returns its bytes. ExportarPdf loads a PerfilDTO
 * from IServicoRelatorioPortfolio and binds a fresh iTextSharp Document to a temporary file. It
 * passes that Document and PerfilDTO to one Escreva method per section in a fixed order, then
 * reads the finished file back and removes the temporary directory. The four list sections
 * (extracurricular courses, courses, trails, contents) each start a new page with a heading and a
 * coloured progress bar with its legend, then add an item table when the list has items. Every
 * table shares the 500-point width, colours and font sizes held in the readonly fields, and most
 * fonts, phrases and cells come from GeradorPdfItextSharp.
 */
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO;
using br.ixvanor.produto.core.infra;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.GeradorPdf;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.aplicacao.Utilitarios;
using br.ixvanor.produto.portifolio.dominio.DTO.Portfolio;
using br.ixvanor.produto.portifolio.dominio.Servicos;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.IO;
using System.Linq;
using PdfBaseColor = iTextSharp.text.BaseColor;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    /// <summary>
    /// Each ExportarPdf call builds its own Document, writer and tables as locals, so these fields
    /// hold only collaborators and fixed layout values.
    /// </summary>
    public class ServicoExportarPdfPortfolio : IServicoExportarPdfPortfolio
    {
        /// <summary>
        /// Source of the PerfilDTO that every section method reads, and the only dependency passed
        /// in from outside.
        /// </summary>
        private readonly IServicoRelatorioPortfolio _servicoRelatorioPortfolio;
        /// <summary>
        /// Receives Directory.GetCurrentDirectory() as read at construction time. ExportarPdf asks
        /// it for the output path, keyed by user id, and asks it again in the finally block to
        /// remove that user's temporary directory.
        /// </summary>
        private ArquivosUtil _utilitarioDeArquivos;
        /// <summary>
        /// Wraps iTextSharp for document setup, fonts, paragraphs, phrases, cells and hex colour
        /// conversion. Only the legend swatches in ObtenhaIconeELegenda build PdfPCell objects
        /// directly.
        /// </summary>
        private readonly GeradorPdfItextSharp _geradorPdfItextSharp;

        /// <summary>
        /// Background fill for the header row of each item table and for the "Progresso" cell above
        /// each bar.
        /// </summary>
        private readonly PdfBaseColor _corFundo = new PdfBaseColor(240, 240, 240);

        /// <summary>
        /// Status colours kept as hex strings and converted with ConverteHexParaBaseColor where
        /// they are used. A bar cell and its legend entry read the same field, so changing one
        /// value recolours both together.
        /// </summary>
        private readonly string _corAzul = "#4bb1cf";
        private readonly string _corLaranja = "#f9a732";
        private readonly string _corVerde = "#5db95d";
        private readonly string _corVermelho = "#dd514c";
        private readonly string _corAmarelo = "#E7C307";
        private readonly string _corCinza = "#E6E6E6";

        /// <summary>
        /// Width in points of every locked-width table and the full length of each progress bar.
        /// The status shares are computed as fractions of this value, so the relative widths of a
        /// bar always add up to it.
        /// </summary>
        private readonly float _tamanhoPadraoTabelas = 500;
        /// <summary>
        /// Fixed height of every bar cell, shared by the coloured bars and the grey placeholder so
        /// both keep the same thickness.
        /// </summary>
        private readonly float _tamanhoPadraoAlturaBarraDeProgresso = 15;
        /// <summary>
        /// Body text size. Section headings use _fonteTamanho14, and legend labels use their own
        /// 8-point font.
        /// </summary>
        private readonly int _fonteTamanho12 = 12;
        private readonly int _fonteTamanho14 = 14;

        /// <summary>
        /// Only the report service is injected. The file helper and the PDF helper are created
        /// here.
        /// </summary>
        public ServicoExportarPdfPortfolio(IServicoRelatorioPortfolio servicoRelatorioPortfolio)
        {
            _servicoRelatorioPortfolio = servicoRelatorioPortfolio;
            _utilitarioDeArquivos = new ArquivosUtil(Directory.GetCurrentDirectory());
            _geradorPdfItextSharp = new GeradorPdfItextSharp();
        }

        /// <summary>
        /// fotoUsuario may be null or empty when there is no photo. The bytes must be read inside
        /// the try, because the finally block deletes the temporary directory holding the file as
        /// soon as the try ends, whether it succeeded or threw.
        /// </summary>
        public byte[] ExportarPdf(int idUsuario, int idIdioma, byte[] fotoUsuario)
        {
            // The path is obtained before the try, so if this call throws, the cleanup in finally
            // does not run. The file name is passed as a template with a {0} slot that
            // ArquivosUtil fills.
            var arquivo = this._utilitarioDeArquivos.CrieDiretorioDeArquivosTemporarioExportacaoPDF(idUsuario, "Relatorio_Portfolio_{0}.pdf");

            try
            {
                // Loaded inside the try, so a failure while fetching the data still triggers the
                // directory cleanup.
                var dados = this._servicoRelatorioPortfolio.ObtenhaDados(idUsuario, idIdioma);

                // A new Document is created for every call. It must be bound to a writer and
                // opened before anything can be added to it.
                var document = _geradorPdfItextSharp.InicializeDocumento();
                using (var fStream = new FileStream(arquivo, FileMode.Create))
                {
                    // GetInstance registers the writer as a listener of the document, so
                    // everything added afterwards is encoded into fStream. Nothing else needs the
                    // writer object.
                    var writer = PdfWriter.GetInstance(document, fStream);
                    // Open must come after GetInstance and before the first Add, because
                    // iTextSharp rejects content added to a document that is not open.
                    document.Open();

                    // The order of these calls sets the page order. Personal data, history and
                    // internal data flow on the same pages, and each of the last four sections
                    // calls NewPage in its heading method, so each of them starts a page.
                    EscrevaDadosPessoais(dados, document, fotoUsuario);
                    EscrevaHistoricoDadosInternos(dados, document);
                    EscrevaDadosInternos(dados, document);
                    EscrevaCursoExtracurricular(dados, document);
                    EscrevaCursos(dados, document);
                    EscrevaTrilhas(dados, document);
                    EscrevaConteudos(dados, document);

                    // Close writes the last page and the PDF trailer, and by default iTextSharp's
                    // writer also closes the underlying stream. The file is only complete once
                    // this call and the using block have finished, which is why ReadAllBytes comes
                    // after.
                    document.Close();
                }

                // Read while the temporary file still exists. The finally block removes its
                // directory right after this.
                return File.ReadAllBytes(arquivo);
            }
            finally
            {
                // Runs both on success and on any exception thrown after the path was obtained,
                // using the same user id that created the directory.
                this._utilitarioDeArquivos.RemovaDiretorioDeArquivosTemporarioExportacaoPDF(idUsuario);
            }
        }

        /// <summary>
        /// Writes the heading, then a two-column table with the photo on the left and, on the
        /// right, a nested table with name, birthday and last change. dados.DadosPessoais is read
        /// directly, so it must not be null.
        /// </summary>
        private void EscrevaDadosPessoais(PerfilDTO dados, Document documento, byte[] fotoUsuario)
        {
            // Regular and bold 12-point fonts for the body. The bold font is used only for the
            // name.
            var normalFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho12, false);
            var boldFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho12, true);

            var titleFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho14, true);
            // The heading colour comes from Configuracoes.CorTituloPortfolio rather than from the
            // colour fields, so every section heading follows that single setting.
            titleFont.Color = _geradorPdfItextSharp.ConverteHexParaBaseColor(Configuracoes.CorTituloPortfolio);

            // ToUpper follows the current culture, which also upper-cases accented letters in the
            // other headings.
            var tituloParagrafo = _geradorPdfItextSharp.ObtenhaParagrafo("Dados Pessoais".ToUpper(), titleFont);
            tituloParagrafo.Alignment = Element.ALIGN_LEFT;
            tituloParagrafo.SpacingAfter = 4f;
            documento.Add(tituloParagrafo);

            PdfPTable table = new PdfPTable(2);
            // Relative widths 1:3 over the locked 500 points give 125 points to the photo column
            // and 375 to the text column.
            var relativeWidths = new[] { 1f, 3f };

            table.SetWidths(relativeWidths);
            table.DefaultCell.Border = Rectangle.NO_BORDER;
            table.DefaultCell.Padding = 5;
            // TotalWidth fixes the table width only together with LockedWidth = true. Without it,
            // iTextSharp sizes the table from WidthPercentage.
            table.TotalWidth = _tamanhoPadraoTabelas;
            table.LockedWidth = true;
            table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
            // The 20-point spacing separates the table from the heading above and from the next
            // section below.
            table.SpacingBefore = 20;
            table.SpacingAfter = 20;

            // Without a photo (null or empty) the photo cell is left empty. Other bytes must be an
            // image iTextSharp can read: Image.GetInstance throws on data it cannot parse, and the
            // exception reaches the caller after the temporary directory is cleaned.
            var foto = fotoUsuario != null && fotoUsuario.Length > 0 ? iTextSharp.text.Image.GetInstance(fotoUsuario) : null;
            // ScaleToFit keeps the aspect ratio inside a 50 by 50 box, so a 100 by 200 image
            // becomes 25 by 50 points.
            foto?.ScaleToFit(50, 50);
            // With no photo, an empty borderless cell keeps the first column occupied. Without it,
            // the info cell would move into the photo column and leave the row incomplete.
            table.AddCell(foto == null ? new PdfPCell { Border = Rectangle.NO_BORDER } : _geradorPdfItextSharp.ObtenhaCelula(foto));


            // String.Format turns a null argument into an empty string instead of throwing, so a
            // missing field prints as blank after its label. The same holds for every "{0}" cell
            // below.
            var name = _geradorPdfItextSharp.ObtenhaParagrafo(String.Format("{0}", dados.DadosPessoais.Nome), boldFont);
            // Nascimento and DataAlteracao are printed with their type's default ToString, since
            // no format is given.
            var birthday = _geradorPdfItextSharp.ObtenhaParagrafo(String.Format("Aniversário: {0}", dados.DadosPessoais.Nascimento), normalFont);
            var lastOperator = _geradorPdfItextSharp.ObtenhaParagrafo(String.Format("Última Alteração: {0}", dados.DadosPessoais.DataAlteracao), normalFont);

            // This one-column inner table stacks the three lines. It is then placed as a single
            // cell in the right column of the outer table.
            PdfPTable info = new PdfPTable(1);
            info.DefaultCell.Border = Rectangle.NO_BORDER;
            info.DefaultCell.Padding = 5;
            info.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            info.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
            info.AddCell(_geradorPdfItextSharp.ObtenhaCelula(name, null, false));
            info.AddCell(_geradorPdfItextSharp.ObtenhaCelula(birthday, null, false));
            info.AddCell(_geradorPdfItextSharp.ObtenhaCelula(lastOperator, null, false));

            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(info));
            documento.Add(table);

        }

        /// <summary>
        /// Writes a label/value table with five rows: position, unit, registration, department and
        /// admission date. dados.DadosInternos must not be null. No SetWidths call is made, so both
        /// columns get equal relative widths, 250 points each at the locked 500.
        /// </summary>
        private void EscrevaDadosInternos(PerfilDTO dados, Document documento)
        {
            var normalFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho12, false);

            var titleFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho14, true);
            titleFont.Color = _geradorPdfItextSharp.ConverteHexParaBaseColor(Configuracoes.CorTituloPortfolio);

            var tituloParagrafo = _geradorPdfItextSharp.ObtenhaParagrafo("Dados Internos".ToUpper(), titleFont);
            tituloParagrafo.Alignment = Element.ALIGN_LEFT;
            tituloParagrafo.SpacingAfter = 4f;
            documento.Add(tituloParagrafo);

            PdfPTable table = new PdfPTable(2);
            // DefaultCell settings only shape the cells that iTextSharp builds itself from a
            // phrase or nested table. The PdfPCell objects returned by ObtenhaCelula are added
            // with their own settings.
            table.DefaultCell.Border = Rectangle.NO_BORDER;
            table.DefaultCell.Padding = 2;
            table.TotalWidth = _tamanhoPadraoTabelas;
            table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
            table.LockedWidth = true;
            table.SpacingBefore = 20;
            table.SpacingAfter = 20;

            // Cells fill the two columns left to right, so each label must be followed by its
            // value. With an odd count the last row would be incomplete, and iTextSharp does not
            // draw an incomplete row unless CompleteRow is called.
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Cargo:", normalFont), null, false));
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", dados.DadosInternos.Cargo), normalFont), null, false));
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Unidade:", normalFont), null, false));
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", dados.DadosInternos.Unidade), normalFont), null, false));
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Matrícula:", normalFont), null, false));
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", dados.DadosInternos.Matricula), normalFont), null, false));

            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Departamento:", normalFont), null, false));
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", dados.DadosInternos.Area), normalFont), null, false));
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Data de Admissão:", normalFont), null, false));
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", dados.DadosInternos.Admissao), normalFont), null, false));
            documento.Add(table);
        }

        /// <summary>
        /// Skipped entirely, heading included, when HistoricoProfissional is null or the
        /// ExibirHistoricoProfissionalInternoNoPortofolio setting is off. Once shown, the heading
        /// appears even with no positions. Posicoes must not be null, because Any() throws on a
        /// null source.
        /// </summary>
        private void EscrevaHistoricoDadosInternos(PerfilDTO dados, Document documento)
        {
            if (dados.HistoricoProfissional != null && Configuracoes.ExibirHistoricoProfissionalInternoNoPortofolio)
            {
                var normalFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho12, false);

                var titleFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho14, true);
                titleFont.Color = _geradorPdfItextSharp.ConverteHexParaBaseColor(Configuracoes.CorTituloPortfolio);

                var tituloParagrafo = _geradorPdfItextSharp.ObtenhaParagrafo("Histórico Dados Internos".ToUpper(), titleFont);
                tituloParagrafo.Alignment = Element.ALIGN_LEFT;
                tituloParagrafo.SpacingAfter = 4f;
                documento.Add(tituloParagrafo);

                if (dados.HistoricoProfissional.Posicoes.Any())
                {
                    foreach (var posicao in dados.HistoricoProfissional.Posicoes)
                    {
                        // Each position gets its own one-column table, added to the document on
                        // its own: a heading line for the position, then a nested table with the
                        // details.
                        PdfPTable outerTable = new PdfPTable(1);
                        outerTable.DefaultCell.Border = Rectangle.NO_BORDER;
                        outerTable.DefaultCell.Padding = 2;
                        outerTable.TotalWidth = _tamanhoPadraoTabelas;
                        outerTable.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        outerTable.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
                        outerTable.LockedWidth = true;
                        outerTable.SpacingBefore = 5;
                        outerTable.SpacingAfter = 5;

                        // For a current position the line reads "Cargo: X Atual". Otherwise the
                        // marker is empty, which leaves a trailing space after the position name.
                        var indicativoEhAtualPosicao = posicao.EhAtual ? "Atual" : string.Empty;
                        outerTable.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("Cargo: {0} {1}", posicao.Cargo, indicativoEhAtualPosicao), normalFont), null, false));

                        // The six detail cells fill three complete rows of two: period and
                        // company, level and department, manager and salary level.
                        PdfPTable table = new PdfPTable(2);
                        table.DefaultCell.Border = Rectangle.NO_BORDER;
                        table.DefaultCell.Padding = 2;
                        table.TotalWidth = _tamanhoPadraoTabelas;
                        table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
                        table.LockedWidth = true;

                        // A current position shows only its start ("Desde …") and does not read
                        // PeriodoFim. Any other position shows both ends.
                        var periodo = posicao.EhAtual ? String.Format("Periodo: Desde {0} ", posicao.PeriodoInicio) : String.Format("Periodo: de {0} Até {1}", posicao.PeriodoInicio, posicao.PeriodoFim);
                        table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", periodo), normalFont), null, false));
                        table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("Empresa: {0}", posicao.Empresa), normalFont), null, false));

                        table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("Nível de cargo: {0}", posicao.NivelCargo), normalFont), null, false));
                        table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("Departamento: {0}", posicao.Departamento), normalFont), null, false));

                        table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("Gestor: {0}", posicao.Gestor), normalFont), null, false));
                        table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("Nível Salarial: {0}", posicao.NivelSalarial), normalFont), null, false));

                        // The detail table becomes the second row of the outer table, under the
                        // position line.
                        outerTable.AddCell(_geradorPdfItextSharp.ObtenhaCelula(table));
                        documento.Add(outerTable);
                    }
                }
            }
        }

        /// <summary>
        /// Both branches write the heading and progress bar, so the trails page appears even when
        /// there are no trails. Details follow only when the list has items.
        /// DesenvolvimentoNaPlataformaExportacao and Trilhas must not be null.
        /// </summary>
        private void EscrevaTrilhas(PerfilDTO dados, Document documento)
        {
            if (dados.DesenvolvimentoNaPlataformaExportacao.Trilhas.Any())
            {
                EscrevaDadosIniciaisSecaoTrilhas(dados, documento);

                foreach (var trilha in dados.DesenvolvimentoNaPlataformaExportacao.Trilhas)
                {
                    // Each trail is written as its own table in list order, after the progress
                    // bar.
                    EscrevaDetalhesTrilha(documento, trilha);
                }
            }
            else
            {
                EscrevaDadosIniciaisSecaoTrilhas(dados, documento);
            }
        }

        /// <summary>
        /// Starts a new page, then writes the heading and the trail progress bar. NewPage does
        /// nothing on a page that is still empty, so no blank page appears if the previous section
        /// ended exactly at a page break.
        /// </summary>
        private void EscrevaDadosIniciaisSecaoTrilhas(PerfilDTO dados, Document documento)
        {
            documento.NewPage();

            var titleFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho14, true);
            titleFont.Color = _geradorPdfItextSharp.ConverteHexParaBaseColor(Configuracoes.CorTituloPortfolio);

            var tituloParagrafo = _geradorPdfItextSharp.ObtenhaParagrafo("Trilhas".ToUpper(), titleFont);
            tituloParagrafo.Alignment = Element.ALIGN_LEFT;
            tituloParagrafo.SpacingAfter = 4f;
            documento.Add(tituloParagrafo);


            CriarBarraDeProgressoTrilhas(documento, dados);
        }

        /// <summary>
        /// Builds one table per trail: a type row, a block with status, title and school, and, when
        /// the trail has contents, a contents table. The whole block is added to the document at
        /// the end, so EscrevaConteudosDaTrilha must add its cell before documento.Add, because a
        /// table is rendered at the moment it is added.
        /// </summary>
        private void EscrevaDetalhesTrilha(Document documento, TrilhaDetalheProgressoDTO trilha)
        {
            var normalFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho12, false);

            PdfPTable table = new PdfPTable(1);
            table.DefaultCell.Border = Rectangle.NO_BORDER;
            table.DefaultCell.Padding = 5;
            table.TotalWidth = _tamanhoPadraoTabelas;
            table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            table.LockedWidth = true;
            table.SpacingBefore = 20;
            table.SpacingAfter = 20;
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaParagrafo(String.Format("{0}", trilha.Tipo), normalFont), null, false));
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(this.ObtenhaTabelaInfoGeraisTrilha(trilha, normalFont)));

            EscrevaConteudosDaTrilha(trilha, table);
            documento.Add(table);
        }

        /// <summary>
        /// Appends a four-column table of the trail's contents as one more cell of tabelaTrilha. It
        /// adds nothing when Conteudos is empty, and Conteudos must not be null.
        /// </summary>
        private void EscrevaConteudosDaTrilha(TrilhaDetalheProgressoDTO trilha, PdfPTable tabelaTrilha)
        {
            if (trilha.Conteudos.Any())
            {
                var boldArialFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("Arial", _fonteTamanho12, true);
                var tituloParagrafo = _geradorPdfItextSharp.ObtenhaParagrafo("Trilha - Conteudos", boldArialFont);
                tituloParagrafo.Alignment = Element.ALIGN_LEFT;
                tituloParagrafo.SpacingAfter = 4f;

                PdfPTable table = new PdfPTable(4);

                // The relative widths 250:80:70:100 add up to 500 and split the width of the cell
                // this table sits in, so the title column always gets half of it.
                var relativeWidths = new[] { 250f, 80f, 70f, 100f };

                table.SetWidths(relativeWidths);
                table.DefaultCell.Border = Rectangle.NO_BORDER;
                table.DefaultCell.Padding = 2;
                table.TotalWidth = _tamanhoPadraoTabelas;
                table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;

                var arialFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("Arial", _fonteTamanho12, false);
                // Header row in the grey background. Four header cells fill the first row exactly,
                // and each content adds four more, so every row stays complete.
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Título", arialFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Tipo", arialFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Carga Horária", arialFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Status", arialFont), _corFundo, false));

                foreach (var conteudo in trilha.Conteudos)
                {
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", conteudo.Titulo), arialFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", conteudo.Tipo), arialFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", conteudo.CargaHoraria), arialFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", conteudo.StatusConteudo), arialFont), null, false));
                }

                tabelaTrilha.AddCell(_geradorPdfItextSharp.ObtenhaCelula(table));
            }
        }

        /// <summary>
        /// Returns a one-column table with labelled status, title and school lines. The caller
        /// nests it as the second cell of the trail table, using the caller's 12-point font.
        /// </summary>
        private PdfPTable ObtenhaTabelaInfoGeraisTrilha(TrilhaDetalheProgressoDTO trilha, Font normalFont)
        {
            PdfPTable table = new PdfPTable(1);
            table.DefaultCell.Border = Rectangle.NO_BORDER;
            table.DefaultCell.Padding = 2;
            table.TotalWidth = _tamanhoPadraoTabelas;
            table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaParagrafo(String.Format("Status: {0}", trilha.Status), normalFont), null, false));
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaParagrafo(String.Format("Título: {0}", trilha.TituloTrilha), normalFont), null, false));
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaParagrafo(String.Format("Escola: {0}", trilha.TituloTrilhaEscola), normalFont), null, false));

            return table;
        }

        /// <summary>
        /// Writes the courses heading and progress bar in both branches. The five-column table is
        /// added only when Cursos has items, and Cursos must not be null.
        /// </summary>
        private void EscrevaCursos(PerfilDTO dados, Document documento)
        {
            if (dados.DesenvolvimentoNaPlataformaExportacao.Cursos.Any())
            {
                var normalFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho12, false);
                EscrevaDadosIniciaisSecaoCursos(dados, documento);

                PdfPTable table = new PdfPTable(5);

                // 200:50:50:100:100 adds up to 500, so with the locked width each unit is one
                // point: title 200, type and hours 50 each, status and date 100 each.
                var relativeWidths = new[] { 200f, 50f, 50f, 100f, 100f };

                table.SetWidths(relativeWidths);
                table.DefaultCell.Border = Rectangle.NO_BORDER;
                table.DefaultCell.Padding = 2;
                table.TotalWidth = _tamanhoPadraoTabelas;
                table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_MIDDLE;
                table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                table.LockedWidth = true;
                table.SpacingBefore = 20;
                table.SpacingAfter = 20;

                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Título", normalFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Tipo", normalFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Carga Horária", normalFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Status", normalFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Data de Conclusão / Data de Reprovação", normalFont), _corFundo, false));

                foreach (var curso in dados.DesenvolvimentoNaPlataformaExportacao.Cursos)
                {
                    // A missing date prints "-" instead of blank. A present date is printed as
                    // two-digit day, two-digit month and four-digit year, separated by slashes.
                    var conclusaoCurso = curso.DataConclusao.HasValue ? curso.DataConclusao.ToString("dd/MM/yyyy") : "-";
                    // Null or empty hours also print "-". The other columns in this row print
                    // blank for null values.
                    var cargaHorariaCurso = string.IsNullOrEmpty(curso.CargaHoraria) ? "-" : curso.CargaHoraria;
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", curso.Titulo), normalFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", curso.Tipo), normalFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", cargaHorariaCurso), normalFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", curso.Status), normalFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", conclusaoCurso), normalFont), null, false));
                }

                documento.Add(table);

            }
            else
            {
                EscrevaDadosIniciaisSecaoCursos(dados, documento);
            }
        }

        /// <summary>
        /// Same pattern as the trails heading: a new page, the heading in the configured colour,
        /// then the course progress bar with its legend.
        /// </summary>
        private void EscrevaDadosIniciaisSecaoCursos(PerfilDTO dados, Document documento)
        {
            documento.NewPage();

            var titleFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho14, true);
            titleFont.Color = _geradorPdfItextSharp.ConverteHexParaBaseColor(Configuracoes.CorTituloPortfolio);

            var tituloParagrafo = _geradorPdfItextSharp.ObtenhaParagrafo("Cursos".ToUpper(), titleFont);
            tituloParagrafo.Alignment = Element.ALIGN_LEFT;
            tituloParagrafo.SpacingAfter = 4f;
            documento.Add(tituloParagrafo);


            CriarBarraDeProgressoCursos(documento, dados);
        }


        /// <summary>
        /// Contents page: the heading and progress bar always, then a four-column table of title,
        /// type, access count and status, only when Conteudos has items.
        /// </summary>
        private void EscrevaConteudos(PerfilDTO dados, Document documento)
        {
            if (dados.DesenvolvimentoNaPlataformaExportacao.Conteudos.Any())
            {
                var normalFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho12, false);

                EscrevaDadosIniciaisSecaoConteudos(dados, documento);

                PdfPTable table = new PdfPTable(4);
                // Same 250:80:70:100 split as the trail contents table. Here the width is locked
                // at 500, so each unit is one point.
                var relativeWidths = new[] { 250f, 80f, 70f, 100f };

                table.SetWidths(relativeWidths);
                table.DefaultCell.Border = Rectangle.NO_BORDER;
                table.DefaultCell.Padding = 2;
                table.TotalWidth = _tamanhoPadraoTabelas;
                table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_MIDDLE;
                table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                table.LockedWidth = true;
                table.SpacingBefore = 20;
                table.SpacingAfter = 20;
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Título", normalFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Tipo", normalFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Quantidade de Acessos", normalFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Status", normalFont), _corFundo, false));

                foreach (var conteudo in dados.DesenvolvimentoNaPlataformaExportacao.Conteudos)
                {
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", conteudo.Titulo), normalFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", conteudo.Tipo), normalFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", conteudo.QuantidadeDeAcessos), normalFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", conteudo.StatusConteudo), normalFont), null, false));
                }
                documento.Add(table);
            }
            else
            {
                EscrevaDadosIniciaisSecaoConteudos(dados, documento);
            }
        }

        /// <summary>
        /// New page, the contents heading, then the two-part contents progress bar.
        /// </summary>
        private void EscrevaDadosIniciaisSecaoConteudos(PerfilDTO dados, Document documento)
        {
            documento.NewPage();

            var titleFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho14, true);
            titleFont.Color = _geradorPdfItextSharp.ConverteHexParaBaseColor(Configuracoes.CorTituloPortfolio);

            var tituloParagrafo = _geradorPdfItextSharp.ObtenhaParagrafo("Conteudos".ToUpper(), titleFont);
            tituloParagrafo.Alignment = Element.ALIGN_LEFT;
            tituloParagrafo.SpacingAfter = 4f;
            documento.Add(tituloParagrafo);


            CriarBarraDeProgressoConteudos(documento, dados);
        }

        /// <summary>
        /// Extracurricular courses page: the heading and progress bar always, then a four-column
        /// table of name, hours, status and completion date when the list has items. No "-"
        /// substitution is made here, so null values print blank and dates use their default
        /// ToString.
        /// </summary>
        private void EscrevaCursoExtracurricular(PerfilDTO dados, Document documento)
        {
            if (dados.DesenvolvimentoNaPlataformaExportacao.CursosExtracurriculares.Any())
            {
                EscrevaDadosIniciaisSecaoCursoExtracurricular(dados, documento);

                var normalFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho12, false);

                PdfPTable table = new PdfPTable(4);
                // Name 250 points, hours 80, status 70 and date 100, which adds up to the locked
                // 500.
                var relativeWidths = new[] { 250f, 80f, 70f, 100f };

                table.SetWidths(relativeWidths);
                table.DefaultCell.Border = Rectangle.NO_BORDER;
                table.DefaultCell.Padding = 2;
                table.TotalWidth = _tamanhoPadraoTabelas;
                table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
                table.LockedWidth = true;
                table.SpacingBefore = 20;
                table.SpacingAfter = 20;
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Título", normalFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Carga Horária", normalFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Status", normalFont), _corFundo, false));
                table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Data Conclusão", normalFont), _corFundo, false));

                foreach (var extraCurricular in dados.DesenvolvimentoNaPlataformaExportacao.CursosExtracurriculares)
                {
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", extraCurricular.Nome), normalFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", extraCurricular.CargaHoraria), normalFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", extraCurricular.Status), normalFont), null, false));
                    table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(String.Format("{0}", extraCurricular.DataConclusao), normalFont), null, false));
                }
                documento.Add(table);
            }
            else
            {
                EscrevaDadosIniciaisSecaoCursoExtracurricular(dados, documento);
            }
        }

        /// <summary>
        /// New page, the extracurricular heading, then the eight-part progress bar with its legend.
        /// </summary>
        private void EscrevaDadosIniciaisSecaoCursoExtracurricular(PerfilDTO dados, Document documento)
        {
            documento.NewPage();

            var titleFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho14, true);
            titleFont.Color = _geradorPdfItextSharp.ConverteHexParaBaseColor(Configuracoes.CorTituloPortfolio);

            var tituloParagrafo = _geradorPdfItextSharp.ObtenhaParagrafo("Cursos Extracurriculares".ToUpper(), titleFont);
            tituloParagrafo.Alignment = Element.ALIGN_LEFT;
            tituloParagrafo.SpacingAfter = 4f;

            documento.Add(tituloParagrafo);


            CriarBarraDeProgressoCursoExtracurricular(documento, dados);
        }

        /// <summary>
        /// Builds one outer table with three rows: the grey "Progresso" cell, the bar, and the
        /// legend. The bar is a one-row table of six columns whose widths are the status shares of
        /// 500 points, each cell filled with the matching colour. When every share is NaN, the grey
        /// placeholder replaces the bar.
        /// </summary>
        private void CriarBarraDeProgressoCursos(Document document, PerfilDTO dados)
        {
            var BAR_WIDTH = _tamanhoPadraoTabelas; ;
            var BAR_HEIGHT = _tamanhoPadraoAlturaBarraDeProgresso;

            // The order must match PROGRESS and the legend: to start, in progress, completed,
            // failed, failed by deadline, absent. The two failure states share the red.
            var COLORS = new[] {
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corAzul),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corLaranja),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corVerde),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corVermelho),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corVermelho),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corAmarelo)
            };

            // Each share is count / total × 500. The float cast makes it a float division. For
            // example, counts 2, 1, 1, 0, 0, 0 give total 4 and widths 250, 125, 125, 0, 0, 0.
            // When all six counts are 0, each share is 0/0, which is NaN.
            var PROGRESS = new[] {
                (((float)dados.CursosStatus.QuantidadeCursosAIniciar/ (dados.CursosStatus.QuantidadeCursosAIniciar+dados.CursosStatus.QuantidadeCursosEmAndamento + dados.CursosStatus.QuantidadeCursosConcluidos + dados.CursosStatus.QuantidadeCursosReprovado + dados.CursosStatus.QuantiadeCursosReprovadoPorPrazo + dados.CursosStatus.QuantidadeCursosFaltou)) * BAR_WIDTH),
                (((float)dados.CursosStatus.QuantidadeCursosEmAndamento/ (dados.CursosStatus.QuantidadeCursosAIniciar+dados.CursosStatus.QuantidadeCursosEmAndamento + dados.CursosStatus.QuantidadeCursosConcluidos + dados.CursosStatus.QuantidadeCursosReprovado + dados.CursosStatus.QuantiadeCursosReprovadoPorPrazo + dados.CursosStatus.QuantidadeCursosFaltou)) * BAR_WIDTH),
                (((float)dados.CursosStatus.QuantidadeCursosConcluidos/ (dados.CursosStatus.QuantidadeCursosAIniciar+dados.CursosStatus.QuantidadeCursosEmAndamento + dados.CursosStatus.QuantidadeCursosConcluidos + dados.CursosStatus.QuantidadeCursosReprovado + dados.CursosStatus.QuantiadeCursosReprovadoPorPrazo + dados.CursosStatus.QuantidadeCursosFaltou)) * BAR_WIDTH),
                (((float)dados.CursosStatus.QuantidadeCursosReprovado/ (dados.CursosStatus.QuantidadeCursosAIniciar+dados.CursosStatus.QuantidadeCursosEmAndamento + dados.CursosStatus.QuantidadeCursosConcluidos + dados.CursosStatus.QuantidadeCursosReprovado + dados.CursosStatus.QuantiadeCursosReprovadoPorPrazo + dados.CursosStatus.QuantidadeCursosFaltou)) * BAR_WIDTH),
                (((float)dados.CursosStatus.QuantiadeCursosReprovadoPorPrazo/ (dados.CursosStatus.QuantidadeCursosAIniciar+dados.CursosStatus.QuantidadeCursosEmAndamento + dados.CursosStatus.QuantidadeCursosConcluidos + dados.CursosStatus.QuantidadeCursosReprovado + dados.CursosStatus.QuantiadeCursosReprovadoPorPrazo + dados.CursosStatus.QuantidadeCursosFaltou)) * BAR_WIDTH),
                (((float)dados.CursosStatus.QuantidadeCursosFaltou/ (dados.CursosStatus.QuantidadeCursosAIniciar+dados.CursosStatus.QuantidadeCursosEmAndamento + dados.CursosStatus.QuantidadeCursosConcluidos + dados.CursosStatus.QuantidadeCursosReprovado + dados.CursosStatus.QuantiadeCursosReprovadoPorPrazo + dados.CursosStatus.QuantidadeCursosFaltou)) * BAR_WIDTH)
            };
            var legendaFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", 10, false);

            PdfPTable table = new PdfPTable(1);
            table.TotalWidth = _tamanhoPadraoTabelas;
            table.DefaultCell.Border = Rectangle.NO_BORDER;
            table.DefaultCell.Padding = 2;
            table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
            table.LockedWidth = true;
            table.SpacingBefore = 10;
            table.SpacingAfter = 10;

            var oneColumnFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho12, false);
            PdfPCell cell = _geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Progresso", oneColumnFont), _corFundo, false);
            table.AddCell(cell);

            // All shares are NaN only in the all-zero case above, and then the grey placeholder
            // bar is used instead of the coloured one.
            if (!PROGRESS.All(item => float.IsNaN(item)))
            {
                PdfPTable barTable = new PdfPTable(6);
                // The shares serve as relative widths. SetWidths throws unless their count equals
                // the table's six columns.
                barTable.SetWidths(PROGRESS);
                barTable.TotalWidth = _tamanhoPadraoTabelas;
                barTable.DefaultCell.Border = Rectangle.NO_BORDER;
                barTable.DefaultCell.Padding = 2;
                barTable.LockedWidth = true;
                barTable.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                barTable.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
                // One cell per colour fills the single row. Six colours for six columns keep the
                // row complete, so iTextSharp draws it.
                foreach (var color in COLORS)
                {
                    // The empty phrase leaves only the background colour visible, and FixedHeight
                    // sets the thickness of the bar.
                    var cellTab = _geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(string.Empty, oneColumnFont), color, false);
                    cellTab.FixedHeight = BAR_HEIGHT;
                    barTable.AddCell(cellTab);
                }
                // Added as a nested table, so the outer table's DefaultCell (no border, padding 2)
                // wraps it.
                table.AddCell(barTable);
            }
            else
            {
                var progressoVazioTable = ObtenhaTabelaProgressoVazia(BAR_HEIGHT, oneColumnFont);
                table.AddCell(progressoVazioTable);
            }

            // The legend counts come from the same CursosStatus fields as the shares, so the
            // printed numbers agree with the bar widths.
            PdfPTable legendas = this.ObtenhaLegendaProgressoCursos(dados, legendaFont);
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(legendas, null));
            document.Add(table);
        }

        /// <summary>
        /// Placeholder for a section with no counts: a single full-width grey cell at the given bar
        /// height, so the layout is the same whether a section is empty or filled.
        /// </summary>
        private PdfPTable ObtenhaTabelaProgressoVazia(float barHeight, Font normalFont)
        {
            var COLORS = new[] {
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corCinza)
            };

            // One width entry for the single column, as SetWidths requires a count equal to the
            // columns.
            var PROGRESS = new[] {
                _tamanhoPadraoTabelas
            };

            PdfPTable barTable = new PdfPTable(1);
            barTable.SetWidths(PROGRESS);
            barTable.TotalWidth = _tamanhoPadraoTabelas;
            barTable.DefaultCell.Border = Rectangle.NO_BORDER;
            barTable.DefaultCell.Padding = 2;
            barTable.LockedWidth = true;
            barTable.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            barTable.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;

            var cellTab = _geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(string.Empty, normalFont), COLORS.First(), false);
            cellTab.FixedHeight = barHeight;
            barTable.AddCell(cellTab);

            return barTable;
        }

        /// <summary>
        /// Six legend entries in a six-column table, so they fit in one row of about 83 points each
        /// (500 / 6), in the same order and colours as the course bar. Each label reads "count -
        /// status".
        /// </summary>
        private PdfPTable ObtenhaLegendaProgressoCursos(PerfilDTO dados, Font fonte)
        {
            PdfPTable table = new PdfPTable(6);
            table.TotalWidth = _tamanhoPadraoTabelas;
            table.DefaultCell.Border = Rectangle.NO_BORDER;
            table.DefaultCell.Padding = 2;
            table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_JUSTIFIED;
            table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_JUSTIFIED;
            table.LockedWidth = true;
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corAzul), String.Format("{0} - A Iniciar", dados.CursosStatus.QuantidadeCursosAIniciar)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corLaranja), String.Format("{0} - Em Andamento", dados.CursosStatus.QuantidadeCursosEmAndamento)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corVerde), String.Format("{0} - Concluído", dados.CursosStatus.QuantidadeCursosConcluidos)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corVermelho), String.Format("{0} - Reprovado", dados.CursosStatus.QuantidadeCursosReprovado)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corVermelho), String.Format("{0} - Reprovado por prazo", dados.CursosStatus.QuantiadeCursosReprovadoPorPrazo)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corAmarelo), String.Format("{0} - Faltou", dados.CursosStatus.QuantidadeCursosFaltou)));
            return table;
        }

        /// <summary>
        /// Builds one legend entry as a two-column table at 100% of its cell: a small colour
        /// swatch, then the label. The widths 10:90 give the swatch a tenth of the entry, about 8
        /// points in an 83-point course legend cell.
        /// </summary>
        private PdfPTable ObtenhaIconeELegenda(BaseColor statusColor, string texto)
        {
            var fonte = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", 8, false);
            PdfPTable iconTextTable = new PdfPTable(2)
            {
                WidthPercentage = 100
            };
            iconTextTable.DefaultCell.Border = Rectangle.NO_BORDER;
            iconTextTable.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_MIDDLE;
            iconTextTable.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            iconTextTable.SetWidths(new float[] { 10, 90 });

            PdfPCell iconCell = new PdfPCell();
            iconCell.FixedHeight = 5;
            iconCell.FixedHeight = 5;
            iconCell.BorderWidth = 0;
            iconCell.Padding = 0;
            iconCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            iconCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;

            // The swatch is a one-cell table locked to 5 points wide, with a 5-point fixed height,
            // filled with the status colour and outlined in black, nested inside the icon cell.
            PdfPTable innerColorBarTable = new PdfPTable(1);
            innerColorBarTable.DefaultCell.Border = Rectangle.NO_BORDER;
            innerColorBarTable.TotalWidth = 5;
            innerColorBarTable.LockedWidth = true;
            PdfPCell colorCell = new PdfPCell();
            colorCell.FixedHeight = 5;
            colorCell.BorderWidth = 1;
            colorCell.BackgroundColor = statusColor;
            colorCell.BorderColor = PdfBaseColor.Black;
            colorCell.Padding = 0;
            innerColorBarTable.AddCell(colorCell);
            iconCell.AddElement(innerColorBarTable);

            // The label uses an 8-point font created here, in a borderless cell centred vertically
            // beside the swatch.
            PdfPCell textCell = new PdfPCell(_geradorPdfItextSharp.ObtenhaParagrafo(texto, fonte));
            textCell.Border = Rectangle.NO_BORDER;
            textCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;

            iconTextTable.AddCell(iconCell);
            iconTextTable.AddCell(textCell);

            return iconTextTable;
        }

        /// <summary>
        /// Same layout as the course bar, with three shares read from TrilhasStatus: to start, in
        /// progress, completed. For example, 1, 0, 3 give total 4 and widths 125, 0, 375, and all
        /// zeros make every share NaN, which selects the placeholder. This outer table sets only
        /// SpacingBefore.
        /// </summary>
        private void CriarBarraDeProgressoTrilhas(Document document, PerfilDTO dados)
        {
            var BAR_WIDTH = _tamanhoPadraoTabelas;
            var BAR_HEIGHT = _tamanhoPadraoAlturaBarraDeProgresso;

            var COLORS = new[] {
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corAzul),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corLaranja),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corVerde),
            };

            var PROGRESS = new[] {
                (((float)dados.TrilhasStatus.QuantidadeCursosAIniciar/ (dados.TrilhasStatus.QuantidadeCursosAIniciar+dados.TrilhasStatus.QuantidadeCursosEmAndamento +dados.TrilhasStatus.QuantidadeCursosConcluidos)) * BAR_WIDTH),
                (((float)dados.TrilhasStatus.QuantidadeCursosEmAndamento/ (dados.TrilhasStatus.QuantidadeCursosAIniciar+dados.TrilhasStatus.QuantidadeCursosEmAndamento + dados.TrilhasStatus.QuantidadeCursosConcluidos)) * BAR_WIDTH),
                (((float)dados.TrilhasStatus.QuantidadeCursosConcluidos/ (dados.TrilhasStatus.QuantidadeCursosAIniciar+dados.TrilhasStatus.QuantidadeCursosEmAndamento + dados.TrilhasStatus.QuantidadeCursosConcluidos)) * BAR_WIDTH)
            };

            PdfPTable table = new PdfPTable(1);
            table.TotalWidth = _tamanhoPadraoTabelas;
            table.DefaultCell.Border = Rectangle.NO_BORDER;
            table.DefaultCell.Padding = 2;
            table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
            table.LockedWidth = true;
            table.SpacingBefore = 10;

            var normalFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho12, false);
            PdfPCell cell = _geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Progresso", normalFont), _corFundo, false);
            table.AddCell(cell);

            if (!PROGRESS.All(item => float.IsNaN(item)))
            {

                // Three columns to match the three shares and the three colours.
                PdfPTable barTable = new PdfPTable(3);
                barTable.SetWidths(PROGRESS);
                barTable.TotalWidth = _tamanhoPadraoTabelas;
                barTable.DefaultCell.Border = Rectangle.NO_BORDER;
                barTable.DefaultCell.Padding = 2;
                barTable.LockedWidth = true;
                barTable.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                barTable.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
                foreach (var color in COLORS)
                {
                    var cellTab = _geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(string.Empty, normalFont), color, false);
                    cellTab.FixedHeight = BAR_HEIGHT;
                    barTable.AddCell(cellTab);
                }
                table.AddCell(barTable);
            }
            else
            {
                var progressoVazioTable = ObtenhaTabelaProgressoVazia(BAR_HEIGHT, normalFont);
                table.AddCell(progressoVazioTable);
            }


            var legendaFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", 10, false);
            PdfPTable legendas = ObtenhaLegendaTabelaProgressoTrilhas(dados, legendaFont);
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(legendas));
            document.Add(table);
        }

        /// <summary>
        /// Three legend entries in one row, about 167 points each, in the same colours as the trail
        /// bar.
        /// </summary>
        private PdfPTable ObtenhaLegendaTabelaProgressoTrilhas(PerfilDTO dados, Font fonte)
        {
            PdfPTable table = new PdfPTable(3)
            {
                TotalWidth = _tamanhoPadraoTabelas
            };
            table.DefaultCell.Border = Rectangle.NO_BORDER;
            table.DefaultCell.Padding = 2;
            table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_JUSTIFIED;
            table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_JUSTIFIED;
            table.LockedWidth = true;
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corAzul), String.Format("{0} - A Iniciar", dados.TrilhasStatus.QuantidadeCursosAIniciar)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corLaranja), String.Format("{0} - Em Andamento", dados.TrilhasStatus.QuantidadeCursosEmAndamento)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corVerde), String.Format("{0} - Concluído", dados.TrilhasStatus.QuantidadeCursosConcluidos)));
            return table;
        }

        /// <summary>
        /// Two-part bar from ConteudosStatus, to start in blue and completed in green, with the
        /// same title row, placeholder rule and legend layout as the other bars.
        /// </summary>
        private void CriarBarraDeProgressoConteudos(Document document, PerfilDTO dados)
        {
            var BARRA_LARGURA = _tamanhoPadraoTabelas;
            var BARRA_ALTURA = _tamanhoPadraoAlturaBarraDeProgresso;

            var COLOR_CONSTANTS = new[] {
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corAzul),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corVerde)
            };

            // There are two shares, to-start and completed, of the content total. For example, 3
            // and 1 give 375 and 125. The order must match COLOR_CONSTANTS.
            var PROGRESSO_BARRA = new[] {
                (((float)dados.ConteudosStatus.QuantidadeAIniciar/ (dados.ConteudosStatus.QuantidadeAIniciar+dados.ConteudosStatus.QuantidadeConcluidos)) * BARRA_LARGURA),
                (((float)dados.ConteudosStatus.QuantidadeConcluidos/ (dados.ConteudosStatus.QuantidadeAIniciar+dados.ConteudosStatus.QuantidadeConcluidos)) * BARRA_LARGURA)
            };

            PdfPTable table = new PdfPTable(1);
            table.TotalWidth = _tamanhoPadraoTabelas;
            table.DefaultCell.Border = Rectangle.NO_BORDER;
            table.DefaultCell.Padding = 2;
            table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
            table.LockedWidth = true;
            table.SpacingAfter = 10;
            table.SpacingBefore = 10;

            var normalFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho12, false);
            PdfPCell progressoTitleCell = _geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Progresso", normalFont), _corFundo, false);
            table.AddCell(progressoTitleCell);

            if (!PROGRESSO_BARRA.All(item => float.IsNaN(item)))
            {
                // Two columns for the two shares. SetWidths rejects any other count.
                PdfPTable barTable = new PdfPTable(2);
                barTable.SetWidths(PROGRESSO_BARRA);
                barTable.TotalWidth = _tamanhoPadraoTabelas;
                barTable.DefaultCell.Border = Rectangle.NO_BORDER;
                barTable.DefaultCell.Padding = 2;
                barTable.LockedWidth = true;
                barTable.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                barTable.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
                foreach (var color in COLOR_CONSTANTS)
                {
                    var cellTab = _geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(string.Empty, normalFont), color, false);
                    cellTab.FixedHeight = BARRA_ALTURA;
                    barTable.AddCell(cellTab);
                }
                table.AddCell(barTable);
            }
            else
            {
                var progressoVazioTable = ObtenhaTabelaProgressoVazia(BARRA_ALTURA, normalFont);
                table.AddCell(progressoVazioTable);
            }

            var legendaFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", 10, false);
            PdfPTable legendas = ObtenhaLegendaTabelaProgressoConteudos(dados, legendaFont);
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(legendas));
            document.Add(table);
        }

        /// <summary>
        /// Two legend entries in one row, 250 points each, using the same colours as the contents
        /// bar.
        /// </summary>
        private PdfPTable ObtenhaLegendaTabelaProgressoConteudos(PerfilDTO dados, Font fonte)
        {
            PdfPTable table = new PdfPTable(2)
            {
                TotalWidth = _tamanhoPadraoTabelas
            };
            table.DefaultCell.Border = Rectangle.NO_BORDER;
            table.DefaultCell.Padding = 2;
            table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_JUSTIFIED;
            table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_JUSTIFIED;
            table.LockedWidth = true;
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corAzul), String.Format("{0} - A Iniciar", dados.ConteudosStatus.QuantidadeAIniciar)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corVerde), String.Format("{0} - Concluído", dados.ConteudosStatus.QuantidadeConcluidos)));
            return table;
        }

        /// <summary>
        /// Eight-part bar from CursosExtraCurricularesStatus. Unlike the other bars, the total is
        /// summed once into totalCursos and reused by every share.
        /// </summary>
        private void CriarBarraDeProgressoCursoExtracurricular(Document document, PerfilDTO dados)
        {

            var BARRA_LARGURA = _tamanhoPadraoTabelas;
            var BARRA_ALTURA = _tamanhoPadraoAlturaBarraDeProgresso;

            // Colour order: absent blue, in progress orange, approved green, failed and withdrawn
            // red, locked, no grade and cancelled yellow.
            var COLOR_CONSTANTS = new[] {
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corAzul),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corLaranja),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corVerde),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corVermelho),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corVermelho),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corAmarelo),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corAmarelo),
                _geradorPdfItextSharp.ConverteHexParaBaseColor(_corAmarelo)
            };
            // Integer sum of the eight counts. For example, 1 absent and 3 approved with the rest
            // 0 give total 4, so shares of 125 and 375 and zeros elsewhere. A total of 0 makes
            // every share 0f / 0, which is NaN and selects the grey placeholder.
            var totalCursos = dados.CursosExtraCurricularesStatus.QuantidadeCursosAusente + dados.CursosExtraCurricularesStatus.QuantidadeCursosEmAndamento+
                              dados.CursosExtraCurricularesStatus.QuantidadeCursosAprovado + dados.CursosExtraCurricularesStatus.QuantidadeCursosReprovado +
                              dados.CursosExtraCurricularesStatus.QuantidadeCursosDesistente + dados.CursosExtraCurricularesStatus.QuantidadeCursosTrancado +
                              dados.CursosExtraCurricularesStatus.QuantidadeCursosSemConceito + dados.CursosExtraCurricularesStatus.QuantidadeCursosCancelado;

            // The order must match COLOR_CONSTANTS and the legend entries. Cell i takes colour i,
            // and SetWidths needs exactly 8 entries for the 8-column barTable.
            var PROGRESSO_BARRA = new[] {
                (((float)dados.CursosExtraCurricularesStatus.QuantidadeCursosAusente/ totalCursos) * BARRA_LARGURA),
                (((float)dados.CursosExtraCurricularesStatus.QuantidadeCursosEmAndamento/ totalCursos) * BARRA_LARGURA),
                (((float)dados.CursosExtraCurricularesStatus.QuantidadeCursosAprovado/ totalCursos) * BARRA_LARGURA),
                (((float)dados.CursosExtraCurricularesStatus.QuantidadeCursosReprovado/ totalCursos) * BARRA_LARGURA),
                (((float)dados.CursosExtraCurricularesStatus.QuantidadeCursosDesistente/ totalCursos) * BARRA_LARGURA),
                (((float)dados.CursosExtraCurricularesStatus.QuantidadeCursosTrancado/ totalCursos) * BARRA_LARGURA),
                (((float)dados.CursosExtraCurricularesStatus.QuantidadeCursosSemConceito/ totalCursos) * BARRA_LARGURA),
                (((float)dados.CursosExtraCurricularesStatus.QuantidadeCursosCancelado/ totalCursos) * BARRA_LARGURA)
            };

            PdfPTable table = new PdfPTable(1);
            table.TotalWidth = _tamanhoPadraoTabelas;
            table.DefaultCell.Border = Rectangle.NO_BORDER;
            table.DefaultCell.Padding = 2;
            table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
            table.LockedWidth = true;
            table.SpacingAfter = 10;
            table.SpacingBefore = 10;

            var progressoTitleFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", _fonteTamanho12, false);
            var legendaFont = _geradorPdfItextSharp.ObtenhaFontePersonalizada("PT Sans", 10, false);

            PdfPCell progressoTitleCell = _geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase("Progresso", progressoTitleFont), _corFundo, false);
            table.AddCell(progressoTitleCell);

            if (!PROGRESSO_BARRA.All(item => float.IsNaN(item)))
            {
                // Eight columns for the eight shares and the eight colours.
                PdfPTable barTable = new PdfPTable(8);
                barTable.SetWidths(PROGRESSO_BARRA);
                barTable.TotalWidth = _tamanhoPadraoTabelas;
                barTable.DefaultCell.Border = Rectangle.NO_BORDER;
                barTable.DefaultCell.Padding = 2;
                barTable.LockedWidth = true;
                barTable.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                barTable.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
                foreach (var color in COLOR_CONSTANTS)
                {
                    var cellTab = _geradorPdfItextSharp.ObtenhaCelula(_geradorPdfItextSharp.ObtenhaFrase(string.Empty, progressoTitleFont), color, false);
                    cellTab.FixedHeight = BARRA_ALTURA;
                    barTable.AddCell(cellTab);
                }
                table.AddCell(barTable);
            }
            else
            {
                var progressoVazioTable = ObtenhaTabelaProgressoVazia(BARRA_ALTURA, progressoTitleFont);
                table.AddCell(progressoVazioTable);
            }

            // The legend becomes the last row of the outer table, below the bar or the
            // placeholder.
            PdfPTable legendas = this.ObtenhaLegendaProgressoCursosExtraCurriculares(dados, legendaFont);
            table.AddCell(_geradorPdfItextSharp.ObtenhaCelula(legendas));
            document.Add(table);
        }

        /// <summary>
        /// The eight legend entries go into two columns, so they fill four rows. Their order and
        /// colours match COLOR_CONSTANTS.
        /// </summary>
        private PdfPTable ObtenhaLegendaProgressoCursosExtraCurriculares(PerfilDTO dados, Font fonte)
        {
            PdfPTable table = new PdfPTable(2)
            {
                TotalWidth = _tamanhoPadraoTabelas
            };
            table.DefaultCell.Border = Rectangle.NO_BORDER;
            table.DefaultCell.Padding = 2;
            table.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_LEFT;
            table.LockedWidth = true;
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corAzul), String.Format("{0} - Ausente", dados.CursosExtraCurricularesStatus.QuantidadeCursosAusente)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corLaranja), String.Format("{0} - Em Andamento", dados.CursosExtraCurricularesStatus.QuantidadeCursosEmAndamento)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corVerde), String.Format("{0} - Aprovado", dados.CursosExtraCurricularesStatus.QuantidadeCursosAprovado)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corVermelho), String.Format("{0} - Reprovado", dados.CursosExtraCurricularesStatus.QuantidadeCursosReprovado)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corVermelho), String.Format("{0} - Desistente", dados.CursosExtraCurricularesStatus.QuantidadeCursosDesistente)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corAmarelo), String.Format("{0} - Trancado", dados.CursosExtraCurricularesStatus.QuantidadeCursosTrancado)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corAmarelo), String.Format("{0} - Sem Conceito", dados.CursosExtraCurricularesStatus.QuantidadeCursosSemConceito)));
            table.AddCell(this.ObtenhaIconeELegenda(_geradorPdfItextSharp.ConverteHexParaBaseColor(_corAmarelo), String.Format("{0} - Cancelado", dados.CursosExtraCurricularesStatus.QuantidadeCursosCancelado)));
            return table;
        }
    }
}
