/*
 * Identifies a class by numeric id and text description.
 */
namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao
{
    public class TurmaFluxoAprovacaoDTO
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
