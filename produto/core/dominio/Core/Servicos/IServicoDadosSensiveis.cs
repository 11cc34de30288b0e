namespace br.ixvanor.produto.core.dominio.Core.Servicos
{
    /// <summary>
    /// The handling of users' sensitive data; the learning path reports hand it to their CSV
    /// exporters.
    /// </summary>
    public interface IServicoDadosSensiveis
    {
        /// <summary>
        /// The value as a report may show it: when the setting OcultarDadosSensiveis is "true",
        /// every letter and digit but the last two become '*' (punctuation stays); otherwise the
        /// value itself.
        /// </summary>
        string Mascarar(string valor);
    }
}
