/*
 * Contract converting a TOrigem into a TDestino, given optional extra arguments.
 */
namespace br.ixvanor.produto.core.infra.Mappers
{
    public interface IMapeamento<TOrigem, TDestino>
    {
        TDestino Mapear(TOrigem origem, params object[] parametros);
    }
}
