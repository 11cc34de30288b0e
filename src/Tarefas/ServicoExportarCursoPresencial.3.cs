using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoPresencial;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        private IEnumerable<IRelatorioCursoPresencialUsuarios> ObterDadosDosUsuariosAbaTreinamentos(FiltrosRelatorioCursosDTO filtros)
        {

            // Cast to int? so Contains can match the nullable department and unit ids on each
            // record. An empty list means no filter.
            var departamentos = filtros.Departamentos.Select(x => (int?)x).ToList();
            var unidades = filtros.Unidades.Select(x => (int?)x).ToList();

            // Only records whose IdUsuario belongs to this set of users the logged-in manager may
            // see are kept.
            var usuarios = _servicoUsuariosQueOUsuarioPodeVerLms.ObterQueryDosUsuariosQueOGestorLogadoPodeVer(filtros);

            // Each filter is skipped when its value is empty, zero or null, and ToList runs the
            // whole query at once.
            var acoes = (from usuario in usuarios
                         from registro in _repositorioRelatorioCursoPresencialUsuarios.ObterTodosLazy()
                         where (!filtros.Cursos.Any() || filtros.Cursos.Contains(registro.IdCurso))
                               && (filtros.IdEmpresa == 0 || registro.IdEmpresa == (int?)filtros.IdEmpresa)
                               && (!departamentos.Any() || departamentos.Contains(registro.IdDepartamento))
                               && (!unidades.Any() || unidades.Contains(registro.IdUnidade))
                               && (!filtros.PublicosAlvo.Any() || _repositorioPublicoAlvo.ObterTodosLazy()
                                       .Where(publicoAlvo => filtros.PublicosAlvo.Contains(publicoAlvo.Id))
                                       .Select(publicoAlvo => publicoAlvo.Hierarquia)
                                       .Any(x => registro.HierarquiaConsolidadaDoCurso.Contains(x)))
                               && (!filtros.Origens.Any() || filtros.Origens.Contains(registro.IdOrigemDoCurso))
                               && (filtros.DataRealiazacaoDe == null || registro.DataDoRegistro >= filtros.DataRealiazacaoDe)
                               && (filtros.DataRealiazacaoAte == null || registro.DataDoRegistro <= filtros.DataRealiazacaoAte)
                               && (!filtros.SomenteUltimaRodada || (filtros.SomenteUltimaRodada == true && registro.EhHistorico == false))
                               && registro.IdUsuario == usuario.Id
                         select registro).ToList();

            // The date bounds are applied again, this time in memory on the list already loaded.
            if (filtros.DataRealiazacaoDe != default)
            {
                acoes = acoes.Where(registro => registro.DataDoRegistro >= filtros.DataRealiazacaoDe).ToList();
            }

            if (filtros.DataRealiazacaoAte != default)
            {
                acoes = acoes.Where(registro => registro.DataDoRegistro <= filtros.DataRealiazacaoAte).ToList();
            }

            return acoes;
        }
    }
}
