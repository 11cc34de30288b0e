/*
 * Gives the portfolio report the user's extracurricular courses, already shaped for export.
 * ObtenhaCursosDoUsuario passes the user id straight to RepositorioCursoExtracurricular, which
 * does the formatting. The unit of work and the institution service are kept in readonly fields
 * alongside it.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.portifolio.persistencia.Repositorios;
using System.Collections.Generic;
using br.ixvanor.produto.portifolio.dominio.DTO.Portfolio;

namespace br.ixvanor.produto.portifolio.aplicacao.Servicos
{
    public class ServicoCursoExtracurricular
    {
        private readonly RepositorioCursoExtracurricular _repositorioCursoExtracurricular;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly ServicoInstituicaoExtracurricular _servicoInstituicaoExtracurricular;

        public ServicoCursoExtracurricular(
            RepositorioCursoExtracurricular repositorioCursoExtracurricular,
            IUnidadeDeTrabalho unidadeDeTrabalho,
            ServicoInstituicaoExtracurricular servicoInstituicaoExtracurricular)
        {
            _repositorioCursoExtracurricular = repositorioCursoExtracurricular;
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _servicoInstituicaoExtracurricular = servicoInstituicaoExtracurricular;
        }

        /// <summary>
        /// Returns a new list on each call, ordered by the day taken. Status is the raw recorded
        /// text, which the report normalizes before counting.
        /// </summary>
        public List<CursoExtracurricularExportacaoDTO> ObtenhaCursosDoUsuario(int idUsuario)
        {
            return _repositorioCursoExtracurricular.ObterPorUsuario(idUsuario);
        }
    }
}
