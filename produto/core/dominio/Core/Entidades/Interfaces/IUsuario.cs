/*
 * Read-only view of a platform user, implemented by Usuario. It covers identity, contact data,
 * status, dates and organisation links, and it exposes getters only.
 */
using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;

namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    public interface IUsuario
    {
        int Id { get; }
        string Nome { get; }
        string NomeCivil { get; }
        string Sobrenome { get; }
        string NomeUsuario { get; }
        string NomeConfirmacao { get; }
        string Login { get; }
        string Email { get; }
        string EmailAdicional { get; }
        string EmailConfirmacao { get; }
        string Telefone { get; }
        string CelularDDI { get; }
        string CelularDDIConfirmacao { get; }
        string CelularDDD { get; }
        string CelularDDDConfirmacao { get; }
        string CelularConfirmacao { get; }
        string Skype { get; }
        string Matricula { get; }
        string IdUsuarioAutenticacao { get; }
        UsuarioStatus Status { get; }
        Perfil Perfil { get; }
        Sexo? Sexo { get; }
        Documento Documento { get; }
        bool Ativo { get; }
        bool FinalDeSemana { get; }
        int DiasUteis { get; }
        bool IndicadorDesligamento { get; }
        bool PossuiCadastroFacial { get; }
        DateTime? DataNascimento { get; }
        DateTime? DataCadastro { get; }
        DateTime? DataInclusao { get; }
        DateTime? DataAdmissao { get; }
        DateTime? DataDemissao { get; }
        DateTime? DataDesativacao { get; }
        DateTime? DataUltimoAcesso { get; }
        DateTime? PeriodoDeAcessoConsultorDataInicial { get; }
        DateTime? PeriodoDeAcessoConsultorDataFinal { get; }
        /// <summary>
        /// Related objects are typed as interfaces, so Usuario maps its concrete Posicao and
        /// OrgaoResponsavel onto these members explicitly.
        /// </summary>
        IFusoHorario FusoHorario { get; }
        IOrgaoResponsavel OrgaoResponsavel { get; }
        IPosicao Posicao { get; }

        string GetNomeTipoUsuario();
        /// <summary>
        /// In Usuario this returns true when at least one allowed user id is listed.
        /// </summary>
        bool PossuiRestritosPorPublico();
        /// <summary>
        /// Callers see the history as an IEnumerable, which offers no way to add items, while
        /// Usuario stores it as an IList.
        /// </summary>
        IEnumerable<UsuarioHistoricoPublicoAlvo> HistoricoPublicosAlvo { get; }
    }
}
