/*
 * Holds only a text description of the lesson in an approval-flow row.
 */
namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao
{
    public class AulaFluxoAprovacaoDTO
    {
        public string Descricao { get; set; }
    }
}
