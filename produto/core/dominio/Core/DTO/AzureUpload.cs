/*
 * Result of an Azure upload request: a success flag, a message and a file name.
 */
namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    public class AzureUpload
    {
        public bool Sucesso { get; set; }
        public string Mensagem { get; set; }
        public string NomeDoArquivo { get; set; }
    }
}
