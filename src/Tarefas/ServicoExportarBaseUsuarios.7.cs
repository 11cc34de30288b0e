using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using OfficeOpenXml;
using br.ixvanor.produto.core.dominio.Core.DTO;
using System.Drawing;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {

        /// <summary>
        /// Builds one export row from a user and its already-loaded lookups; pais, posicao, lider,
        /// unidade, cargoNivel and diretoria may each be null, and a null one yields an empty
        /// string or 0 in its columns instead of failing the row. filtros must not be null, since
        /// EmitirQrCode is read from it unconditionally.
        /// </summary>
        private RelUsuarioConsolidado Monte(IUsuario usuario, dynamic pais, dynamic posicao, dynamic lider, dynamic unidade, dynamic cargoNivel, DepartamentoNiveisConcatenados departamentoNiveis, Image qrCode, dynamic diretoria, dynamic filtros, IEnumerable<ResourceModel> resources, IEnumerable<ConsultaUsuarioGruposDeAcessoDTO> gruposDeAcesso)
        {
            return new RelUsuarioConsolidado
                            {
                                Situacao = (usuario.Status == UsuarioStatus.Ativo || usuario.Status == UsuarioStatus.ForaDeTempoDeAcesso) ?
                                            resources.First(res => res.ResourceName.Equals("Ativo")).Valor :

                                            (usuario.Status == UsuarioStatus.Bloqueado ?
                                                resources.First(res => res.ResourceName.Equals("bloqueado")).Valor :

                                                (usuario.Status == UsuarioStatus.Demitido ?
                                                    resources.First(res => res.ResourceName.Equals("demitido")).Valor :

                                                    (usuario.Status == UsuarioStatus.Inativo ?
                                                        resources.First(res => res.ResourceName.Equals("Inativo")).Valor :
                                                        resources.First(res => res.ResourceName.Equals("SemConfirmacao")).Valor)
                                                )
                                            ),
                                Perfil = ((usuario.Perfil == Perfil.Administrador) ?
                                            resources.First(res => res.ResourceName.Equals("administrador")).Valor :

                                            (usuario.Perfil == Perfil.Gestor ?
                                                resources.First(res => res.ResourceName.Equals("gestor")).Valor :

                                                (usuario.Perfil == Perfil.UsuarioExterno ?
                                                    resources.First(res => res.ResourceName.Equals("usuarioExterno")).Valor :

                                                    (usuario.Perfil == Perfil.Consultor ?
                                                        resources.First(res => res.ResourceName.Equals("consultor")).Valor :
                                                        resources.First(res => res.ResourceName.Equals("usuario")).Valor)
                                                )
                                            )
                                             ),

                                Nome = usuario.Nome,
                                NomeCivil = usuario.NomeCivil,
                                TipoDoDocumento = usuario.Documento != null ? usuario.Documento.Tipo.ToString() : string.Empty,
                                Documento = usuario.Documento.Valor,
                                DataDeNascimento = usuario.DataNascimento != null ? ((DateTime)usuario.DataNascimento).ToString("dd/MM/yyyy") : "",
                                DataDeCadastro = usuario.DataCadastro != null ? ((DateTime)usuario.DataCadastro).ToString("dd/MM/yyyy") : "",
                                DataDeDemissao = usuario.DataDemissao != null ? ((DateTime)usuario.DataDemissao).ToString("dd/MM/yyyy") : "",
                                Sexo = usuario.Sexo != null ? (usuario.Sexo != Sexo.Feminino ? resources.First(res => res.ResourceName.Equals("masculino")).Valor : resources.First(res => res.ResourceName.Equals("feminino")).Valor) : null,
                                Login = usuario.Login,
                                Email = usuario.Email,
                                Telefone = usuario.Telefone,
                                Pais = pais != null ? pais.NomePais : string.Empty,
                                Matricula = usuario.Matricula,
                                IdEmpresa = posicao != null ? posicao.IdEmpresa : 0,
                                Empresa = posicao != null ? posicao.NomeEmpresa : string.Empty,
                                IdCentroCusto = (posicao != null && posicao.IdCentroCusto != null) ? posicao.IdCentroCusto : 0,
                                CentroCusto = (posicao != null && posicao.NomeCentroCusto != null) ? posicao.NomeCentroCusto : string.Empty,
                                Diretoria = diretoria != null ? diretoria.NomeDiretoria : string.Empty,
                                IdDepartamento = posicao != null ? posicao.IdDepartamento : 0,
                                Departamento = posicao != null ? posicao.NomeDepartamento : string.Empty,
                                IdCargo = posicao != null ? posicao.IdCargo : 0,
                                Cargo = posicao != null ? posicao.NomeCargo : string.Empty,
                                CargoNivel = cargoNivel != null ? cargoNivel.NomeCargoNivel : string.Empty,
                                Unidade = unidade != null ? unidade.NomeUnidade : string.Empty,
                                DataDeAdmissao = usuario.DataAdmissao != null ? ((DateTime)usuario.DataAdmissao).ToString("dd/MM/yyyy") : String.Empty,
                                GruposDeAcesso = gruposDeAcesso.Where(p => p.IdUsuario == usuario.Id).Select(x => x.GruposDeAcesso).FirstOrDefault(),
                                MatriculaDoLider = (lider != null) ? (lider.MatriculaLider) : string.Empty,
                                EmailDoLider = (lider != null) ? (lider.EmailLider) : string.Empty,
                                Lider = (lider != null) ? (lider.NomeLider) : string.Empty,
                                DepartamentoNiveis = (departamentoNiveis == null || departamentoNiveis.DepartamentoNiveis == null) ? new string[] { } : departamentoNiveis.DepartamentoNiveis.Split('|'),
                                QRCode = filtros.EmitirQrCode ? qrCode : null,
                                OrgaoResponsavel = ObtenhaOrgaoResponsavelFormatado(usuario.OrgaoResponsavel),
                                PeriodoDeAcessoDoConsultorDataInicial = usuario.PeriodoDeAcessoConsultorDataInicial == null ? string.Empty : ((DateTime)usuario.PeriodoDeAcessoConsultorDataInicial).ToString("dd/MM/yyyy"),
                                PeriodoDeAcessoDoConsultorDataFinal = usuario.PeriodoDeAcessoConsultorDataFinal == null ? string.Empty : ((DateTime)usuario.PeriodoDeAcessoConsultorDataFinal).ToString("dd/MM/yyyy"),
                                PossuiCadastroFacial = usuario.PossuiCadastroFacial ? resources.First(res => res.ResourceName.Equals("sim")).Valor : resources.First(res => res.ResourceName.Equals("nao")).Valor
                            };
        }
    }
}
