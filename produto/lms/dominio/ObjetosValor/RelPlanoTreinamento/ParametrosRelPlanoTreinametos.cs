namespace br.ixvanor.produto.lms.dominio.ObjetosValor.RelPlanoTreinamento
{
    /// <summary>
    /// The parameters of the training plan report, sent as the task's JSON.
    /// </summary>
    public class ParametrosRelPlanoTreinametos
    {
        public int IdUsuarioLogado { get; set; }

        /// <summary>
        /// The training plan (PAT) wanted; 0: every plan.
        /// </summary>
        public int IdPAT { get; set; }
    }
}
