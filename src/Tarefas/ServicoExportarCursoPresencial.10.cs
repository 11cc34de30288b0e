using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoPresencial;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
         /// <summary>
         /// Returns in-person participation records for users the logged-in manager may see; each
         /// record appears once per matching user, since the join below matches on user Id.
         /// </summary>
         private IEnumerable<IRelatorioCursoPresencialUsuarios> ObterDadosDosUsuariosAbaParticipacaoPresencial(FiltrosRelatorioCursosDTO filtros)
         {
             // Filter ids are lifted to int? so Contains can compare against the nullable
             // department and unit ids on the record.
             List<int?> departamentos = filtros.Departamentos.Select(x => (int?)x).ToList();
             List<int?> unidades = filtros.Unidades.Select(x => (int?)x).ToList();
             var usuarios = _servicoUsuariosQueOUsuarioPodeVerLms.ObterQueryDosUsuariosQueOGestorLogadoPodeVer(filtros);


             // Cross join of visible users and all records, narrowed to matching user Id by the
             // Where below; the whole expression stays a query until ToList.
             var registrosFormulariosUsuarios = from usuario in usuarios
                                                from registro in _repositorioRelatorioCursoPresencialUsuarios.ObterTodosLazy()
                                                select new { usuario, registro };
             
             // Each empty or zero filter means "no restriction"; a target-audience match means any
             // selected audience's hierarchy is contained in the course's consolidated hierarchy.
             registrosFormulariosUsuarios = registrosFormulariosUsuarios.Where(
               item =>
               (filtros.IdEmpresa == 0 || item.registro.IdEmpresa == filtros.IdEmpresa) &&
               (departamentos.Any() == false || departamentos.Contains(item.registro.IdDepartamento)) && (unidades.Any() == false || unidades.Contains(item.registro.IdUnidade)) && 
               (filtros.PublicosAlvo.Any() == false || _repositorioPublicoAlvo.ObterTodosLazy().Where((publicoAlvo => filtros.PublicosAlvo.Contains(publicoAlvo.Id))).Select((publicoAlvo => publicoAlvo.Hierarquia)).Any(x => item.registro.HierarquiaConsolidadaDoCurso.Contains(x))) && 
               (filtros.Cursos.Any() == false || filtros.Cursos.Contains(item.registro.IdCurso)) && (filtros.Origens.Any() == false || filtros.Origens.Contains(item.registro.IdOrigemDoCurso)) &&
               (filtros.DataRealiazacaoDe == null || item.registro.DataDoRegistro >= filtros.DataRealiazacaoDe) &&
               (filtros.DataRealiazacaoAte == null || item.registro.DataDoRegistro <= filtros.DataRealiazacaoAte) &&
               item.usuario.Id == item.registro.IdUsuario);

             // ToList executes the query here.
             var retorno = registrosFormulariosUsuarios.Select(item => item.registro).ToList();

             if (filtros.DataRealiazacaoDe != null)
             {
                 retorno = retorno.Where(x => x.DataDoRegistro >= filtros.DataRealiazacaoDe).ToList();
             }
             if (filtros.DataRealiazacaoAte != null)
             {
                 retorno = retorno.Where(x => x.DataDoRegistro <= filtros.DataRealiazacaoAte).ToList();
             }

             return retorno;
         }
    }
}
