namespace br.ixvanor.produto.core.aplicacao.Servicos.Interfaces
{
    /// <summary>
    /// The users' QR codes; the user base report receives it but calls nothing on it yet.
    /// </summary>
    public interface IServicoQRCode
    {
    }
}
