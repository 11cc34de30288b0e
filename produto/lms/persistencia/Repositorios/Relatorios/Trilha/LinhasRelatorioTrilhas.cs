/*
 * Holds the row types of the learning path reports. Dapper fills InscricaoTrilhaUsuario,
 * ConteudoTrilha and EstadoConteudoTrilha from the query columns in DadosDeTrilhas, matching
 * column aliases to property names. RelConsolidadoTrilhas and RelConsolidadoTrilhasProgresso are
 * the rows that DadosDeTrilhas.Consolidar builds from them. The remaining classes are further
 * report rows that implement the domain's report interfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Relatorios.Trilha
{
    /// <summary>
    /// A user's data in the learning path reports, as read from the user, position and leader.
    /// </summary>
    public class RelConsolidadoTrilhasUsuario : IRelConsolidadoTrilhasUsuario
    {
        /// <summary>
        /// This is the Usuario Id, and EstadoDe uses it to find the user's states.
        /// </summary>
        public int IdUsuario { get; set; }
        public string MatriculaUsuario { get; set; }
        public string DocumentoUsuario { get; set; }
        public string NomeUsuario { get; set; }
        public string EmailUsuario { get; set; }
        public string EmpresaUsuario { get; set; }
        public string CentroCustoUsuario { get; set; }
        public string CargoUsuario { get; set; }
        public string NivelUsuario { get; set; }
        public string UnidadeUsuario { get; set; }
        public string Pais { get; set; }
        public string Estado { get; set; }
        public string Cidade { get; set; }
        /// <summary>
        /// This is the stored UsuarioStatus number; RecursoDaSituacao maps it to a resource name.
        /// </summary>
        public int StatusUsuario { get; set; }
        /// <summary>
        /// The enrolment query has no SituacaoUsuario column, so loading leaves it null.
        /// </summary>
        public string SituacaoUsuario { get; set; }
        public DateTime AdmissaoUsuario { get; set; }
        /// <summary>
        /// The leader fields are null when the user's position has no parent position, or when that
        /// parent position has no holder.
        /// </summary>
        public string DocumentoLider { get; set; }
        public string MatriculaLider { get; set; }
        public string NomeLider { get; set; }
        public string EmailLider { get; set; }
        /// <summary>
        /// The department levels come as one text with the levels separated by "|".
        /// </summary>
        public string DepartamentoNiveis { get; set; }

        /// <summary>
        /// For example, "A|B|C" gives three entries, and a null or empty text gives an empty array.
        /// </summary>
        public string[] DepartamentoNiveisList => string.IsNullOrEmpty(DepartamentoNiveis) ? new string[0] : DepartamentoNiveis.Split('|');
    }

    /// <summary>
    /// A user's enrolment in a path, with the user's data.
    /// </summary>
    public class InscricaoTrilhaUsuario : RelConsolidadoTrilhasUsuario
    {
        /// <summary>
        /// ConteudosDa matches contents on this Id.
        /// </summary>
        public int IdTrilha { get; set; }
        public DateTime Inscricao { get; set; }
        public bool VinculoTrilhaAtual { get; set; }
        /// <summary>
        /// Consolidar reports a missing grade as 0.
        /// </summary>
        public decimal? NotaAvaliacaoFinal { get; set; }
    }

    /// <summary>
    /// A content of a path, with the title of its sub-path in the report's language.
    /// </summary>
    public class ConteudoTrilha
    {
        public int Id { get; set; }
        public int IdTrilha { get; set; }
        /// <summary>
        /// The value is null when the content is outside any sub-path; Consolidar groups progress
        /// by it.
        /// </summary>
        public int? IdSubTrilha { get; set; }
        public string Tipo { get; set; }
        public string Titulo { get; set; }
        public string Requisito { get; set; }
        public bool Mandatorio { get; set; }
        public int? PrazoDeRealizacao { get; set; }
        /// <summary>
        /// The title comes in the report language, falling back to the language with the lowest Id.
        /// </summary>
        public string Subtrilha { get; set; }
    }

    /// <summary>
    /// A user's state in a content.
    /// </summary>
    public class EstadoConteudoTrilha
    {
        public int IdTrilhaConteudo { get; set; }
        public int IdUsuario { get; set; }
        /// <summary>
        /// This value is compared with the StatusConcluido and StatusEmAndamento constants of
        /// DadosDeTrilhas.
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// The grades are averaged per sub-path in Consolidar, and states without a grade are
        /// skipped.
        /// </summary>
        public int? Nota { get; set; }
        public string AvaliacaoPre { get; set; }
        public string AvaliacaoPos { get; set; }
        public string Pesquisas { get; set; }
        /// <summary>
        /// Consolidar takes the latest of these dates for both the path and the sub-path dates.
        /// </summary>
        public DateTime? DataConclusao { get; set; }
    }

    /// <summary>
    /// There is one entry per sub-path, or for contents outside any sub-path, of a consolidated
    /// row.
    /// </summary>
    public class RelConsolidadoTrilhasProgresso : IRelConsolidadoTrilhasProgresso
    {
        public int? IdSubTrilha { get; set; }
        /// <summary>
        /// This is the percentage of the sub-path's contents concluded, rounded to 2 places.
        /// </summary>
        public decimal ProgressoSubTrilha { get; set; }
        public decimal NotaSubTrilha { get; set; }
        /// <summary>
        /// The value is DateTime.MinValue when no content of the sub-path has a conclusion date.
        /// </summary>
        public DateTime DataAvaliacaoSubTrilha { get; set; }
    }

    /// <summary>
    /// One row per enrolment, built by DadosDeTrilhas.Consolidar.
    /// </summary>
    public class RelConsolidadoTrilhas : IRelConsolidadoTrilhas
    {
        public int IdUsuario { get; set; }
        /// <summary>
        /// This holds the enrolment itself, which also carries the user's data.
        /// </summary>
        public IRelConsolidadoTrilhasUsuario Usuario { get; set; }
        public IEnumerable<IRelConsolidadoTrilhasProgresso> Progresso { get; set; }
        public bool VinculoTrilhaAtual { get; set; }
        public DateTime Inscricao { get; set; }
        public string StatusTrilha { get; set; }
        public int TotalConteudosTrilha { get; set; }
        public int TotalConcluidosTrilha { get; set; }
        /// <summary>
        /// Pending counts every content not concluded, including contents that are in progress and
        /// contents never started.
        /// </summary>
        public int TotalConteudosPendentesTrilha { get; set; }
        public decimal NotaAvaliacaoFinal { get; set; }

        /// <summary>
        /// The share of the contents concluded, in percent.
        /// </summary>
        public decimal ProgressoTrilha { get; set; }
        /// <summary>
        /// Counts only the states whose Status is emAndamento.
        /// </summary>
        public int TotalEmAndamentoTrilha { get; set; }
        /// <summary>
        /// The value stays null unless every content of the path is concluded.
        /// </summary>
        public DateTime? DataConclusao { get; set; }
    }

    /// <summary>
    /// A per-user summary row with the same counters as RelConsolidadoTrilhas but a single decimal
    /// Progresso.
    /// </summary>
    public class RelConsolidadoTrilhasMandatorias : IRelConsolidadoTrilhasMandatorias
    {
        public int IdUsuario { get; set; }
        public IRelConsolidadoTrilhasUsuario Usuario { get; set; }
        public string StatusTrilha { get; set; }
        public decimal Progresso { get; set; }
        public int TotalConteudosTrilha { get; set; }
        public int TotalConcluidosTrilha { get; set; }
        public int TotalConteudosPendentesTrilha { get; set; }
    }

    /// <summary>
    /// A flat row that pairs a user's data and leader with one content's data and the user's state
    /// in it.
    /// </summary>
    public class RelDetalhadoTrilhas : IRelDetalhadoTrilhas
    {
        public int IdUsuario { get; set; }
        public string Matricula { get; set; }
        public string Documento { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public string Empresa { get; set; }
        public string CentroCusto { get; set; }
        /// <summary>
        /// The department levels as an array, in the same shape that DepartamentoNiveisList
        /// produces.
        /// </summary>
        public string[] DepartamentoNiveis { get; set; }
        public string Cargo { get; set; }
        public string Nivel { get; set; }
        public string Unidade { get; set; }
        public string Pais { get; set; }
        public string Estado { get; set; }
        public string Cidade { get; set; }
        public string Situacao { get; set; }
        public DateTime DataAdmissao { get; set; }
        public bool VinculoTrilhaAtual { get; set; }
        public DateTime Inscricao { get; set; }
        public string LiderDocumento { get; set; }
        public string LiderMatricula { get; set; }
        public string LiderNome { get; set; }
        public string LiderEmail { get; set; }
        public string Subtrilha { get; set; }
        public string TipoConteudoTrilha { get; set; }
        /// <summary>
        /// The value is nullable, unlike ConteudoTrilha.Id.
        /// </summary>
        public int? IdTrilhaConteudo { get; set; }
        public string TituloConteudo { get; set; }
        public string Requisito { get; set; }
        public bool Mandatorio { get; set; }
        public string StatusConteudo { get; set; }
        public int? Nota { get; set; }
        public int? PrazoDeRealizacao { get; set; }
        public int? DiasRestantes { get; set; }
        public string AvaliacaoPre { get; set; }
        public string AvaliacaoPos { get; set; }
        public string Pesquisas { get; set; }
    }

    /// <summary>
    /// A row that pairs a request with its applicant's data and one approver's data and level.
    /// </summary>
    public class RelatorioSolicitacoesPendenteTrilhas : IRelatorioSolicitacoesPendenteTrilhas
    {
        public int Id { get; set; }
        public string Titulo { get; set; }
        public string Descricao { get; set; }
        public int QuantidadeNivelAprovacao { get; set; }
        public string DocumentoTipo { get; set; }
        public string Documento { get; set; }
        public string Nome { get; set; }
        public string Status { get; set; }
        public string Matricula { get; set; }
        public string Empresa { get; set; }
        public string CentroCusto { get; set; }
        public string Departamento { get; set; }
        public string Cargo { get; set; }
        public string NiveDeCargo { get; set; }
        public string Unidade { get; set; }
        public string Pais { get; set; }
        public DateTime DataSolicitacao { get; set; }
        public DateTime DataPrazoAprovacao { get; set; }
        public int? IdUsuario { get; set; }
        public string NomeAprovador { get; set; }
        public string documentoTipoAprovador { get; set; }
        public string documentoAprovador { get; set; }
        public string EmailAprovador { get; set; }
        public int NivelAprovador { get; set; }
        public int? TipoDocumentoUsuario { get; set; }
        public int? TipoDocumentoAprovador { get; set; }
    }
}
