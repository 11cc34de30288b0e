using br.ixvanor.produto.core.aplicacao.Global.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {
        /// <summary>
        /// Returns every descendant of idDepartamentoPai, not only direct children: direct children
        /// come first, then each child's subtree in turn. A cycle in the parent links would recurse
        /// without end.
        /// </summary>
        private List<dynamic> ObterDepartamentosFilhos(int idDepartamentoPai, List<dynamic> departamentos)
        {
            var newList = new List<dynamic>();

            newList.AddRange(departamentos.Where(x => x.IdDepartamentPai == idDepartamentoPai).ToList());

            foreach (var item in departamentos.Where(x => x.IdDepartamentPai == idDepartamentoPai))
                newList.AddRange(ObterDepartamentosFilhos(item.IdDepartamento, departamentos));

            return newList;
        }

        private IQueryable<IUsuario> ObterUsuarios(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado, bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            // PublicosAlvo is a nested list of lists of ids; it is flattened into one list of
            // profile ids. A null PublicosAlvo gives an empty list.
            var idsDosPerfisAlvos = (filtros.PublicosAlvo != null ? filtros.PublicosAlvo.SelectMany(x => x.SelectMany(c => c)).ToList() : new List<int>());

            var usuariosDaConsulta = _repositorioUsuario.ObterQueryUsuariosPermitidosRestricaoEPublicoAlvo(idUsuarioLogado,
                filtros.Status.ToString(), idsDosPerfisAlvos).Select(usuario => usuario);

            // Moves an end date to 23:59:59 of that day so hires on the last day are included.
            if (filtros.DataFim.HasValue)
                filtros.DataFim = filtros.DataFim.Value.AddHours(23).AddMinutes(59).AddSeconds(59);

            if (usuarioLogadoPossuiRestricaoDeEmpresa)
            {
                var idsDasEmpresasQueUsuarioLogadoPodeVer = ObterIdsDasEmpresasQueUsuarioLogadoPodeVer(idUsuarioLogado);
                // Users without a Posicao are dropped whenever a company restriction applies.
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario => usuario.Posicao != null && idsDasEmpresasQueUsuarioLogadoPodeVer.Contains(usuario.Posicao.Empresa.Id));
            }


            if (filtros.IdEmpresa.HasValue)
            {
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario => usuario.Posicao != null && usuario.Posicao.Empresa.Id == filtros.IdEmpresa);
            }

            if (filtros.Perfil.HasValue)
            {
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario => usuario.Perfil == filtros.Perfil);
            }

            if (filtros.Status.HasValue)
            {
                // Filtering by Ativo accepts status values 1 and 6; any other status must match
                // exactly.
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario =>
                    ((filtros.Status == UsuarioStatus.Ativo) && ((int)usuario.Status == 1 || (int)usuario.Status == 6))
                    || (filtros.Status != UsuarioStatus.Ativo && usuario.Status == filtros.Status));
            }

            // The date filters run only after the company, profile and status filters. DataFim has
            // already been moved to the end of its day, and this line keeps it there. For example,
            // 10/03 00:00 becomes 10/03 23:59:59. The filters read filtros when the query runs, so
            // the caller's DTO ends up with the changed DataFim.
            if (filtros.DataInicio.HasValue && filtros.DataFim.HasValue)
            {
                filtros.DataFim = filtros.DataFim.Value.AddDays(1).Date.AddSeconds(-1);
                // DataAdmissao.Value is used directly, so how users with no hiring date are
                // treated depends on the query provider.
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario => usuario.DataAdmissao.Value >= filtros.DataInicio.Value && usuario.DataAdmissao.Value <= filtros.DataFim.Value);
            }
            if (!filtros.DataInicio.HasValue && filtros.DataFim.HasValue)
            {
                filtros.DataFim = filtros.DataFim.Value.AddDays(1).Date.AddSeconds(-1);
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario => usuario.DataAdmissao.Value <= filtros.DataFim.Value);
            }
            if (filtros.DataInicio.HasValue && !filtros.DataFim.HasValue)
            {
                usuariosDaConsulta = usuariosDaConsulta.Where(usuario => usuario.DataAdmissao.Value >= filtros.DataInicio.Value);
            }

            return usuariosDaConsulta;
        }

        private IQueryable<UsuarioRelatorioDTO> ObterUsuariosDapper(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado, bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            var idsDosPerfisAlvos = (filtros.PublicosAlvo != null ? filtros.PublicosAlvo.SelectMany(x => x.SelectMany(c => c)).ToList() : new List<int>());

            // The company ids are fetched even when no company restriction applies and are always
            // passed on.
            var idsDasEmpresasQueUsuarioLogadoPodeVer = ObterIdsDasEmpresasQueUsuarioLogadoPodeVer(idUsuarioLogado);

            var usuariosDaConsulta = _repositorioUsuario.ObterQueryUsuariosPermitidosRestricaoEPublicoAlvoDapper(idUsuarioLogado, 
                usuarioLogadoPossuiRestricaoDeEmpresa, filtros, idsDasEmpresasQueUsuarioLogadoPodeVer, idsDosPerfisAlvos);

            return usuariosDaConsulta;
        }

        private List<ConsultaUsuarioGruposDeAcessoDTO> ObterGruposDeUsuarioTratados(List<int> idsUsuario)
        {
            var gruposDeUsuarioBDApi = _repositorioUsuario.ObtenhaGruposDeAcessoTratadoDosUsuarios(idsUsuario);

            return gruposDeUsuarioBDApi;
        }

        private void PreencherCabecalho(ExcelWorksheet worksheet, System.Drawing.Image logoCliente)
        {
            worksheet.SetValue("D1", ObterResource("baseDeUsuarios"));

            worksheet.SetValue("O1", String.Format("{0} {1}", ObterResource("relatorioEmitidoEm"), DateTime.Now.ToString("dd/MM/yyyy")));

            // The logo is resized to 255 by 88 before it is placed in the sheet.
            System.Drawing.Image logo = logoCliente.Redimensionar(255, 88);
            var logoCliente2 = worksheet.Drawings.AddPicture("logoCliente", logo);
            // The picture is placed at vertical offset 44 minus half its height. For an
            // 88-pixel-high logo this gives 0, so the top starts at 0.
            logoCliente2.SetPosition(44 - (logo.Height / 2), 1);
        }
    }
}
