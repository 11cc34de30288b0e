using br.ixvanor.produto.core.aplicacao.ServicosDeNotificacao.Notificavel;
using br.ixvanor.produto.core.aplicacao.ServicosDeNotificacao;
using br.ixvanor.produto.core.aplicacao.Utilidades;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Enumeradores;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.Filtros;
using br.ixvanor.produto.core.dominio.Core.Repositorios.Projecoes;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Contratos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Filtros;
using br.ixvanor.produto.core.dominio.Produtos.LMS.InterfacesDeRepositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoOnline;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.Ranking;
using br.ixvanor.produto.core.infra.TransacaoUnica;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Uteis;
using ICSharpCode.SharpZipLib.Zip;
using NHibernate.Linq;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        #region Estrutura das abas 

        private partial class AbaTreinamentos
        {
            /// <summary>
            /// This part holds only enrolment, trained and certificate counts; the class is
            /// partial, so its other members are declared elsewhere.
            /// </summary>
            public int InscricoesReprovado { get; set; }
            public int InscricoesEmAndamento { get; set; }
            public int InscricoesAIniciar { get; set; }
            public int TreinadosObrigatorio { get; set; }
            public int TreinadosVoluntario { get; set; }
            /// <summary>
            /// Pre and post assessment averages are held as text, not numbers, so whatever reaches
            /// the sheet is written as a string and Excel will not treat these cells as numeric.
            /// </summary>
            public string MediaAvaliacoesPre { get; set; }
            public string MediaAvaliacoesPos { get; set; }
            public string PesquisasRespondidas { get; set; }
            public int CertificacoesTotal { get; set; }
            public int CertificacoesUsuariosUnicos { get; set; }
            public int CertificadosAtivos { get; set; }
            public int CertificadosEmRenovacao { get; set; }
            public int CertificadosExpirados { get; set; }
        }

        /// <summary>
        /// One row per class, with enrolment counts split by outcome.
        /// </summary>
        private class AbaTurmas
        {
            public int IdCurso { get; set; }
            public string NomeDoCurso { get; set; }
            public string OrigensConcatenadas { get; set; }
            public string CategoriasConcatenadas { get; set; }
            public string CompetenciasConcatenadas { get; set; }
            public string CargaHoraria { get; set; }
            public string NomeDaTurma { get; set; }
            /// <summary>
            /// The class start and end dates stay as nullable DateTime, unlike the text dates on
            /// the learner rows, so they can be missing.
            /// </summary>
            public DateTime? DataInicial { get; set; }
            public DateTime? DataFinal { get; set; }
            /// <summary>
            /// Seat counts are nullable, so a class with no seat limit can show an empty cell
            /// instead of zero.
            /// </summary>
            public int? QuantidadeDeVagas { get; set; }
            public int? QtdVagasDisponiveis { get; set; }
            public int Inscritos { get; set; }
            public int Concluido { get; set; }
            public int ConcluidoComPend { get; set; }
            public int Reprovado { get; set; }
            public int EmAndamento { get; set; }
            public int AIniciar { get; set; }
            public int TreinadosObrigatorio { get; set; }
            public int TreinadosVoluntario { get; set; }
            public string MediaPre { get; set; }
            public string MediaPos { get; set; }
            public string PesquisasRespondidas { get; set; }
        }

        /// <summary>
        /// One row per learner and course, with the organisation, manager and certificate fields
        /// flattened into plain columns for the sheet.
        /// </summary>
        private class AbaUsuarios
        {
            public int IdIdioma { get; set; }
            public int IdCurso { get; set; }
            /// <summary>
            /// A null class id lets a learner row exist without a class, so code that groups these
            /// rows by class has to handle the null key.
            /// </summary>
            public int? IdTurma { get; set; }
            public int IdUsuario { get; set; }
            public string NomeDoCurso { get; set; }
            public string NomeDaTurma { get; set; }
            public string OrigensConcatenadas { get; set; }
            public string CategoriasConcatenadas { get; set; }
            public string CompetenciasConcatenadas { get; set; }
            public string TipoDeCursoOnline { get; set; }
            public string CargaHoraria { get; set; }
            public string Documento { get; set; }
            public string Email { get; set; }
            public string Instituicao { get; set; }
            public string NomeDoUsuario { get; set; }
            public string Matricula { get; set; }
            public string Sexo { get; set; }
            /// <summary>
            /// Admission, enrolment, start and conclusion dates are held as strings, so their
            /// format is fixed before the row is filled and Excel will not sort these cells as
            /// dates.
            /// </summary>
            public string DataDeAdmissao { get; set; }
            public string Situacao { get; set; }
            public string PublicoAlvo { get; set; }
            public string Rodada { get; set; }
            public int? NumeroRodada { get; set; }
            public int Andamento { get; set; }
            /// <summary>
            /// A null grade differs from a grade of zero; keeping it nullable lets an ungraded
            /// learner show an empty cell instead of 0.
            /// </summary>
            public int? Nota { get; set; }
            public string DataDeInscricao { get; set; }
            public string DataDeInicio { get; set; }
            public string DataDeConclusao { get; set; }
            public string HoraDeConclusao { get; set; }
            public string NomeDaEmpresa { get; set; }
            public string NomeDaDiretoria { get; set; }
            public string NomeDoDepartamento { get; set; }
            public string NomeDaUnidade { get; set; }
            public string NomeDoCargo { get; set; }
            public string NomeDoNivelDoCargo { get; set; }
            public string Status { get; set; }
            public string StatusCurso { get; set; }
            public string MediaPre { get; set; }
            public string MediaPos { get; set; }
            public string StatusDasPesquisas { get; set; }
            /// <summary>
            /// Unlike the other status fields this one keeps the CertificadoUsuarioStatus enum
            /// rather than text, so it has to be turned into a label before it is written out.
            /// </summary>
            public CertificadoUsuarioStatus StatusDoCertificado { get; set; }
            public int? ValidadeDoCertificado { get; set; }
            public string DataDeExpiracaoDoCertificado { get; set; }
            public string DataDeLiberacaoDaRenovacaoDoCertificado { get; set; }
            public string NomeDoLider { get; set; }
            public string DocumentoDoLider { get; set; }
            public string EmailDoLider { get; set; }
            public string MatriculaDoLider { get; set; }
            /// <summary>
            /// One entry per department level, so the number of level columns can vary from row to
            /// row; this list is not created here and may be null.
            /// </summary>
            public List<string> DepartamentoNiveis { get; set; }
            public string StatusAvaliacaoPos { get; set; }
            public string Observacao { get; set; }
        }

        #endregion
    }
}
