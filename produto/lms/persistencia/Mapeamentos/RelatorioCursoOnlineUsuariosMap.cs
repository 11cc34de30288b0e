/*
 * Maps the online course users report entity onto its source as a read-only class: rows are only
 * loaded, never written, and each Id comes from the source instead of a generator. No column names
 * are given, so the property names serve as column names unless a convention says otherwise. Each
 * enum property uses its own enum as the custom type, so the enum is read by its numeric value.
 */
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class RelatorioCursoOnlineUsuariosMap : ClassMap<RelatorioCursoOnlineUsuarios>
    {
        public RelatorioCursoOnlineUsuariosMap()
        {
            // ReadOnly marks the class immutable, so any change made to a loaded row is not
            // flushed back.
            ReadOnly();
            // Assigned ids must be unique per row, because two rows with the same Id would be
            // treated as one entity within a session.
            Id(x => x.Id).GeneratedBy.Assigned();
            Map(x => x.IdEmpresa);
            Map(x => x.Status).CustomType<CursoUsuarioStatus>();
            Map(x => x.DataDoRegistro);
            Map(x => x.DataDeConclusao);
            Map(x => x.IdCurso);
            Map(x => x.IdUsuario);
            Map(x => x.IdIdioma);
            Map(x => x.IdTurma);
            Map(x => x.IdDepartamento);
            Map(x => x.IdUnidade);
            Map(x => x.NumeroRodada);
            Map(x => x.Rodada);
            Map(x => x.TipoDoRegistro);
            // Same enum as Status, but a separate, nullable column.
            Map(x => x.StatusCurso).CustomType<CursoUsuarioStatus>();
            Map(x => x.PublicoAlvo).CustomType<CursoUsuarioPublico>();
            Map(x => x.StatusDoCertificado).CustomType<CertificadoUsuarioStatus>();
            Map(x => x.ValidadeDoCertificado);
            Map(x => x.DataDeExpiracaoDoCertificado);
            Map(x => x.DataLiberacaoRenovacaoCertificado);
            Map(x => x.StatusDasAvaliacoesPre).CustomType<PesquisasUsuarioStatus>();
            Map(x => x.StatusDasAvaliacoesPos).CustomType<PesquisasUsuarioStatus>();
            Map(x => x.StatusDasPesquisas).CustomType<PesquisasUsuarioStatus>();
            Map(x => x.MediaPre);
            Map(x => x.MediaPos);
            Map(x => x.QtdDePesquisasRespondidas);
            Map(x => x.Nota);
            Map(x => x.Andamento);
            // Nullable enum column, so rows with no reason load as null.
            Map(x => x.MotivoReprovacao).CustomType<MotivoReprovacao>();
            Map(x => x.DataInscricao);
            Map(x => x.DataDeInicio);
            Map(x => x.NomeDoCurso);
            Map(x => x.NomeDaTurma);
            Map(x => x.OrigensConcatenadas);
            Map(x => x.CategoriasConcatenadas);
            Map(x => x.CompetenciasConcatenadas);
            Map(x => x.CargaHoraria);
            Map(x => x.TipoDeCursoOnline).CustomType<CursoOnlineTipo>();
            Map(x => x.Instituicao);
            Map(x => x.NomeDoUsuario);
            Map(x => x.Email);
            Map(x => x.Matricula);
            Map(x => x.Situacao).CustomType<UsuarioStatus>();
            Map(x => x.Documento);
            Map(x => x.Sexo).CustomType<Sexo>();
            Map(x => x.DataDeAdmissao);
            Map(x => x.NomeDaEmpresa);
            Map(x => x.NomeDoDepartamento);
            Map(x => x.NomeDaUnidade);
            Map(x => x.NomeDoCargo);
            Map(x => x.DepartamentoNiveis);
            Map(x => x.NomeDoNivelDoCargo);
            Map(x => x.DocumentoDoLider);
            Map(x => x.MatriculaDoLider);
            Map(x => x.NomeDoLider);
            Map(x => x.EmailDoLider);
        }
    }
}
