using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoIdioma : IServicoIdioma
    {
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public ServicoIdioma(IRepositorioIdioma repositorioIdioma, IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _repositorioIdioma = repositorioIdioma;
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IIdioma ObterIdiomaCorrente()
        {
            throw new NotImplementedException("Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)");
        }

        public IIdioma ObterIdiomaPadrao()
        {
            throw new NotImplementedException("Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)");
        }

        public IIdioma ObterPorId(int id)
        {
            throw new NotImplementedException("Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)");
        }

        public IEnumerable<IIdioma> ObterTodos()
        {
            throw new NotImplementedException("Reports: RelatorioPlanoTreinamento, RelatorioPublicoAlvo, RelatorioVinculoConteudos (J22, J24, J23)");
        }
    }
}
