using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline.Sintetico;
using br.ixvanor.produto.lms.dominio.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelatorioCursoOnlineCursos : IRepositorioRelatorioCursoOnlineCursos
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioRelatorioCursoOnlineCursos(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IQueryable<IRelatorioCursoOnlineCursos> ObterTodosLazy()
        {
            throw new NotImplementedException("Report: CursosOnline, all views and the chunked path (J7)");
        }

        public List<string> RetornaDepartamentoNiveis()
        {
            throw new NotImplementedException("Report: CursosOnline, all views and the chunked path (J7)");
        }

        public IEnumerable<RelatorioCursoOnlineTreinamentoDTO> ObterDadosTreinamento(FiltrosRelatorioCursosDTO filtros, int tipoPeriodo)
        {
            throw new NotImplementedException("Report: CursosOnline, all views and the chunked path (J7)");
        }

        public IEnumerable<RelatorioCursoOnlineTurmaDTO> ObterDadosTurma(FiltrosRelatorioCursosDTO filtros, int tipoPeriodo)
        {
            throw new NotImplementedException("Report: CursosOnline, all views and the chunked path (J7)");
        }

        public IEnumerable<RelatorioCursoOnlineUsuarioDTO> ObterDados(FiltrosRelatorioCursosDTO filtros, int tipoPeriodo)
        {
            throw new NotImplementedException("Report: CursosOnline, all views and the chunked path (J7)");
        }
    }
}
