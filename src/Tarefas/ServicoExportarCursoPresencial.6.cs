using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        private readonly IRepositorioRelatorioCursoPresencialCursos _repositorioRelatorioCursoPresencialCursos;

        /// <summary>
        /// Both date bounds are inclusive and either may be null.
        /// </summary>
        private IEnumerable<IRelatorioCursoPresencialCursos> ObterDadosDosCursosAbaTurmas(FiltrosRelatorioCursosDTO filtros)
        {
            var dados = _repositorioRelatorioCursoPresencialCursos.ObterTodosLazy();
            // Each filter list that is empty imposes no restriction. A record passes the audience
            // filter when its consolidated course hierarchy contains the hierarchy of any selected
            // audience. The last condition looks at every record of the same course and keeps the
            // course only if one has a non-null schedule date inside the range; with no range
            // bounds any record of the course qualifies.
            var resultado = dados.Where(registro => (!filtros.PublicosAlvo.Any() || _repositorioPublicoAlvo.ObterTodosLazy().Where(publicoAlvo => filtros.PublicosAlvo.Contains(publicoAlvo.Id)).Select(publicoAlvo => publicoAlvo.Hierarquia).Any(x => registro.HierarquiaConsolidadaDoCurso.Contains(x)))
                                  && (!filtros.Cursos.Any() || filtros.Cursos.Contains(registro.IdCurso))
                                  && (!filtros.Origens.Any() || filtros.Origens.Contains(registro.IdOrigemDoCurso))
                                  && (filtros.DataRealiazacaoDe == null || registro.DataDoRegistro >= filtros.DataRealiazacaoDe)
                                  && (filtros.DataRealiazacaoAte == null || registro.DataDoRegistro <= filtros.DataRealiazacaoAte)
                                  && _repositorioRelatorioCursoPresencialCursos.ObterTodosLazy().Where(registro1 => registro1.IdCurso == registro.IdCurso).Any(x => (filtros.DataRealiazacaoDe == null || (x.DataDaAgenda != null && x.DataDaAgenda >= filtros.DataRealiazacaoDe)) && (filtros.DataRealiazacaoAte == null || (x.DataDaAgenda != null && x.DataDaAgenda <= filtros.DataRealiazacaoAte))));

            // ToList runs the whole query once here, so the caller gets a fixed list and the
            // filter is not evaluated again on each enumeration.
            return resultado.ToList();
        }
    }
}
