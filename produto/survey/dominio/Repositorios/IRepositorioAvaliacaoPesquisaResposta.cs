namespace br.ixvanor.produto.survey.dominio.Repositorios
{
    /// <summary>
    /// The survey answers; the participation report hands it on to its orchestrator.
    /// </summary>
    public interface IRepositorioAvaliacaoPesquisaResposta
    {
    }
}
