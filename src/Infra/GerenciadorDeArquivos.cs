/*
 * Keeps a per-instance working directory and the list of report files written into it, then hands
 * the results back as bytes or zip archives. The constructor creates a fresh GUID-named folder,
 * under the system temp path if it can, otherwise under Arquivos/Temp in the current directory.
 * Callers ask for a numbered .xlsx path, write the file there, register it, and then call one of
 * the three output methods. Both byte-returning methods delete the whole directory when they
 * finish. The batched zip method deletes it only when it fails.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace br.ixvanor.produto.geradorderelatorios.Infra
{
    public class GerenciadorDeArquivos
    {
        private string _diretorioDosArquivos;
        /// <summary>
        /// Registration order sets both the numbering of later paths and the order in which files
        /// are zipped; duplicates are kept.
        /// </summary>
        private List<FileInfo> _arquivosGerados = new List<FileInfo>();
        public GerenciadorDeArquivos()
        {
            _diretorioDosArquivos = ObtenhaDiretorioGeracao();
        }

        public string DiretorioDosArquivos
        {
            get { return _diretorioDosArquivos; }
        }

        public int TotalDeArquivosGerados
        {
            get { return _arquivosGerados.Count; }
        }

        public void AdicioneArquivoGerado(FileInfo arquivo)
        {
            _arquivosGerados.Add(arquivo);
        }

        public string ObtenhaCaminhoCompletoDoArquivo(string nomeDoArquivo)
        {
            // The number is the registered count plus one, padded to three digits: with two files
            // registered, "Relatorio" gives Relatorio003.xlsx. This method doesn't register the
            // path, so two calls before AdicioneArquivoGerado return the same path.
            return Path.Combine(DiretorioDosArquivos, nomeDoArquivo + (_arquivosGerados.Count + 1).ToString("000") + ".xlsx");
        }

        public byte[] ObtenhaArrayDeBytesDoPrimeiroArquivo()
        {
            try
            {
                // Only the first registered file is returned. With none registered, the index
                // throws, and the finally still deletes the directory and everything in it.
                return File.ReadAllBytes(_arquivosGerados[0].FullName);
            }
            finally
            {
                Directory.Delete(_diretorioDosArquivos, true);
            }
        }

        public byte[] ObtenhaBytesDosArquivosCompactados(string nomeDoArquivo)
        {
            try
            {
                var diretorioDestino = DiretorioDosArquivos;
                var nomeDoArquivoCompactado = nomeDoArquivo + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".zip";
                var caminhoArquivoCompactado = Path.Combine(diretorioDestino, nomeDoArquivoCompactado);
                // The zip is written inside the working directory, so it is read into memory
                // before the finally removes it along with the spreadsheets.
                using var conteudoZip = ZipFile.Create(caminhoArquivoCompactado);
                conteudoZip.BeginUpdate();                            
                // Each entry is stored under the file's bare name, without its folder path.
                _arquivosGerados.ForEach(xls => conteudoZip.Add(xls.FullName, xls.Name));
                conteudoZip.CommitUpdate();
                conteudoZip.Close();
                return File.ReadAllBytes(caminhoArquivoCompactado);
            }
            finally
            {
                Directory.Delete(DiretorioDosArquivos, true);
            }
        }

        public List<string> GerarArquivosCompactadosComControleDeErro(string nomeDoArquivo)
        {
            List<string> arquivosCompactados = new List<string>();
            bool erro = false;
            try
            {
                var diretorioDestino = DiretorioDosArquivos;


                // Files are split into batches of ten by index: 23 files give indexes 0–9, 10–19
                // and 20–22, so three archives. An empty list gives no archives and an empty
                // result.
                var arquivosDivididos = _arquivosGerados.Select((arquivo, indice) => new { arquivo, indice })
                       .GroupBy(x => x.indice / 10)
                       .Select(g => g.Select(x => x.arquivo).ToList())
                       .ToList();


                foreach (var arquivosDividido in arquivosDivididos)
                {

                    // The suffix is the archive count plus one, so batches are named _001, _002
                    // and so on. The timestamp is taken again for each batch.
                    var nomeDoArquivoCompactado = nomeDoArquivo + DateTime.Now.ToString("ddMMyyyyHHmmss") + "_" + (arquivosCompactados.Count + 1).ToString("000") + ".zip";
                    var caminhoArquivoCompactado = Path.Combine(diretorioDestino, nomeDoArquivoCompactado);
                    // Paths are recorded before writing. On success the archives stay on disk in
                    // the working directory and the caller must dispose of them; any failure
                    // deletes the directory and rethrows.
                    arquivosCompactados.Add(caminhoArquivoCompactado);
                    // The using declaration disposes each archive at the end of its loop pass,
                    // after the explicit Close.
                    using var conteudoZip = ZipFile.Create(caminhoArquivoCompactado);
                    conteudoZip.BeginUpdate();
                    arquivosDividido.ForEach(xls => conteudoZip.Add(xls.FullName, xls.Name));
                    conteudoZip.CommitUpdate();
                    conteudoZip.Close();
                }
                return arquivosCompactados;
            }
            catch (Exception)
            {
                erro = true;
                throw;
            }
            finally
            {
                if (erro)
                {
                    Directory.Delete(DiretorioDosArquivos, true);
                }
            }
        }

        

        private List<byte[]> LeiaArquivoEmBlocos(string caminhoArquivo, int tamanhoDoBloco)
        {
            List<byte[]> blocos = new List<byte[]>();
            using (System.IO.FileStream stream = new System.IO.FileStream(caminhoArquivo, FileMode.Open, FileAccess.Read))
            {
                // The buffer is reused for every read, so each chunk is copied into its own array
                // sized to the bytes actually read. A 25-byte file read in blocks of 10 gives 10,
                // 10 and 5. A block size of zero reads nothing and returns an empty list.
                byte[] buffer = new byte[tamanhoDoBloco];
                int bytesLidos = 0;
                while ((bytesLidos = stream.Read(buffer, 0, tamanhoDoBloco)) > 0)
                {
                    byte[] bloco = new byte[bytesLidos];
                    Array.Copy(buffer, bloco, bytesLidos);
                    blocos.Add(bloco);
                }
            }
            return blocos;
        }

        private string ObtenhaDiretorioGeracao()
        {
            // One GUID serves both locations, so the folder name is the same whichever attempt
            // succeeds.
            var nomeDoDiretorio = Guid.NewGuid().ToString();
            try
            {
                var diretorioTemporario = Path.GetTempPath();
                var diretorioDoTemp = Path.Combine(diretorioTemporario, nomeDoDiretorio);
                Directory.CreateDirectory(diretorioDoTemp);
                return diretorioDoTemp;
            }
            catch
            {
                // Não usar o diretório Temp
            }
            try
            {
                var diretorioDoServidor = Environment.CurrentDirectory;
                var diretorioDoSiteTemp = Path.Combine(diretorioDoServidor, "Arquivos", "Temp", nomeDoDiretorio);
                Directory.CreateDirectory(diretorioDoSiteTemp);
                return diretorioDoSiteTemp;
            }
            catch
            {
            }
            // Reached only when both directory creations failed; their exceptions are discarded.
            throw new Exception("Não foi possível obter o diretório para geração do arquivo do relatório curso online.");
        }
    }
}
