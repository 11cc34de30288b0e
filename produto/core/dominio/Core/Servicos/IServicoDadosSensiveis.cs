namespace br.ixvanor.produto.core.dominio.Core.Servicos
{
    /// <summary>
    /// The handling of users' sensitive data; the learning path reports hand it to their CSV
    /// exporters.
    /// </summary>
    public interface IServicoDadosSensiveis
    {
    }
}
