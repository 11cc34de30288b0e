namespace br.ixvanor.produto.lms.dominio.ObjetosValor.RelPlanoTreinamento
{
    /// <summary>
    /// The parameters of the training plan report, sent as the task's JSON.
    /// </summary>
    public class ParametrosRelPlanoTreinametos
    {
        public int IdUsuarioLogado { get; set; }
    }
}
