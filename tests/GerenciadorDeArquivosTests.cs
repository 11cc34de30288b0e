/*
 * Checks how the file manager packs registered files into zip archives, read back here with
 * SharpZipLib. GerenciadorCom writes numbered files through the manager's own path builder and
 * registers each one. One test expects batches of ten, in registration order, in archives with
 * numbered names. The other expects a single in-memory archive holding every file, with the
 * working folder removed afterwards.
 */
using System.IO;
using System.Linq;
using System.Text;
using br.ixvanor.produto.geradorderelatorios.Infra;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    public class GerenciadorDeArquivosTests
    {
        /// <summary>
        /// Each call with the same base name is expected to return the next numbered path. So
        /// iteration i writes "conteudo i" into the entry numbered i + 1, padded to three digits,
        /// and the assertions depend on that pairing.
        /// </summary>
        private static GerenciadorDeArquivos GerenciadorCom(int quantidadeDeArquivos)
        {
            var gerenciador = new GerenciadorDeArquivos();
            for (var i = 0; i < quantidadeDeArquivos; i++)
            {
                var caminho = gerenciador.ObtenhaCaminhoCompletoDoArquivo("Curso");
                File.WriteAllText(caminho, "conteudo " + i);
                gerenciador.AdicioneArquivoGerado(new FileInfo(caminho));
            }
            return gerenciador;
        }

        private static string[] NomesNoZip(string caminhoZip)
        {
            using (var zip = new ZipFile(caminhoZip))
            {
                return zip.Cast<ZipEntry>().Select(e => e.Name).ToArray();
            }
        }

        [Fact]
        public void LotesDeDezArquivosEmOrdemDeRegistro()
        {
            // 23 files are expected to split as 10, 10 and 3, giving three archives. The last
            // archive holds entries 021 to 023, and entry 023 carries the text written at i = 22.
            var gerenciador = GerenciadorCom(23);

            var zips = gerenciador.GerarArquivosCompactadosComControleDeErro("Rel");

            Assert.Equal(3, zips.Count);
            Assert.EndsWith("_001.zip", zips[0]);
            Assert.EndsWith("_003.zip", zips[2]);
            Assert.Equal(Enumerable.Range(1, 10).Select(i => $"Curso{i:000}.xlsx"), NomesNoZip(zips[0]));
            Assert.Equal(new[] { "Curso021.xlsx", "Curso022.xlsx", "Curso023.xlsx" }, NomesNoZip(zips[2]));
            using (var zip = new ZipFile(zips[2]))
            using (var leitor = new StreamReader(zip.GetInputStream(zip.GetEntry("Curso023.xlsx")), Encoding.UTF8))
            {
                Assert.Equal("conteudo 22", leitor.ReadToEnd());
            }
            // The batch call leaves the working folder in place, so the test removes it itself;
            // the single-archive call is expected to delete it on its own.
            Directory.Delete(gerenciador.DiretorioDosArquivos, true);
        }

        [Fact]
        public void ZipUnicoTrazTodosOsArquivosEApagaAPasta()
        {
            var gerenciador = GerenciadorCom(2);

            var bytes = gerenciador.ObtenhaBytesDosArquivosCompactados("Rel");

            var caminho = Path.GetTempFileName();
            File.WriteAllBytes(caminho, bytes);
            Assert.Equal(new[] { "Curso001.xlsx", "Curso002.xlsx" }, NomesNoZip(caminho));
            Assert.False(Directory.Exists(gerenciador.DiretorioDosArquivos));
            File.Delete(caminho);
        }
    }
}
