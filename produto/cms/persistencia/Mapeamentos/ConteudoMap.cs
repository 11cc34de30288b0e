/*
 * Maps Conteudo for NHibernate with an identity key and its title, origin, category, client
 * identifier, workload, status and last-update columns. The repository looks contents up by client
 * identifier or by title plus origin.
 */
using br.ixvanor.produto.cms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.cms.persistencia.Mapeamentos
{
    public class ConteudoMap : ClassMap<Conteudo>
    {
        public ConteudoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.Titulo);
            Map(x => x.Origem);
            Map(x => x.CategoriaUnica);
            Map(x => x.IdentificadorCliente);
            Map(x => x.CargaHoraria);
            Map(x => x.Status);
            Map(x => x.DataUltimaAtualizacao);
        }
    }
}
