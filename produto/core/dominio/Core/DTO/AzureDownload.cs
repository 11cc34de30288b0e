/*
 * Result of an Azure download request: a success flag, a message and a download URL.
 */
namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    public class AzureDownload
    {
        public bool Sucesso { get; set; }
        public string Mensagem { get; set; }
        public string UrlDownload { get; set; }
    }
}
