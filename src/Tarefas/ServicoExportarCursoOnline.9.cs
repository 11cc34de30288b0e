using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.ObjetosDeValor;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ContratoDeServicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Universais;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline;
using br.ixvanor.produto.lms.dominio.Servicos.Exportar;
using br.ixvanor.produto.portifolio.dominio.Entidades.Curso;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Linq;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Builds one query over the records of users the logged-in manager may see, narrowed by
        /// every filter in _filtros, and materialises it; company and completion-date filters are
        /// then applied in memory.
        /// </summary>
        private IEnumerable<IRelatorioCursoOnlineUsuarios> ObterRegistrosDosUsuarios()
        {
            #region Preenche Filtros

            // Cast to int? so Contains compares against the nullable IdDepartamento and IdUnidade
            // columns.
            var departamentos = _filtros.Departamentos.Select(x => (int?)x).ToList();
            var unidades = _filtros.Unidades.Select(x => (int?)x).ToList();
            // Deferred: this sequence of hierarchies is evaluated only when the user-audience
            // clause of the main query runs.
            var hierarquiasPublicoAlvoFiltro = _repositorioPublicoAlvo.ObterTodosOndeLazy(x => _filtros.PublicosAlvo.Contains(x.Id)).Select(x => x.Hierarquia);

            #endregion

            var usuarios = _servicoUsuariosQueOUsuarioPodeVer.ObterQueryDosUsuariosQueOGestorLogadoPodeVer(_filtros);
            var registrosDosUsuarios = _repositorioRelatorioCursoOnlineUsuarios.ObterTodosLazy();

            // Each filter clause is bypassed when its list is empty or its flag is off.
            // SomenteUltimaRodada keeps only the record whose NumeroRodada equals the highest
            // round for the same course, user and language.
            var registrosDosUsuariosComCurso =
                (from usuario in usuarios
                 join registro in registrosDosUsuarios on usuario.Id equals registro.IdUsuario
                 where registro.IdUsuario == usuario.Id
                       && (!_filtros.SomenteUltimaRodada
                           || _repositorioRelatorioCursoOnlineUsuarios.ObterTodosLazy()
                                  .Where(registro1 => registro1.IdCurso == registro.IdCurso && registro1.IdUsuario == registro.IdUsuario && registro1.IdIdioma == registro.IdIdioma)
                                  .Select(registro1 => registro1.NumeroRodada)
                                  .Max() == registro.NumeroRodada)
                       && (!_filtros.Departamentos.Any()
                           || _repositorioRelatorioCursoOnlineUsuarios.ObterTodosLazy()
                                  .Where(registro1 => registro1.IdCurso == registro.IdCurso && registro1.IdUsuario == registro.IdUsuario && registro1.IdIdioma == registro.IdIdioma && departamentos.Contains(registro1.IdDepartamento))
                                  .Any())
                       && (!_filtros.Unidades.Any() || unidades.Contains(registro.IdUnidade))
                       && (!_filtros.Cursos.Any() || _filtros.Cursos.Contains(registro.IdCurso))
                       && (!_filtros.PublicosAlvo.Any() || !_filtros.PublicoCurso
                           || (from curso in _repositorioCursoOnline.ObterTodosLazy()
                               from indicadoPara in curso.IndicadoPara
                               where curso.Id == registro.IdCurso && _filtros.PublicosAlvo.Contains(indicadoPara.Id)
                               select indicadoPara).Any())
                       && (!_filtros.PublicosAlvo.Any() || !_filtros.PublicoUsuario
                           || usuario.HistoricoPublicosAlvo
                                  .Where(usuarioHierarquia => hierarquiasPublicoAlvoFiltro.Contains(usuarioHierarquia.PublicoAlvo.Hierarquia)
                                                              && !(usuarioHierarquia.DataInicial > _filtros.DataRealiazacaoAte)
                                                              && (!(usuarioHierarquia.DataFinal < _filtros.DataRealiazacaoDe) || usuarioHierarquia.DataFinal == null))
                                  .Any())
                       && ((_filtros.DataRealiazacaoDe == null || registro.DataDoRegistro >= _filtros.DataRealiazacaoDe)
                           && (_filtros.DataRealiazacaoAte == null || registro.DataDoRegistro <= _filtros.DataRealiazacaoAte)
                           || (int)registro.TipoDoRegistro == 1 && (_filtros.DataRealiazacaoAte == null || registro.DataDoRegistro <= _filtros.DataRealiazacaoAte))
                       && registro.IdIdioma == _idiomaCorrente.Id
                 select registro).ToList();

            // Records with IdEmpresa of zero or less are dropped whenever a company is chosen.
            if (_filtros.IdEmpresa > 0)
                registrosDosUsuariosComCurso = registrosDosUsuariosComCurso.Where(c => c.IdEmpresa > 0 && c.IdEmpresa == _filtros.IdEmpresa).ToList();

            // Completed records are judged by DataDeConclusao, all others by DataDoRegistro. This
            // tightens the query's date clause, which admitted TipoDoRegistro 1 with no lower
            // bound; such records remain only if not completed with their registration date inside
            // the range, or completed with their conclusion date inside it.
            if (_filtros.DataRealiazacaoDe.HasValue)
                registrosDosUsuariosComCurso = registrosDosUsuariosComCurso.Where(registro => registro.Status != CursoUsuarioStatus.concluido ? registro.DataDoRegistro >= _filtros.DataRealiazacaoDe : registro.DataDeConclusao >= _filtros.DataRealiazacaoDe).ToList();

            // Same rule for the upper bound: with DataRealiazacaoAte set, a completed record stays
            // only when its conclusion date is on or before it.
            if (_filtros.DataRealiazacaoAte.HasValue)
                registrosDosUsuariosComCurso = registrosDosUsuariosComCurso.Where(registro => registro.Status != CursoUsuarioStatus.concluido ? registro.DataDoRegistro <= _filtros.DataRealiazacaoAte : registro.DataDeConclusao <= _filtros.DataRealiazacaoAte).ToList();

            return registrosDosUsuariosComCurso;
        }
    }
}
