/*
 * Builds the report of path requests still awaiting approval. It first refreshes the concatenated
 * department levels through the unit of work. It then runs one SQL query on a separate read-only
 * connection, returning a row per pending request and current approver. Finally it fills in, in
 * memory, the translated status, a readable department path and the names of the document types.
 * The refresh runs before the query, which joins DepartamentoNiveisConcatenados.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha;
using br.ixvanor.produto.lms.persistencia.Repositorios.Relatorios.Trilha;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelatorioSolicitacoesPendenteTrilhas
    {
        /// <summary>
        /// SolicitacaoTrilha.Status of a request still awaiting its approvals.
        /// </summary>
        private const int StatusPendente = 1;

        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;

        public RepositorioRelatorioSolicitacoesPendenteTrilhas(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IServicoIdioma servicoIdioma,
            IRepositorioUsuario repositorioUsuario)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _servicoIdioma = servicoIdioma;
            _repositorioUsuario = repositorioUsuario;
        }

        /// <summary>
        /// The pending requests, one row per approver of the level each one waits on (its lowest
        /// level with undecided approvers), path titles and texts in the language (titles and department levels missing in it in the default one).
        /// </summary>
        public IEnumerable<IRelatorioSolicitacoesPendenteTrilhas> ObterRelatorio(int idIdioma)
        {
            // An id with no matching language falls back to the default one. The chosen language's
            // Id then drives the SQL, and its Sigla drives the texts.
            var idioma = _servicoIdioma.ObterPorId(idIdioma) ?? _servicoIdioma.ObterIdiomaPadrao();
            new core.persistencia.Repositorios.RepositorioDepartamentoNiveisConcatenados(_unidadeDeTrabalho).AtualizarDepartamentosNiveisConcatenados();

            // The connection is opened per call from the read-only connection string and disposed
            // when the method returns; the list is fully read before that.
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The approval join keeps only undecided approvals on the request's lowest
                // undecided level. Example: with level 1 fully decided, two undecided approvers on
                // level 2 and one on level 3, the request gives two rows, one per level-2
                // approver. A request with no undecided approval gives no row.
                // QuantidadeNivelAprovacao counts all distinct levels, decided or not, and
                // DataPrazoAprovacao adds PrazoAprovacaoEmDias to the request date. Titles and
                // department levels fall back to the language with the lowest Id. The ordering
                // keeps each request's approvers together, sorted by name.
                var solicitacoes = conexao.Query<RelatorioSolicitacoesPendenteTrilhas>(@"SELECT s.Id, ISNULL(tt.Titulo, ttp.Titulo) AS Titulo, s.Descricao,
                        (SELECT COUNT(DISTINCT n.Nivel) FROM SolicitacaoTrilhaAprovacao n WHERE n.IdSolicitacaoTrilha = s.Id) AS QuantidadeNivelAprovacao,
                        u.Documento, u.Nome, u.Matricula, e.Nome AS Empresa, cc.Nome AS CentroCusto, ISNULL(dn.DepartamentoNiveis, dnp.DepartamentoNiveis) AS Departamento,
                        c.Nome AS Cargo, nc.Nome AS NiveDeCargo, un.Nome AS Unidade, pa.Nome AS Pais, s.DataSolicitacao,
                        DATEADD(day, s.PrazoAprovacaoEmDias, s.DataSolicitacao) AS DataPrazoAprovacao, s.IdUsuario,
                        ap.Nome AS NomeAprovador, ap.Documento AS documentoAprovador, ap.Email AS EmailAprovador, a.Nivel AS NivelAprovador,
                        u.TipoDocumento AS TipoDocumentoUsuario, ap.TipoDocumento AS TipoDocumentoAprovador
                    FROM SolicitacaoTrilha s
                    INNER JOIN Usuario u ON u.Id = s.IdUsuario
                    INNER JOIN SolicitacaoTrilhaAprovacao a ON a.IdSolicitacaoTrilha = s.Id AND a.Aprovado IS NULL
                        AND a.Nivel = (SELECT MIN(m.Nivel) FROM SolicitacaoTrilhaAprovacao m WHERE m.IdSolicitacaoTrilha = s.Id AND m.Aprovado IS NULL)
                    INNER JOIN Usuario ap ON ap.Id = a.IdAprovador
                    LEFT JOIN TrilhaTraducao tt ON tt.IdTrilha = s.IdTrilha AND tt.IdIdioma = @idIdioma
                    LEFT JOIN TrilhaTraducao ttp ON ttp.IdTrilha = s.IdTrilha AND ttp.IdIdioma = (SELECT MIN(Id) FROM Idioma)
                    LEFT JOIN Posicao p ON p.Id = u.IdPosicao
                    LEFT JOIN Empresa e ON e.Id = p.IdEmpresa
                    LEFT JOIN CentroCusto cc ON cc.Id = p.IdCentroCusto
                    LEFT JOIN Cargo c ON c.Id = p.IdCargo
                    LEFT JOIN NivelCargo nc ON nc.Id = p.IdNivelCargo
                    LEFT JOIN Unidade un ON un.Id = p.IdUnidade
                    LEFT JOIN Pais pa ON pa.Id = u.IdPais
                    LEFT JOIN DepartamentoNiveisConcatenados dn ON dn.IdOriginal = p.IdDepartamento AND dn.IdIdioma = @idIdioma
                    LEFT JOIN DepartamentoNiveisConcatenados dnp ON dnp.IdOriginal = p.IdDepartamento AND dnp.IdIdioma = (SELECT MIN(Id) FROM Idioma)
                    WHERE s.Status = @statusPendente
                    ORDER BY s.DataSolicitacao, s.Id, ap.Nome", new { idIdioma = idioma.Id, statusPendente = StatusPendente }).ToList();

                // Resolves texts in the chosen language by its Sigla; every row receives the same
                // Pendente text.
                var textos = DadosDeTrilhas.Textos(idioma.Sigla);
                foreach (var solicitacao in solicitacoes)
                {
                    solicitacao.Status = textos("Pendente");
                    // Levels arrive joined by '|', so "Diretoria|Vendas" becomes "Diretoria /
                    // Vendas"; a null department stays null.
                    solicitacao.Departamento = solicitacao.Departamento?.Replace("|", " / ");
                    // The learner's and the approver's document types both go from stored numbers
                    // to enum names.
                    solicitacao.DocumentoTipo = NomeDoTipoDeDocumento(solicitacao.TipoDocumentoUsuario);
                    solicitacao.documentoTipoAprovador = NomeDoTipoDeDocumento(solicitacao.TipoDocumentoAprovador);
                }

                return solicitacoes;
            }
        }

        /// <summary>
        /// Null gives an empty string. A number gives the TipoDeDocumento member name, or the
        /// number's digits when no member has that value.
        /// </summary>
        private static string NomeDoTipoDeDocumento(int? tipo)
        {
            return tipo.HasValue ? ((core.dominio.Core.ObjetosValor.TipoDeDocumento)tipo.Value).ToString() : string.Empty;
        }
    }
}
