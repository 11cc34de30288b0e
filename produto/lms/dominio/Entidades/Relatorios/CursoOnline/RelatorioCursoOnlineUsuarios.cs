/*
 * Read-only row of the online course users report that RelatorioCursoOnlineUsuariosMap fills. It
 * is exposed through IRelatorioCursoOnlineUsuarios, for example in the IQueryable that
 * IRepositorioRelatorioCursoOnlineUsuarios.ObterTodosLazy returns. Each row combines the user's
 * course record (status, dates, round, certificate, surveys and grade) with denormalised course,
 * company, department and leader data, so a report built from it needs no further joins. Every
 * member is virtual so NHibernate can build proxies.
 */
using System;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;

namespace br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline
{
    /// <summary>
    /// A record of a user in an online course, as the users report view gives it.
    /// </summary>
    public class RelatorioCursoOnlineUsuarios : IRelatorioCursoOnlineUsuarios
    {
        public virtual int Id { get; set; }
        public virtual int IdEmpresa { get; set; }
        /// <summary>
        /// This status is non-nullable, while StatusCurso below has the same enum type but may be
        /// null. They are separate columns, so code must not assume they hold the same value.
        /// </summary>
        public virtual CursoUsuarioStatus Status { get; set; }
        public virtual DateTime DataDoRegistro { get; set; }
        public virtual DateTime? DataDeConclusao { get; set; }
        public virtual int IdCurso { get; set; }
        public virtual int IdUsuario { get; set; }
        public virtual int IdIdioma { get; set; }
        public virtual int? IdTurma { get; set; }
        public virtual int? IdDepartamento { get; set; }
        public virtual int? IdUnidade { get; set; }
        /// <summary>
        /// The round appears twice, as a number here and as text in Rodada.
        /// </summary>
        public virtual int? NumeroRodada { get; set; }
        public virtual string Rodada { get; set; }
        public virtual int TipoDoRegistro { get; set; }
        public virtual CursoUsuarioStatus? StatusCurso { get; set; }
        public virtual CursoUsuarioPublico PublicoAlvo { get; set; }
        public virtual CertificadoUsuarioStatus StatusDoCertificado { get; set; }
        public virtual int? ValidadeDoCertificado { get; set; }
        public virtual DateTime? DataDeExpiracaoDoCertificado { get; set; }
        public virtual DateTime? DataLiberacaoRenovacaoCertificado { get; set; }
        public virtual PesquisasUsuarioStatus StatusDasAvaliacoesPre { get; set; }
        public virtual PesquisasUsuarioStatus StatusDasAvaliacoesPos { get; set; }
        public virtual PesquisasUsuarioStatus StatusDasPesquisas { get; set; }
        public virtual decimal? MediaPre { get; set; }
        public virtual decimal? MediaPos { get; set; }
        public virtual int QtdDePesquisasRespondidas { get; set; }
        /// <summary>
        /// Whole-number grade, unlike the decimal MediaPre and MediaPos averages above.
        /// </summary>
        public virtual int? Nota { get; set; }
        public virtual int Andamento { get; set; }
        /// <summary>
        /// Nullable enum, so rows without a reason load as null.
        /// </summary>
        public virtual MotivoReprovacao? MotivoReprovacao { get; set; }
        public virtual DateTime? DataInscricao { get; set; }
        public virtual DateTime? DataDeInicio { get; set; }
        public virtual string NomeDoCurso { get; set; }
        public virtual string NomeDaTurma { get; set; }
        /// <summary>
        /// Origins, categories and competences each arrive as a single string, not as a collection.
        /// </summary>
        public virtual string OrigensConcatenadas { get; set; }
        public virtual string CategoriasConcatenadas { get; set; }
        public virtual string CompetenciasConcatenadas { get; set; }
        /// <summary>
        /// The workload is text here, while the in-person reports keep it as a decimal.
        /// </summary>
        public virtual string CargaHoraria { get; set; }
        public virtual CursoOnlineTipo TipoDeCursoOnline { get; set; }
        public virtual string Instituicao { get; set; }
        public virtual string NomeDoUsuario { get; set; }
        public virtual string Documento { get; set; }
        public virtual string Email { get; set; }
        public virtual string Matricula { get; set; }
        /// <summary>
        /// Nullable enum, so a row without this value is still valid.
        /// </summary>
        public virtual Sexo? Sexo { get; set; }
        public virtual UsuarioStatus Situacao { get; set; }
        public virtual DateTime? DataDeAdmissao { get; set; }
        public virtual string NomeDaEmpresa { get; set; }
        public virtual string NomeDaDiretoria { get; set; }
        public virtual string NomeDoDepartamento { get; set; }
        public virtual string NomeDaUnidade { get; set; }
        public virtual string NomeDoCargo { get; set; }
        public virtual string NomeDoNivelDoCargo { get; set; }
        /// <summary>
        /// Department levels come as one string. The four fields below describe the user's leader.
        /// </summary>
        public virtual string DepartamentoNiveis { get; set; }
        public virtual string NomeDoLider { get; set; }
        public virtual string EmailDoLider { get; set; }
        public virtual string DocumentoDoLider { get; set; }
        public virtual string MatriculaDoLider { get; set; }
    }
}
