/*
 * Uploads byte arrays, staged blocks or local files to Azure Blob storage and issues time-limited
 * read links. Every path goes through ObterCliente, which parses the connection string on each
 * call, and ObterContainer, so no storage object is cached between calls. Each upload returns the
 * generated blob name, which is the id ObtenhaLinkDeArquivoBlobAzure expects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    /// <summary>
    /// Stores the generated files in Azure Blob storage (setting AzureConnection), in the container
    /// of the client (setting Cliente), each under a new unique name.
    /// </summary>
    public class ServicoAzureBlob : IServicoAzureBlob
    {
        /// <summary>
        /// A link expires one hour after it is issued, computed in UTC.
        /// </summary>
        private static readonly TimeSpan ValidadeDoLink = TimeSpan.FromHours(1);

        public AzureUpload SalvarArquivoBlobAzure(byte[] arquivo, string extensao)
        {
            var blob = NovoBlob(extensao);
            blob.UploadFromByteArray(arquivo, 0, arquivo.Length);
            return new AzureUpload { Sucesso = true, Mensagem = "OK", NomeDoArquivo = blob.Name };
        }

        public AzureUpload SalvarArquivoEmBlocosBlobAzure(IEnumerable<byte[]> dadosEmBlocos, string extensao)
        {
            var blob = NovoBlob(extensao);
            var idsDosBlocos = new List<string>();
            foreach (var bloco in dadosEmBlocos)
            {
                // Each id is the running index padded to six digits, e.g. block 12 becomes
                // '000012', then UTF-8 and Base64 encoded; Azure requires all block ids of one
                // blob to have the same length, which the padding keeps.
                var idDoBloco = Convert.ToBase64String(Encoding.UTF8.GetBytes(idsDosBlocos.Count.ToString("d6")));
                using (var conteudo = new MemoryStream(bloco))
                {
                    blob.PutBlock(idDoBloco, conteudo, null);
                }
                idsDosBlocos.Add(idDoBloco);
            }
            // Staged blocks stay invisible until this commit, which orders them as they were read.
            blob.PutBlockList(idsDosBlocos);
            return new AzureUpload { Sucesso = true, Mensagem = "OK", NomeDoArquivo = blob.Name };
        }

        public List<string> LerArquivosEEnviarParaAzure(List<string> caminhosDosArquivos)
        {
            // ToList runs every upload at once; an unreadable file stops the loop and leaves
            // earlier uploads stored. GetExtension keeps the leading dot, so 'a.pdf' yields
            // '<guid>.pdf'.
            return caminhosDosArquivos
                .Select(caminho => SalvarArquivoBlobAzure(File.ReadAllBytes(caminho), Path.GetExtension(caminho)).NomeDoArquivo)
                .ToList();
        }

        public void TestarContainerCliente(string cliente)
        {
            // Lowercased because Azure container names must be lowercase; an existing container is
            // left as is.
            ObterCliente().GetContainerReference(cliente.ToLowerInvariant()).CreateIfNotExists();
        }

        public AzureDownload ObtenhaLinkDeArquivoBlobAzure(string id)
        {
            var blob = ObterContainer().GetBlockBlobReference(id);
            if (!blob.Exists())
            {
                return new AzureDownload { Sucesso = false, Mensagem = "Arquivo não encontrado: " + id };
            }
            var politica = new SharedAccessBlobPolicy
            {
                Permissions = SharedAccessBlobPermissions.Read,
                SharedAccessExpiryTime = DateTimeOffset.UtcNow.Add(ValidadeDoLink)
            };
            // A missing blob gets a failed result rather than an exception; otherwise the
            // signature query string is appended to the URI to form a read-only link.
            return new AzureDownload { Sucesso = true, Mensagem = "OK", UrlDownload = blob.Uri + blob.GetSharedAccessSignature(politica) };
        }

        public string RetornaEndPoint()
        {
            return CloudStorageAccount.Parse(Configuracoes.AzureConnection).BlobEndpoint.ToString();
        }

        private CloudBlockBlob NovoBlob(string extensao)
        {
            return ObterContainer().GetBlockBlobReference(Guid.NewGuid().ToString("N") + extensao);
        }

        private CloudBlobContainer ObterContainer()
        {
            var container = ObterCliente().GetContainerReference(Configuracoes.Cliente.ToLowerInvariant());
            // Runs on every call, so each upload or link lookup first asks storage to ensure the
            // container exists.
            container.CreateIfNotExists();
            return container;
        }

        private static CloudBlobClient ObterCliente()
        {
            return CloudStorageAccount.Parse(Configuracoes.AzureConnection).CreateCloudBlobClient();
        }
    }
}
