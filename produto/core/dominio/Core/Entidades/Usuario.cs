/*
 * Platform user entity holding identity, contact data, status, dates and organisation links. It
 * implements IUsuario by mapping its concrete Posicao, OrgaoResponsavel and history list onto the
 * interface's types. It also keeps the ids of the users it may see under an audience restriction,
 * and PossuiRestritosPorPublico tests that list.
 */
using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;

namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// A user of the platform.
    /// </summary>
    public class Usuario : IUsuario
    {
        public virtual int Id { get; set; }
        public virtual Posicao Posicao { get; set; }
        /// <summary>
        /// The list starts empty, so a new Usuario never has a null history unless the property is
        /// replaced.
        /// </summary>
        public virtual IList<UsuarioHistoricoPublicoAlvo> HistoricoPublicosAlvo { get; set; } = new List<UsuarioHistoricoPublicoAlvo>();
        public virtual string Nome { get; set; }
        public virtual string NomeCivil { get; set; }
        public virtual string Sobrenome { get; set; }
        public virtual string NomeUsuario { get; set; }
        public virtual string NomeConfirmacao { get; set; }
        public virtual string Login { get; set; }
        public virtual string Email { get; set; }
        public virtual string EmailAdicional { get; set; }
        public virtual string EmailConfirmacao { get; set; }
        public virtual string Telefone { get; set; }
        public virtual string CelularDDI { get; set; }
        public virtual string CelularDDIConfirmacao { get; set; }
        public virtual string CelularDDD { get; set; }
        public virtual string CelularDDDConfirmacao { get; set; }
        public virtual string CelularConfirmacao { get; set; }
        public virtual string Skype { get; set; }
        public virtual string Matricula { get; set; }
        public virtual string IdUsuarioAutenticacao { get; set; }
        public virtual UsuarioStatus Status { get; set; }
        public virtual Perfil Perfil { get; set; }
        public virtual Sexo? Sexo { get; set; }
        public virtual Documento Documento { get; set; }
        public virtual bool Ativo { get; set; }
        public virtual bool FinalDeSemana { get; set; }
        public virtual int DiasUteis { get; set; }
        public virtual bool IndicadorDesligamento { get; set; }
        public virtual bool PossuiCadastroFacial { get; set; }
        public virtual DateTime? DataNascimento { get; set; }
        public virtual DateTime? DataCadastro { get; set; }
        public virtual DateTime? DataInclusao { get; set; }
        public virtual DateTime? DataAdmissao { get; set; }
        public virtual DateTime? DataDemissao { get; set; }
        public virtual DateTime? DataDesativacao { get; set; }
        public virtual DateTime? DataUltimoAcesso { get; set; }
        public virtual DateTime? PeriodoDeAcessoConsultorDataInicial { get; set; }
        public virtual DateTime? PeriodoDeAcessoConsultorDataFinal { get; set; }
        /// <summary>
        /// FusoHorario is already typed as the interface, so it satisfies IUsuario directly and
        /// needs no explicit member.
        /// </summary>
        public virtual IFusoHorario FusoHorario { get; set; }
        public virtual OrgaoResponsavel OrgaoResponsavel { get; set; }
        /// <summary>
        /// The users this user may see when restricted by audience; empty when not restricted.
        /// </summary>
        public virtual IList<int> IdsUsuariosPermitidosPorPublico { get; set; } = new List<int>();

        /// <summary>
        /// These explicit members satisfy IUsuario's interface-typed properties with the concrete
        /// Posicao, OrgaoResponsavel and list that the class keeps under the same names.
        /// </summary>
        IPosicao IUsuario.Posicao => Posicao;
        IOrgaoResponsavel IUsuario.OrgaoResponsavel => OrgaoResponsavel;
        IEnumerable<UsuarioHistoricoPublicoAlvo> IUsuario.HistoricoPublicosAlvo => HistoricoPublicosAlvo;

        /// <summary>
        /// The name of the user's profile.
        /// </summary>
        public virtual string GetNomeTipoUsuario()
        {
            // The text returned is whatever Perfil.ToString produces for the current profile.
            return Perfil.ToString();
        }

        public virtual bool PossuiRestritosPorPublico()
        {
            // Example: ids {5, 9} give true, and an empty list gives false, which is the
            // unrestricted case. This relies on the list not being null, and the initialiser makes
            // sure of that for new objects.
            return IdsUsuariosPermitidosPorPublico.Count > 0;
        }
    }
}
