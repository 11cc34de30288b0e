/*
 * Declares PipelineHandler, a class with no members of its own.
 */
namespace br.ixvanor.produto.core.infra.Search.Filter
{
    public class PipelineHandler
    {
    }
}
