/*
 * Maps RelatorioScriptHistorico with an identity key and Comando and DataExecucao columns. It
 * holds no reference to RelatorioScript.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class RelatorioScriptHistoricoMap : ClassMap<RelatorioScriptHistorico>
    {
        public RelatorioScriptHistoricoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.Comando);
            Map(x => x.DataExecucao);
        }
    }
}
