namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// The access groups of a user, as one text.
    /// </summary>
    public class ConsultaUsuarioGruposDeAcessoDTO
    {
        public int IdUsuario { get; set; }
        public string GruposDeAcesso { get; set; }
    }
}
