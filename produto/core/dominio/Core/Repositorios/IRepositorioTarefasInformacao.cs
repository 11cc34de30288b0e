namespace br.ixvanor.produto.core.dominio.Core.Repositorios
{
    public interface IRepositorioTarefasInformacao
    {
    }
}
