namespace br.ixvanor.produto.lms.contrato.InterfacesDeServicos
{
    /// <summary>
    /// The expense types; the investment report receives it but calls nothing on it yet.
    /// </summary>
    public interface IServicoDespesa
    {
    }
}
