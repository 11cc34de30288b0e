using br.ixvanor.produto.lms.dominio.ObjetosValor.RelCursoPresencial;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelPresencialParticipacoes;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelFluxoDeCancelamento
{
    /// <summary>
    /// Walks the cancellation requests of the approval flow one at a time.
    /// </summary>
    public class IteratorRelFluxoDeAprovacaoPresencialCancelamento : IteratorRelFluxoDeAprovacaoPresencial
    {
        public IteratorRelFluxoDeAprovacaoPresencialCancelamento(ParametrosRelCursoPresencial parametros) : base(parametros, true)
        {
        }
    }
}
