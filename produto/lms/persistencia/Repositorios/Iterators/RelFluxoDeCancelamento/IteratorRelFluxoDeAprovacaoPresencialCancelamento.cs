using System.Collections.Generic;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao;
using br.ixvanor.produto.lms.dominio.ObjetosValor.RelCursoPresencial;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.DAO.RelFluxoDeAprovacao;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelFluxoDeCancelamento
{
    /// <summary>
    /// Walks the cancellation requests of the approval flow one at a time.
    /// </summary>
    public class IteratorRelFluxoDeAprovacaoPresencialCancelamento
    {
        private readonly ParametrosRelCursoPresencial _parametros;
        private IEnumerator<DadosRelFluxoAprovacaoDTO> _solicitacoes;

        public IteratorRelFluxoDeAprovacaoPresencialCancelamento(ParametrosRelCursoPresencial parametros)
        {
            _parametros = parametros;
        }

        /// <summary>
        /// The next request, or null after the last one. The requests are read on the first call.
        /// </summary>
        public DadosRelFluxoAprovacaoDTO ObtenhaProximo()
        {
            if (_solicitacoes == null)
            {
                _solicitacoes = ConsultaRelFluxoDeAprovacaoPresencial.Obtenha(_parametros, true).GetEnumerator();
            }
            return _solicitacoes.MoveNext() ? _solicitacoes.Current : null;
        }

        public void FinalizeIterator()
        {
            _solicitacoes?.Dispose();
            _solicitacoes = null;
        }
    }
}
