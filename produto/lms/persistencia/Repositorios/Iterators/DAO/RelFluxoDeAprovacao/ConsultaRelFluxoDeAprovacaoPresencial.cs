/*
 * Builds one report row for each in-person class enrolment request, or each cancellation request,
 * that the parameters select. It first assembles a SQL query, appending a filter clause only for
 * each parameter that is set. It then loads the approvers of every returned request in a second
 * query on the same connection. Converta receives each request together with its own approvers,
 * splits them into numbered levels and the final approver, and maps the row and approvers into the
 * report DTOs. Situacao turns a stored user status number into its name for the learner and for
 * every approver.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao;
using br.ixvanor.produto.lms.dominio.ObjetosValor.RelCursoPresencial;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.DAO.RelFluxoDeAprovacao
{
    /// <summary>
    /// Reads the enrolment (or cancellation) requests of in-person classes that the parameters
    /// select, of the users the logged-in user may see, with their class, learner and approvers
    /// (level 0 is the final approver).
    /// </summary>
    public static class ConsultaRelFluxoDeAprovacaoPresencial
    {
        /// <summary>
        /// Both queries run on one read-only connection, and the conversion also happens inside the
        /// using block. Every returned row has already been read into memory before the connection
        /// is disposed. An empty result gives an empty list, and the approver query is never run in
        /// that case.
        /// </summary>
        public static List<DadosRelFluxoAprovacaoDTO> Obtenha(ParametrosRelCursoPresencial parametros, bool ehCancelamento)
        {
            var curso = parametros.ParametrosDeCurso;
            var usuario = parametros.ParametrosDeUsuario;
            // Each request is joined to one course report row: the lowest Id among the class's
            // rows in @Idioma. When the class has no row in that language, the lowest Id in any
            // language is used instead. Publico is the lowest audience value among the learner's
            // registrations in the class, or null when the learner has none. If the logged-in user
            // has no UsuarioRestricaoEmpresa rows, every company passes. Otherwise only users
            // whose position belongs to a listed company pass, so users with no position are left
            // out.
            var sql = @"SELECT s.Id, s.IdTurma, s.Status, s.StatusAtualDaInscricao, s.Justificativa, s.ListaDeEspera, s.DataDeSolicitacao,
                        s.DataDeAprovacaoOuCancelamento, s.UltimaAtualizacao, c.IdCurso, c.TituloDoCurso, c.TipoDoCurso, c.ConteudoDoCurso,
                        c.OrigensConcatenadas, c.CategoriasCursoConcatenadas, c.CargaHorariaDoCurso, c.Fornecedor, c.CNPJDoFornecedor,
                        c.TituloDaAula, c.TituloDaTurma, c.LocalDaTurma, c.DataDaAgenda, c.DataInicioDaTurma, c.DataFimDaTurma,
                        u.Documento, u.Email, u.Matricula, u.Nome, u.NomeCivil, u.Status AS StatusDoUsuario, u.Sexo, u.DataAdmissao,
                        e.Nome AS Empresa, di.Nome AS Diretoria, d.Nome AS Departamento, cc.Nome AS CentroCusto, un.Nome AS Unidade,
                        nc.Nome AS NivelCargo, cg.Nome AS Cargo, ot.Descricao AS OrgaoResponsavel,
                        (SELECT MIN(r.Publico) FROM CursoPresencialUsuarioRegistro r WHERE r.IdUsuario = s.IdUsuario AND r.IdTurma = s.IdTurma) AS Publico
                    FROM SolicitacaoCursoPresencial s
                    INNER JOIN RelatorioCursoPresencialCursos c ON c.Id = (SELECT MIN(c2.Id) FROM RelatorioCursoPresencialCursos c2 WHERE c2.IdTurma = s.IdTurma
                        AND (c2.IdIdioma = @Idioma OR NOT EXISTS (SELECT 1 FROM RelatorioCursoPresencialCursos c3 WHERE c3.IdTurma = s.IdTurma AND c3.IdIdioma = @Idioma)))
                    INNER JOIN Usuario u ON u.Id = s.IdUsuario
                    LEFT JOIN Posicao p ON p.Id = u.IdPosicao
                    LEFT JOIN Empresa e ON e.Id = p.IdEmpresa
                    LEFT JOIN Departamento d ON d.Id = p.IdDepartamento
                    LEFT JOIN CentroCusto cc ON cc.Id = p.IdCentroCusto
                    LEFT JOIN Unidade un ON un.Id = p.IdUnidade
                    LEFT JOIN Diretoria di ON di.Id = un.IdDiretoria
                    LEFT JOIN NivelCargo nc ON nc.Id = p.IdNivelCargo
                    LEFT JOIN Cargo cg ON cg.Id = p.IdCargo
                    LEFT JOIN OrgaoResponsavelTraducao ot ON ot.IdOrgaoResponsavel = u.IdOrgaoResponsavel AND ot.IdIdioma = @Idioma
                    WHERE s.EhCancelamento = @ehCancelamento
                      AND (NOT EXISTS (SELECT 1 FROM UsuarioRestricaoEmpresa re WHERE re.IdUsuario = @IdUsuarioLogado)
                           OR p.IdEmpresa IN (SELECT re.IdEmpresa FROM UsuarioRestricaoEmpresa re WHERE re.IdUsuario = @IdUsuarioLogado))";
            // A list filter is added only when its list has items; a null or empty list means no
            // filter. Dapper expands "IN @Cursos" and the other list parameters into one value per
            // item.
            if (curso.ListaDeIdCurso != null && curso.ListaDeIdCurso.Any()) sql += " AND c.IdCurso IN @Cursos";
            if (curso.ListaDeIdOrigem != null && curso.ListaDeIdOrigem.Any()) sql += " AND c.IdOrigemDoCurso IN @Origens";
            // Either end of the date range can be given alone, and each end is checked separately.
            if (curso.IntervaloDeDatas?.DataInicio != null) sql += " AND s.DataDeSolicitacao >= @DataInicio";
            // DataFim is sent as midnight of the day after its date, so that the strict "<" keeps
            // the whole end day. For example, an end of 15:00 on a day becomes 00:00 of the next
            // day, and a request made at 18:00 that day still counts.
            if (curso.IntervaloDeDatas?.DataFim != null) sql += " AND s.DataDeSolicitacao < @DataFim";
            if (usuario.ListaDeIdUsuario != null && usuario.ListaDeIdUsuario.Any()) sql += " AND s.IdUsuario IN @Usuarios";
            // An EmpresaId of 0 means that no company filter is applied.
            if (usuario.EmpresaId != 0) sql += " AND p.IdEmpresa = @EmpresaId";
            if (usuario.ListaDeIdDepartamento != null && usuario.ListaDeIdDepartamento.Any()) sql += " AND p.IdDepartamento IN @Departamentos";
            if (usuario.ListaDeIdUnidade != null && usuario.ListaDeIdUnidade.Any()) sql += " AND p.IdUnidade IN @Unidades";
            if (usuario.Situacao != null && usuario.Situacao.Any()) sql += " AND u.Status IN @Situacao";
            // Putting s.Id last gives a fixed order to requests that share the same course, class
            // and learner name.
            sql += " ORDER BY c.TituloDoCurso, c.TituloDaTurma, u.Nome, s.Id";

            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The anonymous object carries every optional parameter, whether or not its clause
                // was appended. The untyped Query returns dynamic rows, so columns are reached by
                // their SQL names or aliases.
                var solicitacoes = conexao.Query(sql, new
                {
                    parametros.Idioma, parametros.IdUsuarioLogado, ehCancelamento,
                    Cursos = curso.ListaDeIdCurso, Origens = curso.ListaDeIdOrigem,
                    DataInicio = curso.IntervaloDeDatas?.DataInicio, DataFim = curso.IntervaloDeDatas?.DataFim?.Date.AddDays(1),
                    Usuarios = usuario.ListaDeIdUsuario, usuario.EmpresaId, Departamentos = usuario.ListaDeIdDepartamento,
                    Unidades = usuario.ListaDeIdUnidade, usuario.Situacao
                }).ToList();
                // The Ids are cast to int because the rows are dynamic.
                var ids = solicitacoes.Select(s => (int)s.Id).ToList();
                // Approvers are ordered by request and then by level. Each request's list
                // therefore comes in level order, and that order carries into Aprovadores. When
                // there are no requests, an empty list stands in and no second query is made.
                var aprovadores = ids.Any()
                    ? conexao.Query(@"SELECT a.IdSolicitacao, a.Nivel, a.Status, a.Justificativa, a.Data, u.Documento, u.Nome, u.Email, u.Status AS StatusDoUsuario
                            FROM SolicitacaoCursoPresencialAprovador a INNER JOIN Usuario u ON u.Id = a.IdUsuario
                            WHERE a.IdSolicitacao IN @ids ORDER BY a.IdSolicitacao, a.Nivel", new { ids }).ToList()
                    : new List<dynamic>();

                // Each request scans the whole approver list for its own Id. The explicit cast
                // turns the dynamic result of Converta back into the DTO type.
                return solicitacoes.Select(s => (DadosRelFluxoAprovacaoDTO)Converta(s, aprovadores.Where(a => (int)a.IdSolicitacao == (int)s.Id).ToList(), ehCancelamento)).ToList();
            }
        }

        private static DadosRelFluxoAprovacaoDTO Converta(dynamic s, List<dynamic> aprovadores, bool ehCancelamento)
        {
            // Only levels above 0 become numbered approvers, kept in the level order of the query.
            // A missing approval date becomes DateTime.MinValue.
            var niveis = aprovadores.Where(a => (int)a.Nivel > 0).Select(a => new AprovadorFluxoAprovacaoDTO
            {
                DocumentoNivel = a.Documento, NomeNivel = a.Nome, EmailNivel = a.Email, SituacaoNivel = Situacao(a.StatusDoUsuario),
                StatusNivel = a.Status, JustificativaNivel = a.Justificativa, DataNivel = a.Data ?? default(DateTime)
            }).ToList();
            // Level 0 is kept apart as the final approver. When several level-0 rows exist, the
            // first is taken. When there are none, the final approver DTO is left empty.
            var final = aprovadores.FirstOrDefault(a => (int)a.Nivel == 0);
            // Convert.ToInt32 accepts whatever numeric type the database returns for the MIN
            // value.
            int? publico = s.Publico == null ? (int?)null : Convert.ToInt32(s.Publico);
            // Assigning the dynamic values to DateTime? variables lets "?.ToString" below give
            // null for missing dates.
            DateTime? admissao = s.DataAdmissao;
            DateTime? agenda = s.DataDaAgenda;
            // The stored load is converted to decimal and then formatted by
            // ObterCargaHorariaNoFormatoHHmm.
            decimal cargaHoraria = Convert.ToDecimal(s.CargaHorariaDoCurso);
            // Missing class and approval dates become DateTime.MinValue. A missing last update
            // falls back to the request date. Enum numbers are shown by name, while a missing sex
            // or audience gives an empty string. The request justification is filled only for
            // cancellations. The numbered approvers go into AprovadoresCancelamento for
            // cancellations and into Aprovadores otherwise, and the other list is left empty.
            // NiveisDeAprovacao counts only levels above 0.
            return new DadosRelFluxoAprovacaoDTO
            {
                Curso = new CursoFluxoAprovacaoDTO
                {
                    Id = (int)s.IdCurso, Titulo = s.TituloDoCurso, Tipo = ((CursoPresencialTipo)Convert.ToInt32(s.TipoDoCurso)).ToString(),
                    ConteudoCurso = s.ConteudoDoCurso ?? string.Empty, Origens = s.OrigensConcatenadas, Categorias = s.CategoriasCursoConcatenadas,
                    CargaHoraria = cargaHoraria.ObterCargaHorariaNoFormatoHHmm()
                },
                Fornecedor = new FornecedorFluxoAprovacaoDTO { NomeFantasia = s.Fornecedor, CNPJ = s.CNPJDoFornecedor },
                Aula = new AulaFluxoAprovacaoDTO { Descricao = s.TituloDaAula },
                Turma = new TurmaFluxoAprovacaoDTO { Id = (int)s.IdTurma, Descricao = s.TituloDaTurma },
                LocalDaTurma = s.LocalDaTurma,
                DataAgenda = agenda?.ToString("dd/MM/yyyy"),
                DataInicio = s.DataInicioDaTurma ?? default(DateTime),
                DataFim = s.DataFimDaTurma ?? default(DateTime),
                Usuario = new UsuarioFluxoAprovacaoDTO
                {
                    DocumentoNumero = s.Documento, Email = s.Email, Matricula = s.Matricula, Nome = s.Nome, NomeCivil = s.NomeCivil,
                    Situacao = Situacao(s.StatusDoUsuario), EmpresaDescricao = s.Empresa, DiretoriaDescricao = s.Diretoria, Departamento = s.Departamento,
                    CentroCustoDescricao = s.CentroCusto, UnidadeDescricao = s.Unidade, CargoNivel = s.NivelCargo, CargoDescricao = s.Cargo,
                    Sexo = s.Sexo == null ? string.Empty : ((Sexo)Convert.ToInt32(s.Sexo)).ToString(),
                    Admissao = admissao?.ToString("dd/MM/yyyy"),
                    PublicoAlvo = publico == null ? string.Empty : ((CursoUsuarioPublico)publico.Value).ToString(),
                    OrgaoResponsavel = s.OrgaoResponsavel
                },
                FluxoDeAprovacao = new FluxoDeAprovacaoDTO
                {
                    ListaDeEspera = Convert.ToBoolean(s.ListaDeEspera) ? "Sim" : "Não",
                    DataDeSolicitacao = s.DataDeSolicitacao,
                    DataDeAprovacaoOuCancelamento = s.DataDeAprovacaoOuCancelamento ?? default(DateTime),
                    UltimaAtualizacao = s.UltimaAtualizacao ?? s.DataDeSolicitacao,
                    NiveisDeAprovacao = niveis.Count
                },
                StatusSolicitacao = s.Status,
                JustificativaSolicitacao = ehCancelamento ? s.Justificativa : null,
                StatusAtualDaInscricao = s.StatusAtualDaInscricao,
                Aprovadores = ehCancelamento ? new List<AprovadorFluxoAprovacaoDTO>() : niveis,
                AprovadoresCancelamento = ehCancelamento ? niveis : new List<AprovadorFluxoAprovacaoDTO>(),
                AprovadorFinal = final == null ? new AprovadorFinalFluxoAprovacaoDTO() : new AprovadorFinalFluxoAprovacaoDTO
                {
                    DocumentoAprovadorFinal = final.Documento, NomeAprovadorFinal = final.Nome, EmailAprovadorFinal = final.Email,
                    SituacaoAprovadorFinal = Situacao(final.StatusDoUsuario), StatusAprovadorFinal = final.Status,
                    JustificativaAprovadorFinal = final.Justificativa, DataAprovadorFinal = final.Data ?? default(DateTime)
                }
            };
        }

        /// <summary>
        /// A null status gives an empty string. A number that is not defined in UsuarioStatus
        /// prints as its digits.
        /// </summary>
        private static string Situacao(object status)
        {
            return status == null ? string.Empty : ((UsuarioStatus)Convert.ToInt32(status)).ToString();
        }
    }
}
