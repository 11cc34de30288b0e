namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// The access profile of a user.
    /// </summary>
    public enum Perfil
    {
        Usuario = 1,
        Administrador = 2,
        Gestor = 3,
        UsuarioExterno = 4,
        Consultor = 5
    }
}
