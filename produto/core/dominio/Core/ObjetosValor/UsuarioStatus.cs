namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// The state of a user's account.
    /// </summary>
    public enum UsuarioStatus
    {
        Ativo = 1,
        Inativo = 2,
        Bloqueado = 3,
        Demitido = 4,
        SemConfirmacao = 5,
        ForaDeTempoDeAcesso = 6,
        SuporteEadcon = 7,
        TrocaDeSenhaNecessaria = 8
    }
}
