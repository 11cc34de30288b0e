using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace br.ixvanor.produto.lms.aplicacao.Utilitarios
{
    /// <summary>
    /// Temporary export files, kept in folders under a base directory.
    /// </summary>
    public class ArquivosUtil
    {
        private readonly string _diretorioBase;

        public ArquivosUtil(string diretorioBase)
        {
            _diretorioBase = diretorioBase;
        }

        /// <summary>
        /// Creates the user's temporary PDF export folder and returns the path of the file named by
        /// the pattern, whose {0} is the user id.
        /// </summary>
        public string CrieDiretorioDeArquivosTemporarioExportacaoPDF(int idUsuario, string padraoNomeArquivo)
        {
            var diretorio = ObtenhaDiretorioDeArquivosTemporarioExportacaoPDF(idUsuario);
            Directory.CreateDirectory(diretorio);
            return Path.Combine(diretorio, string.Format(padraoNomeArquivo, idUsuario));
        }

        public void RemovaDiretorioDeArquivosTemporarioExportacaoPDF(int idUsuario)
        {
            var diretorio = ObtenhaDiretorioDeArquivosTemporarioExportacaoPDF(idUsuario);
            if (Directory.Exists(diretorio))
            {
                Directory.Delete(diretorio, true);
            }
        }

        private string ObtenhaDiretorioDeArquivosTemporarioExportacaoPDF(int idUsuario)
        {
            return Path.Combine(_diretorioBase, "Arquivos", "Temp", "ExportacaoPDF", idUsuario.ToString());
        }

        /// <summary>
        /// Copies the template into the user's temporary folder under the name given by the
        /// pattern, whose {0} is the user id, and returns the copy's content in memory, so the
        /// caller can dispose it and the copy's folder can be removed.
        /// </summary>
        public Stream ObtenhaCopiaDoTemplate(int idUsuario, string padraoNomeArquivo, string caminhoTemplate)
        {
            var diretorio = ObtenhaDiretorioDeArquivosTemporario(idUsuario);
            Directory.CreateDirectory(diretorio);
            var destino = Path.Combine(diretorio, string.Format(padraoNomeArquivo, idUsuario));
            File.Copy(caminhoTemplate, destino, true);
            return new MemoryStream(File.ReadAllBytes(destino));
        }

        public void RemovaDiretorioDeArquivosTemporario(int idUsuario)
        {
            var diretorio = ObtenhaDiretorioDeArquivosTemporario(idUsuario);
            if (Directory.Exists(diretorio))
            {
                Directory.Delete(diretorio, true);
            }
        }

        /// <summary>
        /// A table of the given number of text columns, named Coluna_0, Coluna_1...
        /// </summary>
        public DataTable ObtenhaDataTable(int colunas)
        {
            var tabela = new DataTable();
            for (var coluna = 0; coluna < colunas; coluna++)
            {
                tabela.Columns.Add($"Coluna_{coluna}", typeof(string));
            }

            return tabela;
        }

        /// <summary>
        /// Adds one row per line of the CSV file (fields separated by ';', UTF-8); fields beyond
        /// the table's columns are dropped.
        /// </summary>
        public void CarregaCSVParaDataTable(string caminhoCsv, DataTable tabela)
        {
            foreach (var linha in File.ReadLines(caminhoCsv, Encoding.UTF8))
            {
                var campos = linha.Split(';').Take(tabela.Columns.Count).Cast<object>().ToArray();
                tabela.Rows.Add(campos);
            }
        }

        private string ObtenhaDiretorioDeArquivosTemporario(int idUsuario)
        {
            return Path.Combine(_diretorioBase, "Arquivos", "Temp", idUsuario.ToString());
        }
    }
}
