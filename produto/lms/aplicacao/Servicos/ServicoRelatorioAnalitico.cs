/*
 * Produces the analytic report as CSV bytes. GereRelatorio writes the header and then one line for
 * each row that RepositorioRelatorioAnalitico.ObterLinhas returns for the filters, through a
 * StreamWriter into a MemoryStream, and cuts that stream into blocks as it grows. EscreverLinha
 * joins a row's fields with ';' and ends it with CRLF, and Campo quotes any field that would break
 * that layout.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using br.ixvanor.produto.core.dominio.DTO;
using br.ixvanor.produto.lms.contrato.Servicos;
using br.ixvanor.produto.lms.dominio.DTO.RelatorioAnalitico;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoRelatorioAnalitico : IServicoRelatorioAnalitico
    {
        /// <summary>
        /// Size from which the file is handed over in consecutive blocks rather than whole.
        /// </summary>
        public const int TamanhoDoBloco = 1024 * 1024;
        public const string Extensao = ".csv";
        private const string Separador = ";";

        /// <summary>
        /// Twelve column titles, in the same order as the twelve values GereRelatorio builds for
        /// each row. Adding or moving a column means changing both lists together.
        /// </summary>
        private static readonly string[] Cabecalho =
        {
            "Id Plano", "Plano", "Id Item do Plano", "Item do Plano", "Id Curso", "Curso", "Tipo do Curso",
            "Matrícula", "Nome", "Login", "E-mail", "Situação no Curso"
        };

        private readonly RepositorioRelatorioAnalitico _repositorioRelatorioAnalitico;

        public ServicoRelatorioAnalitico(RepositorioRelatorioAnalitico repositorioRelatorioAnalitico)
        {
            _repositorioRelatorioAnalitico = repositorioRelatorioAnalitico;
        }

        /// <summary>
        /// A CSV file (UTF-8, ';'-separated, header on the first line, one line per row): whole in
        /// Dados, or cut at line ends into blocks of at least TamanhoDoBloco bytes in DadosEmBlocos.
        /// </summary>
        public RelatorioAnaliticoDTO GereRelatorio(FiltrosRelatorioAnaliticoDTO filtros)
        {
            var blocos = new List<byte[]>();
            // UTF8Encoding(true) makes the writer emit a byte-order mark only once, before its
            // first bytes. So only the first block, or the single Dados array, starts with it.
            using (var memoria = new MemoryStream())
            using (var escritor = new StreamWriter(memoria, new UTF8Encoding(true)))
            {
                EscreverLinha(escritor, Cabecalho);
                foreach (var linha in _repositorioRelatorioAnalitico.ObterLinhas(filtros))
                {
                    EscreverLinha(escritor, new object[]
                    {
                        linha.IdPAT, linha.TituloPAT, linha.IdPATLNT, linha.TituloPATLNT, linha.IdCurso, linha.TituloCurso,
                        linha.TipoCurso, linha.Matricula, linha.Nome, linha.Login, linha.Email, linha.Status
                    });
                    // Flushing after every line moves the buffered characters into memoria, so its
                    // Length is current and a cut always falls at a line end.
                    escritor.Flush();
                    if (memoria.Length >= TamanhoDoBloco)
                    {
                        // With 1,048,576 as the threshold, a 2.5 MB report gives blocks of just
                        // over 1 MB, just over 1 MB and the rest. SetLength(0) empties the stream
                        // and also moves its position back to 0.
                        blocos.Add(memoria.ToArray());
                        memoria.SetLength(0);
                    }
                }
                escritor.Flush();
                // Leftover bytes become a final block only when a cut has already happened;
                // otherwise the whole file is still in memoria.
                if (blocos.Any() && memoria.Length > 0)
                {
                    blocos.Add(memoria.ToArray());
                }
                // A single block, which happens when the last row reached the threshold exactly,
                // or no block at all goes into Dados. An empty repository result still yields a
                // file with only the header.
                return blocos.Count > 1
                    ? new RelatorioAnaliticoDTO { DadosEmBlocos = blocos, Extensao = Extensao }
                    : new RelatorioAnaliticoDTO { Dados = blocos.Any() ? blocos[0] : memoria.ToArray(), Extensao = Extensao };
            }
        }

        private static void EscreverLinha(TextWriter escritor, IEnumerable<object> valores)
        {
            escritor.Write(string.Join(Separador, valores.Select(valor => Campo(valor == null ? "" : valor.ToString()))));
            escritor.Write("\r\n");
        }

        private static string Campo(string valor)
        {
            // A field holding ';', a quote, CR or LF is wrapped in quotes with its inner quotes
            // doubled, so a;"b" becomes "a;""b""".
            return valor.IndexOfAny(new[] { ';', '"', '\r', '\n' }) >= 0 ? "\"" + valor.Replace("\"", "\"\"") + "\"" : valor;
        }
    }
}
