using System;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoDespesaTurma : IServicoDespesaTurma
    {
        private readonly RepositorioDespesaTurma _repositorioDespesaTurma;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly ServicoMoedaOficial _servicoMoedaOficial;

        public ServicoDespesaTurma(
            RepositorioDespesaTurma repositorioDespesaTurma,
            IRepositorioIdioma repositorioIdioma,
            ServicoMoedaOficial servicoMoedaOficial)
        {
            _repositorioDespesaTurma = repositorioDespesaTurma;
            _repositorioIdioma = repositorioIdioma;
            _servicoMoedaOficial = servicoMoedaOficial;
        }

        public DespesaTurmaDTO ObtenhaCustoPorTurmaEMoedaUtilizada(int idTurma)
        {
            throw new NotImplementedException("Reports: CursosPresencial (both exporters, three views) and FluxoDeAprovacaoPresencial (J6, J8)");
        }
    }
}
