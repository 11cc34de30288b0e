namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    /// <summary>
    /// A user's place in the organisation: the company, and the leader's position above it.
    /// </summary>
    public interface IPosicao
    {
        int Id { get; }
        IEmpresa Empresa { get; }
        IPosicao PosicaoPai { get; }
        IUsuario Usuario { get; }
    }
}
