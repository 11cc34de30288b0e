using System;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao;
using br.ixvanor.produto.lms.dominio.ObjetosValor.RelCursoPresencial;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelFluxoDeCancelamento
{
    /// <summary>
    /// Walks the cancellation requests of the approval flow one at a time.
    /// </summary>
    public class IteratorRelFluxoDeAprovacaoPresencialCancelamento
    {
        private readonly ParametrosRelCursoPresencial _parametros;

        public IteratorRelFluxoDeAprovacaoPresencialCancelamento(ParametrosRelCursoPresencial parametros)
        {
            _parametros = parametros;
        }

        /// <summary>
        /// The next request, or null after the last one.
        /// </summary>
        public DadosRelFluxoAprovacaoDTO ObtenhaProximo()
        {
            throw new NotImplementedException("Reports: CursosPresencial (both exporters, three views) and FluxoDeAprovacaoPresencial (J6, J8)");
        }

        public void FinalizeIterator()
        {
            throw new NotImplementedException("Reports: CursosPresencial (both exporters, three views) and FluxoDeAprovacaoPresencial (J6, J8)");
        }
    }
}
