/*
 * Serves IServicoDespesaTurma, the interface that ServicoComunicadosLMS and ServicoDespesa hold,
 * by reading a class's expense rows and enrolment count from RepositorioDespesaTurma.
 */
using System;
using System.Linq;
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
            // The class's expenses shared among those enrolled (all of it when nobody is), in the
            // currency of its expenses.
            var despesas = _repositorioDespesaTurma.ListarPorTurma(idTurma);
            var matriculados = _repositorioDespesaTurma.ObterQuantidadeDeMatriculados(idTurma);
            return new DespesaTurmaDTO
            {
                SiglaMoedaOficia = despesas.Select(d => d.SiglaMoeda).FirstOrDefault(s => !string.IsNullOrEmpty(s)),
                Valor = despesas.Sum(d => d.Valor) / (matriculados > 0 ? matriculados : 1)
            };
        }
    }
}
