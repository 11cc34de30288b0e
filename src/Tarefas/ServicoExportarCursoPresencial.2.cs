using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Interfaces.Infra.Fabricas;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Enumeradores.Arquivo;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.infra.Extensao;
using br.ixvanor.produto.core.infra.Fabricas;
using br.ixvanor.produto.geradorderelatorios.Extensao;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Fabrica.Excel.CursoPresencial.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoPresencial;
using br.ixvanor.produto.lms.dominio.Repositorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Returns the rows for the trainings sheet that pass every filter in the DTO, read from
        /// the course report repository and materialized into a list.
        /// </summary>
        private IEnumerable<IRelatorioCursoPresencialCursos> ObterDadosDosCursosAbaTreinamentos(FiltrosRelatorioCursosDTO filtros)
        {
            // An empty audience, course or origin list imposes no restriction. A null date bound
            // is skipped, and set bounds are inclusive. An audience matches when the course's
            // consolidated hierarchy contains any selected audience's hierarchy. The last
            // condition looks at every row of the same course: at least one needs a schedule date
            // within the bounds, or a video lesson date. A video lesson date meets the lower bound
            // just by being present and meets the upper bound when it is on or before it.
            return _repositorioRelatorioCursoPresencialCursos.ObterTodosLazy()
                .Where(registro => (!filtros.PublicosAlvo.Any() || _repositorioPublicoAlvo.ObterTodosLazy().Where(publicoAlvo => filtros.PublicosAlvo.Contains(publicoAlvo.Id)).Select(publicoAlvo => publicoAlvo.Hierarquia).Any(x => registro.HierarquiaConsolidadaDoCurso.Contains(x)))
                     && (!filtros.Cursos.Any() || filtros.Cursos.Contains(registro.IdCurso))
                     && (!filtros.Origens.Any() || filtros.Origens.Contains(registro.IdOrigemDoCurso))
                     && (filtros.DataRealiazacaoDe == null || registro.DataDoRegistro >= filtros.DataRealiazacaoDe)
                     && (filtros.DataRealiazacaoAte == null || registro.DataDoRegistro <= filtros.DataRealiazacaoAte)
                     && _repositorioRelatorioCursoPresencialCursos.ObterTodosLazy()
                         .Where(registro1 => registro1.IdCurso == registro.IdCurso)
                         .Any(x => (filtros.DataRealiazacaoDe == null
                                    || (x.DataDaAgenda != null && x.DataDaAgenda >= filtros.DataRealiazacaoDe || x.DataDeCriacaoDaVideoAula != null))
                                   && (filtros.DataRealiazacaoAte == null
                                    || (x.DataDaAgenda != null && x.DataDaAgenda <= filtros.DataRealiazacaoAte || x.DataDeCriacaoDaVideoAula != null && x.DataDeCriacaoDaVideoAula <= filtros.DataRealiazacaoAte))))
                .ToList();
        }
    }
}
