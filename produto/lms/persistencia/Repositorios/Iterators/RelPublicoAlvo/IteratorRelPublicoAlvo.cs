using System;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelPublicoAlvo;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelPublicoAlvo
{
    /// <summary>
    /// Walks the target audiences of the target audience report one at a time.
    /// </summary>
    public class IteratorRelPublicoAlvo
    {
        private readonly FiltrosRelatorioPublicoAlvoDTO _filtros;

        public IteratorRelPublicoAlvo(FiltrosRelatorioPublicoAlvoDTO filtros)
        {
            _filtros = filtros;
        }

        /// <summary>
        /// The next target audience, or null after the last one.
        /// </summary>
        public DadosRelPublicoAlvoDTO ObtenhaProximo()
        {
            throw new NotImplementedException("Reports: RelatorioPlanoTreinamento, RelatorioPublicoAlvo, RelatorioVinculoConteudos (J22, J24, J23)");
        }

        public void FinalizeIterator()
        {
            throw new NotImplementedException("Reports: RelatorioPlanoTreinamento, RelatorioPublicoAlvo, RelatorioVinculoConteudos (J22, J24, J23)");
        }
    }
}
