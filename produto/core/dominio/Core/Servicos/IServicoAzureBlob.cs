/*
 * Stores files in Azure Blob storage, whole or in chunks, uploads files read from local paths,
 * checks a client's container, and returns a download link by id or the service endpoint.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.DTO;

namespace br.ixvanor.produto.core.dominio.Core.Servicos
{
    public interface IServicoAzureBlob
    {
        AzureUpload SalvarArquivoBlobAzure(byte[] arquivo, string extensao);
        AzureUpload SalvarArquivoEmBlocosBlobAzure(IEnumerable<byte[]> dadosEmBlocos, string extensao);
        List<string> LerArquivosEEnviarParaAzure(List<string> caminhosDosArquivos);
        void TestarContainerCliente(string cliente);
        AzureDownload ObtenhaLinkDeArquivoBlobAzure(string id);
        string RetornaEndPoint();
    }
}
