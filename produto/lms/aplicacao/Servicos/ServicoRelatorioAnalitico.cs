using System;
using br.ixvanor.produto.core.dominio.DTO;
using br.ixvanor.produto.lms.contrato.Servicos;
using br.ixvanor.produto.lms.dominio.DTO.RelatorioAnalitico;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoRelatorioAnalitico : IServicoRelatorioAnalitico
    {
        private readonly RepositorioRelatorioAnalitico _repositorioRelatorioAnalitico;

        public ServicoRelatorioAnalitico(RepositorioRelatorioAnalitico repositorioRelatorioAnalitico)
        {
            _repositorioRelatorioAnalitico = repositorioRelatorioAnalitico;
        }

        public RelatorioAnaliticoDTO GereRelatorio(FiltrosRelatorioAnaliticoDTO filtros)
        {
            throw new NotImplementedException("Reports: RelatorioAnalitico, RelatorioLevantamentoNecessidade, RelatorioPrevistoRealizado (J5, J20, J21)");
        }
    }
}
