/*
 * Maps Usuario to its table: scalar columns, references to Posicao and OrgaoResponsavel, an
 * element collection of permitted user ids, and an inline Documento component.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class UsuarioMap : ClassMap<Usuario>
    {
        public UsuarioMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.Nome);
            Map(x => x.Login);
            Map(x => x.Email);
            Map(x => x.Matricula);
            // Status, Perfil, Sexo and the document type are mapped through CustomType, each with
            // its own type.
            Map(x => x.Status).CustomType<UsuarioStatus>();
            References(x => x.Posicao);
            References(x => x.OrgaoResponsavel);
            // No entity is involved. Each UsuarioRestricaoPublico row pairs the owner's IdUsuario
            // with one IdUsuarioPermitido value.
            HasMany(x => x.IdsUsuariosPermitidosPorPublico).Table("UsuarioRestricaoPublico").KeyColumn("IdUsuario").Element("IdUsuarioPermitido");
            Map(x => x.NomeCivil);
            Map(x => x.Telefone);
            Map(x => x.Perfil).CustomType<Perfil>();
            Map(x => x.Sexo).CustomType<Sexo>();
            // Documento has no table of its own. Its Tipo and Valor go into the TipoDocumento and
            // Documento columns of the user row.
            Component(x => x.Documento, documento =>
            {
                documento.Map(x => x.Tipo, "TipoDocumento").CustomType<TipoDeDocumento>();
                documento.Map(x => x.Valor, "Documento");
            });
            Map(x => x.DataNascimento);
            Map(x => x.DataCadastro);
            Map(x => x.DataAdmissao);
            Map(x => x.DataDemissao);
            Map(x => x.PeriodoDeAcessoConsultorDataInicial);
            Map(x => x.PeriodoDeAcessoConsultorDataFinal);
            Map(x => x.PossuiCadastroFacial);
        }
    }
}
