using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.contrato.DTO;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {
        private List<ResourceModel> ObterResourcesDoRelatorio()
        {
            var listaResources = new List<ResourceModel>();

            // These keys are sent to ObterResource one by one. Each key is stored as ResourceName,
            // and the output list keeps this order.
            var resources = new[] {
                "Ativo",
                "bloqueado",
                "demitido",
                "Inativo",
                "SemConfirmacao",
                "administrador",
                "gestor",
                "usuarioExterno",
                "usuario",
                "feminino",
                "masculino",
                "consultor",
                "nao",
                "sim"
            };

            foreach (var resource in resources)
            {
                var valor = ObterResource(resource);
                listaResources.Add(new ResourceModel { ResourceName = resource, Valor = valor });
            }

            return listaResources;
        }

        private IEnumerable<IUsuario> ObterUsuariosDados(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado,
            bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            // The whole set is sorted by Nome and materialised here, so callers get a fixed order
            // and can enumerate it more than once without running the query again.
            var resultado = ObterUsuarios(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa).OrderBy(item => item.Nome)
                .ToList();

            return resultado;
        }

        private string ObtenhaOrgaoResponsavelFormatado(IOrgaoResponsavel orgaoResponsavel)
        {
            if (orgaoResponsavel != null)
            {
                int? codigo = orgaoResponsavel.Codigo;
                // A code of zero counts as no responsible body, the same as null, and yields an
                // empty string instead of "0 - ...".
                if (codigo.HasValue && orgaoResponsavel.Codigo != 0)
                {
                    // Only the translation in the current language is used. If there is none, the
                    // description is empty, so code 12 gives "12 - ".
                    var descricoes = orgaoResponsavel.Traducoes.Where(traducao => traducao.Idioma.Id == _idiomaCorrente.Id)
                        .Select(traducao => traducao.Descricao);
                    // If several translations match the language, the first one is taken.
                    string descricao = descricoes != null && descricoes.Any() ? descricoes.First() : string.Empty;

                    return codigo + " - " + descricao;
                }
            }

            return string.Empty;
        }

        private IEnumerable<object> ObterUsuariosPosicaoDapper(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado,
            bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            var usuariosDapper = ObterUsuariosDapper(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);

            // The rows are anonymous types behind object, so their property names can only be read
            // by name at runtime. Renaming a property changes what consumers see.
            return usuariosDapper.Select(usuario => new
            {
                IdUsuario = usuario.IdUsuario,
                IdEmpresa = usuario.IdEmpresa,
                NomeEmpresa = usuario.Empresa,
                IdDepartamento = usuario.IdDepartamento,
                NomeDepartamento = usuario.Departamento,
                IdCargo = usuario.IdCargo,
                NomeCargo = usuario.Cargo,
                IdCentroCusto = usuario.IdCentroCusto,
                NomeCentroCusto = usuario.CentroCusto
            }).ToList();
        }

        private IEnumerable<object> ObterUsuariosLider(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado,
            bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            // Each of these helpers calls ObterUsuarios again with the same filters, so every
            // section runs its own user query.
            var usuarios = ObterUsuarios(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);

            return
                usuarios.Select(usuario => new { usuario, lider = usuario.Posicao.PosicaoPai.Usuario })
                .Where(p => p.usuario.Posicao != null && p.usuario.Posicao.PosicaoPai != null && p.usuario.Posicao.PosicaoPai.Usuario != null)
                .Select(p => new
                {
                    IdUsuario = p.usuario.Id,
                    DocumentoLider = p.lider.Documento.Valor,
                    MatriculaLider = p.lider.Matricula,
                    EmailLider = p.lider.Email,
                    NomeLider = p.lider.Nome
                })
                .ToList();
        }

        private IEnumerable<object> ObterUsuariosMilhas(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado,
            bool usuarioLogadoPossuiRestricaoDeEmpresa)
        {
            // The users are materialised before they reach the repository, so it gets a finished
            // list and not a pending query.
            var usuarios = ObterUsuarios(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa)
                 .ToList();

            var informacoes = _repositorioUsuarioConta.ObterUsuariosMilhas(usuarios);
            return informacoes.ToList();
        }
    }
}
