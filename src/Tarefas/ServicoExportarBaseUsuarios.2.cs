using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Media.Repositorios;
using br.ixvanor.produto.core.dominio.Segurancas.Entidades;
using br.ixvanor.produto.core.enumerador.Academy;
using br.ixvanor.produto.core.infra;
using br.ixvanor.produto.lms.contrato;
using br.ixvanor.produto.lms.dominio.AdministracaoDeEmpresa.Entidade;
using br.ixvanor.produto.lms.dominio.Core.Infra;
using br.ixvanor.produto.lms.persistencia;
using br.ixvanor.produto.portifolio.dominio.Courses.Enumeradores;
using br.ixvanor.produto.survey.dominio.AvaliacaoDesempenho.Enumeradores;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using System;
using System.Collections.Generic;
using System.Linq;
using Core = br.ixvanor.produto.core.dominio.Core;
using Core_Entity = br.ixvanor.produto.core.dominio.Core.Entidades;
using Core_Interface = br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using Core_UserSecurity = br.ixvanor.produto.core.dominio.Segurancas.Entidades;
using Log_Entity = br.ixvanor.produto.lms.dominio.Log.Entidades;
using lms_core_media_repositories = br.ixvanor.produto.core.dominio.Media.Repositorios;
using LMS_Core_Entity = br.ixvanor.produto.lms.dominio.Core.Entidades;
using LMS_Core_Interface = br.ixvanor.produto.lms.dominio.Core.Entidades.Interfaces;
using LMS_Core_Infra = br.ixvanor.produto.lms.dominio.Core.Infra;
using LMS_Core_Repository = br.ixvanor.produto.lms.dominio.Core.Repositorios;
using LMS_Certification = br.ixvanor.produto.lms.dominio.Certifications.Entidades;
using LMS_Course = br.ixvanor.produto.lms.dominio.Courses.Entidades;
using LMS_Enum = br.ixvanor.produto.lms.dominio.Core.Enumeradores;
using LMS_Plan_Entity = br.ixvanor.produto.lms.dominio.Plans.Entidades;
using LMS_Plan_Enum = br.ixvanor.produto.lms.dominio.Plans.Enumeradores;
using LMS_Plan_Repository = br.ixvanor.produto.lms.dominio.Plans.Repositorios;
using LMS_Survey_Entity = br.ixvanor.produto.survey.dominio.Core.Entidades;
using LMS_Survey_Interface = br.ixvanor.produto.survey.dominio.Core.Entidades.Interfaces;
using lms_survey_qualitativePosition = br.ixvanor.produto.survey.dominio.QualitativePositionAssessment.Entidades;
using lms_survey_qualitativePosition_enum = br.ixvanor.produto.survey.dominio.QualitativePositionAssessment.Enumeradores;
using LMS_Survey_Enum = br.ixvanor.produto.survey.dominio.Core.Enumeradores;
using LMS_Survey_Repository = br.ixvanor.produto.survey.dominio.Core.Repositorios;
using Port_Entity = br.ixvanor.produto.portifolio.dominio.Courses.Entidades;
using Port_Enum = br.ixvanor.produto.portifolio.dominio.Core.Enumeradores;
using Port_Repository = br.ixvanor.produto.portifolio.dominio.Courses.Repositorios;
using Port_Receipt_Enum = br.ixvanor.produto.portifolio.dominio.Receipts.Enumeradores;
using br.ixvanor.produto.core.enumerador;
using cms_core_repository = br.ixvanor.produto.core.dominio.Core.Repositorios;
using CMS_Survey_Entity = br.ixvanor.produto.survey.dominio.AvaliacaoDesempenho.Entidades;
using System.Management;
using br.ixvanor.produto.portifolio.dominio.Trails.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.contrato.AcademyProdutos;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.aplicacao;
using br.ixvanor.produto.lms.dominio.AcademyProdutos;
using br.ixvanor.produto.lms.persistencia.Repositorios.EmpresaContext.AcademyProdutos;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {
        /// <summary>
        /// Builds one consolidated row per user for the user-base export. Profile data, location,
        /// position, leader, unit, job level, department path, access groups, directorates and
        /// companies are combined, and the rows are then filtered by department, company and job
        /// title.
        /// </summary>
        private List<RelUsuarioConsolidado> ObterUsuariosConsolidados(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado, bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            var consolidado = new List<RelUsuarioConsolidado>();
            var resources = ObterResourcesDoRelatorio();

            // Each source below receives the same filters, the logged-in user and the
            // company-restriction flag, so each is narrowed the same way before the join. Users
            // missing from the first list never appear, whatever the other sources hold.
            var usuarios = ObterUsuariosDados(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);
            var usuarioPais = ObterUsuariosPais(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);
            var usuarioPosicao = ObterUsuariosPosicaoDapper(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);
            var usuarioLider = ObterUsuariosLider(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);
            var usuarioUnidade = ObterUsuariosUnidade(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);
            var usuarioCargoNivel = ObterUsuariosCargosNiveis(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);
            // The concatenated department paths are refreshed before they are read on the next
            // line, so the department join sees the current hierarchy. Reading first would join
            // against whatever was stored by the previous refresh.
            _repositorioDepartamentoNiveisConcatenados.AtualizarDepartamentosNiveisConcatenados();
            // Only paths in the current language are loaded, so a department with no entry in that
            // language leaves the path null for its users.
            var departamentosNiveis = _repositorioDepartamentoNiveisConcatenados.ObterTodosOnde(x => x.IdIdioma == _idiomaCorrente.Id);
            // Access groups are fetched only for the ids in the user list, so the lookup matches
            // the users that can reach the result.
            var gruposDeAcesso = ObterGruposDeUsuarioTratados(usuarios.Select(x => x.Id).ToList());
            var diretorias = ObterDiretorias();

            // Every join after the user list is a left join through DefaultIfEmpty, so each user
            // stays in the result even without a country, position, leader, unit or job level. The
            // missing side is null, which is why the projection below reaches into them with ?.
            // chains. A user with several matches in one source appears once per combination.
            var query = (from usuario in usuarios
                         join usuarioPai in usuarioPais
                            on usuario.Id equals usuarioPai.IdUsuario
                         into upa
                         from pais in upa.DefaultIfEmpty()
                         join usuarioPosicaoLeft in usuarioPosicao
                            on usuario.Id equals usuarioPosicaoLeft.IdUsuario
                         into up
                         from posicao in up.DefaultIfEmpty()
                         join usuarioLiderLeft in usuarioLider
                            on usuario.Id equals usuarioLiderLeft.IdUsuario
                         into ul
                         from lider in ul.DefaultIfEmpty()
                         join usuarioUnidadeLeft in usuarioUnidade
                            on usuario.Id equals usuarioUnidadeLeft.IdUsuario
                         into uu
                         from unidade in uu.DefaultIfEmpty()
                         join usuarioCargoNivelLeft in usuarioCargoNivel
                            on usuario.Id equals usuarioCargoNivelLeft.IdUsuario
                         into ucn
                         from cargoNivel in ucn.DefaultIfEmpty()
                         join usuarioDepartamentoNiveis in departamentosNiveis
                            on (posicao != null ? posicao.IdDepartamento : 0) equals usuarioDepartamentoNiveis.IdOriginal into dn
                         from departamentoNiveis in dn.DefaultIfEmpty()
                         select new RelUsuarioConsolidado()
                         {
                             // The department path is joined on the position's department id, or
                             // on 0 when the user has no position. A user without a position
                             // therefore only gets a path if some entry has IdOriginal 0.
                             IdUsuario = usuario.Id,
                             Ativo = usuario.Ativo,
                             FinalDeSemana = usuario.FinalDeSemana,
                             Grupos = gruposDeAcesso,
                             IdCargo = posicao?.uds?.posicao?.cargoNivel?.IdCargo,
                             Departamentos = posicao?.p?.departamentos,
                             IdDepartamento = posicao?.uds?.posicao?.cargoNivel?.IdDepartamento,
                             IdNivel = posicao?.uds?.posicao?.cargoNivel?.IdNivelCargo,
                             Matricula = usuario.Matricula,
                             Nome = usuario.Nome,
                             Sobrenome = usuario.Sobrenome,
                             Idioma = _idiomaCorrente.Nome,
                             NomeUsuario = usuario.NomeUsuario,
                             NomeConfirmacao = usuario.NomeConfirmacao,
                             TipoUsuario = usuario.GetNomeTipoUsuario(),
                             DataCriacao = usuario.DataInclusao,
                             DataDesativacao = usuario.DataDesativacao,
                             DataPrimeiroAcesso = usuario.DataUltimoAcesso,
                             IndicadorDesligamento = usuario.IndicadorDesligamento,
                             IdFuso = usuario.FusoHorario.Id,
                             DiasUteis = usuario.DiasUteis,
                             Skype = usuario.Skype,
                             Email = usuario.Email,
                             EmailAdicional = usuario.EmailAdicional,
                             EmailConfirmacao = usuario.EmailConfirmacao,
                             CelularConfirmacao = usuario.CelularConfirmacao,
                             CelularDDD = usuario.CelularDDD,
                             CelularDDDConfirmacao = usuario.CelularDDDConfirmacao,
                             CelularDDI = usuario.CelularDDI,
                             CelularDDIConfirmacao = usuario.CelularDDIConfirmacao,
                             IdPais = pais?.usuarioPai?.IdPais,
                             IdEstado = pais?.usuarioPai?.IdEstado,
                             IdCidade = pais?.usuarioPai?.IdCidade,
                             IdLider = lider?.usuarioHierarquia?.hierarquia?.pai?.posicao?.cargoNivel?.posicoes.ElementAt(0).IdUsuario,
                             IdUnidade = unidade?.usuarioUnidade?.unidade?.IdUnidade,
                             Diretorias = diretorias.Where(d => d.IdUnidade == unidade?.usuarioUnidade?.unidade?.IdUnidade).ToList(),
                             IdUsuarioAutenticacao = usuario.IdUsuarioAutenticacao,
                             Empresas = ObterEmpresasDoUsuario(usuario)
                         });

            // The query runs here. Everything above is deferred, including the per-user company
            // lookup and the directorate filtering, so they execute once per joined row while the
            // list is built.
            var usuarioConsolidado = query.ToList();

            #region Filtro Departamento e Empresa

            // Department, company and job-title filters run in memory after the join. They narrow
            // the consolidated rows but do not shrink what was read from the sources. A null or
            // empty department list skips this filter and keeps every department.
            if (filtros.Departamentos != null && filtros.Departamentos.Any())
            {
                // The filter values are copied into a list once, so the predicate below checks a
                // fixed set instead of re-reading the filter for each user.
                List<int> departamentos = filtros.Departamentos.ToList();
                usuarioConsolidado = usuarioConsolidado.Where(u => departamentos.Contains(u.IdDepartamento)).ToList();
            }

            // An IdEmpresa of 0 or less means no company filter. Only a positive id narrows the
            // list to users that belong to that company.
            if (filtros.IdEmpresa > 0)
            {
                usuarioConsolidado = usuarioConsolidado.Where(u => VerificaExisteUsuarioNaEmpresa(u, filtros.IdEmpresa)).ToList();
            }

            // A null or empty job-title list keeps all users. Otherwise a user stays only if the
            // check accepts one of the given job-title ids.
            if (filtros.Cargos != null && filtros.Cargos.Any())
            {
                List<int> cargos = filtros.Cargos.ToList();
                usuarioConsolidado = usuarioConsolidado.Where(u => VerificaExisteUsuarioComDeterminadoCargo(u, cargos)).ToList();
            }

            #endregion Filtro Departamento e Empresa

            // The filtered rows are added to the list created at the start. When every filter
            // removes all users, the method returns an empty list, never null.
            consolidado.AddRange(usuarioConsolidado);

            return consolidado.ToList();
        }
    }
}
