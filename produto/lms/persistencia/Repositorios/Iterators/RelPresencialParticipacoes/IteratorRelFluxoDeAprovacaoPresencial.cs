using System.Collections.Generic;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao;
using br.ixvanor.produto.lms.dominio.ObjetosValor.RelCursoPresencial;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.DAO.RelFluxoDeAprovacao;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelPresencialParticipacoes
{
    /// <summary>
    /// Walks the enrolment requests of the approval flow one at a time.
    /// </summary>
    public class IteratorRelFluxoDeAprovacaoPresencial
    {
        private readonly ParametrosRelCursoPresencial _parametros;
        private readonly bool _cancelamentos;
        private IEnumerator<DadosRelFluxoAprovacaoDTO> _solicitacoes;

        public IteratorRelFluxoDeAprovacaoPresencial(ParametrosRelCursoPresencial parametros) : this(parametros, false)
        {
        }

        /// <summary>
        /// Walks the cancellation requests instead when cancelamentos is true.
        /// </summary>
        protected IteratorRelFluxoDeAprovacaoPresencial(ParametrosRelCursoPresencial parametros, bool cancelamentos)
        {
            _parametros = parametros;
            _cancelamentos = cancelamentos;
        }

        /// <summary>
        /// The next request, or null after the last one. The requests are read on the first call.
        /// </summary>
        public DadosRelFluxoAprovacaoDTO ObtenhaProximo()
        {
            if (_solicitacoes == null)
            {
                _solicitacoes = ConsultaRelFluxoDeAprovacaoPresencial.Obtenha(_parametros, _cancelamentos).GetEnumerator();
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
