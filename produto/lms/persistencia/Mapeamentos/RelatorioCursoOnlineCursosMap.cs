/*
 * Maps the online courses report row for reading only, with keys taken from the source rather than
 * generated.
 */
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class RelatorioCursoOnlineCursosMap : ClassMap<RelatorioCursoOnlineCursos>
    {
        public RelatorioCursoOnlineCursosMap()
        {
            // ReadOnly marks the class immutable, so NHibernate never writes changes to loaded
            // rows back to the source.
            ReadOnly();
            // Because the Id is assigned, each source row must carry a unique value.
            Id(x => x.Id).GeneratedBy.Assigned();
            Map(x => x.IdIdioma);
            Map(x => x.IdCurso);
            Map(x => x.NomeDoCurso);
            Map(x => x.Instituicao);
            Map(x => x.OrigensConcatenadas);
            Map(x => x.CategoriasConcatenadas);
            Map(x => x.CompetenciasConcatenadas);
            Map(x => x.CargaHoraria);
            // Using the enum as the custom type reads this column by numeric value.
            Map(x => x.TipoDeCursoOnline).CustomType<CursoOnlineTipo>();
            Map(x => x.QuantidadeDeTurmas);
            Map(x => x.IdTurma);
            Map(x => x.NomeDaTurma);
            Map(x => x.DataInicial);
            Map(x => x.DataFinal);
            Map(x => x.QuantidadeDeVagas);
        }
    }
}
