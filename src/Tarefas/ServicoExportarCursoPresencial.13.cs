using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.ModeloParaVisao;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.enumerador.Comunicacao.IntegracaoEmail;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoPresencial;
using br.ixvanor.produto.lms.dominio.Repositorios.Relatorios.CursoPresencial;
using Topshelf.Logging;
using br.ixvanor.produto.core.dominio.Core.Interfaces.Servicos;
using br.ixvanor.produto.lms.dominio.Interfaces.Servicos;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using System.Data.SqlClient;
using br.ixvanor.produto.core.dominio.Core.Extencoes;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.lms.dominio.Entidades.Servicos.PreTestes;
using br.ixvanor.produto.lms.dominio.FiltroDeConsulta;
using br.ixvanor.produto.lms.dominio.Interfaces.FabricaHierarquiaConsolidada;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Gathers the in-person course records of the users the logged-in manager may see,
        /// narrowed by every filter in the DTO. An empty list, a zero company id or a null date
        /// leaves that filter off.
        /// </summary>
        private IEnumerable<IRelatorioCursoPresencialUsuarios> ObterDadosDosUsuariosAbaParticipacaoVideo(FiltrosRelatorioCursosDTO filtros)
        {
            // Department and unit ids are cast to int? so Contains can compare them with the
            // nullable ids on the record.
            var departamentos = filtros.Departamentos.Select(x => (int?)x).ToList();
            var unidades = filtros.Unidades.Select(x => (int?)x).ToList();
            
            var queryUsuarios = _servicoUsuariosQueOUsuarioPodeVerLms.ObterQueryDosUsuariosQueOGestorLogadoPodeVer(filtros);
            
            // Each visible user is paired with their records through the usuario.Id ==
            // registro.IdUsuario condition, and the query runs once at ToList.
            var registros = (from usuario in queryUsuarios
                             from registro in _repositorioRelatorioCursoPresencialUsuarios.ObterTodosLazy()
                             where (filtros.IdEmpresa == 0 || registro.IdEmpresa == filtros.IdEmpresa)
                                   && (!departamentos.Any() || departamentos.Contains(registro.IdDepartamento))
                                   && (!unidades.Any() || unidades.Contains(registro.IdUnidade))
                                   && (!filtros.PublicosAlvo.Any() || _repositorioPublicoAlvo.ObterTodosLazy()
                                           .Where(publicoAlvo => filtros.PublicosAlvo.Contains(publicoAlvo.Id))
                                           .Select(publicoAlvo => publicoAlvo.Hierarquia)
                                           .Any(x => registro.HierarquiaConsolidadaDoCurso.Contains(x)))
                                   && (!filtros.Cursos.Any() || filtros.Cursos.Contains(registro.IdCurso))
                                   && (!filtros.Origens.Any() || filtros.Origens.Contains(registro.IdOrigemDoCurso))
                                   && (filtros.DataRealiazacaoDe == null || registro.DataDoRegistro >= filtros.DataRealiazacaoDe)
                                   && (filtros.DataRealiazacaoAte == null || registro.DataDoRegistro <= filtros.DataRealiazacaoAte)
                                   && usuario.Id == registro.IdUsuario
                             select registro).ToList();

            // The date bounds already set in the query are applied again in memory, so a record
            // outside the range never reaches the result.
            if (filtros.DataRealiazacaoDe != null)
            {
                // Both bounds are inclusive. A record dated exactly on DataRealiazacaoDe or
                // DataRealiazacaoAte is kept.
                registros = registros.Where(registro => registro.DataDoRegistro >= filtros.DataRealiazacaoDe).ToList();
            }
            
            if (filtros.DataRealiazacaoAte != null)
            {
                registros = registros.Where(registro => registro.DataDoRegistro <= filtros.DataRealiazacaoAte).ToList();
            }

            return registros;
        }
    }
}
