namespace br.ixvanor.produto.survey.dominio.Repositorios
{
    /// <summary>
    /// The surveys; the participation report hands it on to its orchestrator.
    /// </summary>
    public interface IRepositorioAvaliacaoPesquisa
    {
    }
}
