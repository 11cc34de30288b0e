using System;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.ValueObject;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline;
using br.ixvanor.produto.lms.dominio.Enums;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Builds the course rows for the export, kept to the current language and to each chosen
        /// filter; a filter that is empty lets every row through. Returns a query that has not run
        /// yet, so callers can still add to it before it reaches the database.
        /// </summary>
        private IQueryable<IRelatorioCursoOnlineCursos> ObterDadosDosCursos()
        {
            // The origin and target-audience tests are subqueries over all online courses, matched
            // to the row by IdCurso; a row passes when its course has at least one of the chosen
            // ids. The filters are combined with AND, so with courses {5} and origins {2} only
            // course 5, and only if it has origin 2, remains.
            var query = _repositorioRelatorioCursoOnlineCursos.ObterTodosLazy()
                .Where(relatorioCursoOnlineCursos =>
                    //Idioma
                    (relatorioCursoOnlineCursos.IdIdioma == _idiomaCorrente.Id) &&

                    ((!_filtros.Cursos.Any()) || _filtros.Cursos.Contains(relatorioCursoOnlineCursos.IdCurso)) &&

                    //Filtrando por curso origem
                    (!_filtros.Origens.Any() || _repositorioCursoOnline.ObterTodosLazy()
                                                                       .SelectMany(curso => curso.Origens, (curso, origem) => new {curso, origem})
                                                                       .Where(cursoOrigem => (cursoOrigem.curso.Id == relatorioCursoOnlineCursos.IdCurso) && _filtros.Origens.Contains(cursoOrigem.origem.Id))
                                                                       .Select(cursoOrigem => cursoOrigem.origem)
                                                                       .Any()) &&

                    //Filtrando por indicado para
                    (!_filtros.PublicosAlvo.Any() || _repositorioCursoOnline.ObterTodosLazy()
                                                                            .SelectMany(curso => curso.IndicadoPara, (curso, indicadoPara) => new {curso, indicadoPara})
                                                                            .Where(cursoPublico => (cursoPublico.curso.Id == relatorioCursoOnlineCursos.IdCurso) && _filtros.PublicosAlvo.Contains(cursoPublico.indicadoPara.Id))
                                                                            .Select(cursoPublico => cursoPublico.indicadoPara)
                                                                            .Any()));
            return query;
        }
    }
}
