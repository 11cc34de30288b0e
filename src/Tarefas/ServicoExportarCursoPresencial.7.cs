using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.enumerador.TipoDeFuncionalidade;
using br.ixvanor.produto.core.infra.Extensoes;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Repositorios.Interfaces.Relatorios.CursoPresencial;
using OfficeOpenXml;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.Comum;
using br.ixvanor.produto.core.infra.Utils;
using br.ixvanor.produto.lms.dominio.DTO;
using br.ixvanor.produto.lms.aplicacao.DTO.Relatorios.CursoPresencial;
using System;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Returns the in-person attendance records, limited to users the logged-in manager may
        /// see, and narrowed by the report filters.
        /// </summary>
        private IEnumerable<IRelatorioCursoPresencialUsuarios> ObterDadosDosUsuariosAbaTurmas(FiltrosRelatorioCursosDTO filtros)
        {
            // Casting to int? lets Contains compare against the nullable department and unit ids
            // on each record.
            var departamentos = filtros.Departamentos.Select(x => (int?)x).ToList();
            var unidades = filtros.Unidades.Select(x => (int?)x).ToList();

            var queryUsuariosPermitidosAoGestor =
               _servicoUsuariosQueOUsuarioPodeVerLms.ObterQueryDosUsuariosQueOGestorLogadoPodeVer(filtros);

            // Pairs each visible user with every record, and keeps only the pairs where the
            // record's IdUsuario matches the user. An IdEmpresa of 0 and any empty list mean no
            // restriction on that field. A record passes the audience filter when its course
            // hierarchy contains the hierarchy string of any selected audience.
            var query = queryUsuariosPermitidosAoGestor.SelectMany(usuario => _repositorioRelatorioCursoPresencialUsuarios.ObterTodosLazy(),
                (usuario, registro) => new
                {
                    usuario = usuario,
                    registro = registro
                }).Where(item => filtros.IdEmpresa == 0 || item.registro.IdEmpresa == (int?)filtros.IdEmpresa)
 .Where(item => !departamentos.Any() || departamentos.Contains(item.registro.IdDepartamento)).Where(item => !unidades.Any() || unidades.Contains(item.registro.IdUnidade)).Where(item => !filtros.PublicosAlvo.Any() || _repositorioPublicoAlvo.ObterTodosLazy().Where<br.ixvanor.produto.core.dominio.Core.Entidades.PublicoAlvo>(publicoAlvo => filtros.PublicosAlvo.Contains(publicoAlvo.Id)).Select<br.ixvanor.produto.core.dominio.Core.Entidades.PublicoAlvo, string>(publicoAlvo => publicoAlvo.Hierarquia).Any<string>(x => item.registro.HierarquiaConsolidadaDoCurso.Contains(x))).Where(item => !filtros.Cursos.Any() || filtros.Cursos.Contains(item.registro.IdCurso)).Where(item => !filtros.Origens.Any() || filtros.Origens.Contains(item.registro.IdOrigemDoCurso))
 .Where(item => filtros.DataRealiazacaoDe == null || item.registro.DataDoRegistro >= filtros.DataRealiazacaoDe)
.Where(item => filtros.DataRealiazacaoAte == null || item.registro.DataDoRegistro <= filtros.DataRealiazacaoAte)
                .Where(item => item.registro.IdUsuario == item.usuario.Id)
                .Select(item => item.registro);

            // The query runs here, and the date checks below then operate on the loaded list.
            var registros = query.ToList();

            // Both date bounds are inclusive, and a null bound leaves that side of the range open.
            if (filtros.DataRealiazacaoDe != null)
            {
                registros = registros.Where(registro => filtros.DataRealiazacaoDe <= registro.DataDoRegistro).ToList();
            }

            if (filtros.DataRealiazacaoAte != null)
            {
                registros = registros.Where(registro => filtros.DataRealiazacaoAte >= registro.DataDoRegistro).ToList();
            }

            return registros;
        }
    }
}
