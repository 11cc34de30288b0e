/*
 * Loads three flat lists for the learning path reports: enrolments with user data, path contents,
 * and users' states in those contents. All three are selected by the same condition text placed
 * into each query. Report code then looks up contents by path and states by content and user
 * through ConteudosDa and EstadoDe. Consolidar uses those lookups to turn one enrolment into its
 * summary row, with per-sub-path progress. The static helpers map user statuses to resource names
 * and load the resource texts of a culture.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Relatorios.Trilha
{
    /// <summary>
    /// The enrolments, contents and content states the learning path reports are made of, and the
    /// rules that sum a user's contents up: a content counts as concluded when its state is
    /// "Concluido"; a path is "Concluido" when every content is, "emAndamento" once the user has a
    /// state in any content, "aIniciar" before that.
    /// </summary>
    public class DadosDeTrilhas
    {
        /// <summary>
        /// These values are compared with the Status strings of EstadoConteudoTrilha, and
        /// Consolidar returns them as the path status.
        /// </summary>
        public const string StatusConcluido = "Concluido";
        public const string StatusEmAndamento = "emAndamento";
        public const string StatusAIniciar = "aIniciar";

        /// <summary>
        /// The enrolments in the path given by @idTrilha.
        /// </summary>
        public const string DaTrilha = "t.Id = @idTrilha";

        /// <summary>
        /// The enrolments in the mandatory paths, or only in the one given by @idTrilha when it is not 0.
        /// </summary>
        public const string DasTrilhasMandatorias = "t.Mandatoria = 1 AND (@idTrilha = 0 OR t.Id = @idTrilha)";

        private const string SqlInscricoes = @"SELECT tu.IdTrilha, tu.DataInscricao AS Inscricao, tu.Atual AS VinculoTrilhaAtual, tu.NotaAvaliacaoFinal,
                u.Id AS IdUsuario, u.Matricula AS MatriculaUsuario, u.Documento AS DocumentoUsuario, u.Nome AS NomeUsuario, u.Email AS EmailUsuario,
                e.Nome AS EmpresaUsuario, cc.Nome AS CentroCustoUsuario, c.Nome AS CargoUsuario, nc.Nome AS NivelUsuario, un.Nome AS UnidadeUsuario,
                pa.Nome AS Pais, u.Estado, u.Cidade, u.Status AS StatusUsuario, u.DataAdmissao AS AdmissaoUsuario,
                l.Documento AS DocumentoLider, l.Matricula AS MatriculaLider, l.Nome AS NomeLider, l.Email AS EmailLider, dn.DepartamentoNiveis
            FROM TrilhaUsuario tu
            INNER JOIN Trilha t ON t.Id = tu.IdTrilha
            INNER JOIN Usuario u ON u.Id = tu.IdUsuario
            LEFT JOIN Posicao p ON p.Id = u.IdPosicao
            LEFT JOIN Empresa e ON e.Id = p.IdEmpresa
            LEFT JOIN CentroCusto cc ON cc.Id = p.IdCentroCusto
            LEFT JOIN Cargo c ON c.Id = p.IdCargo
            LEFT JOIN NivelCargo nc ON nc.Id = p.IdNivelCargo
            LEFT JOIN Unidade un ON un.Id = p.IdUnidade
            LEFT JOIN Pais pa ON pa.Id = u.IdPais
            LEFT JOIN DepartamentoNiveisConcatenados dn ON dn.IdOriginal = p.IdDepartamento AND dn.IdIdioma = @idIdioma
            LEFT JOIN Posicao pp ON pp.Id = p.IdPosicaoPai
            LEFT JOIN Usuario l ON l.Id = pp.IdUsuario
            WHERE {0}
            ORDER BY u.Nome, tu.Id";

        private const string SqlConteudos = @"SELECT c.Id, c.IdTrilha, c.IdSubTrilha, c.Tipo, c.Titulo, c.Requisito, c.Mandatorio, c.PrazoDeRealizacao, ISNULL(tt.Titulo, ttp.Titulo) AS Subtrilha
            FROM TrilhaConteudo c
            INNER JOIN Trilha t ON t.Id = c.IdTrilha
            LEFT JOIN TrilhaSubTrilha st ON st.IdTrilha = c.IdTrilha AND st.IdSubtrilha = c.IdSubTrilha
            LEFT JOIN TrilhaTraducao tt ON tt.IdTrilha = c.IdSubTrilha AND tt.IdIdioma = @idIdioma
            LEFT JOIN TrilhaTraducao ttp ON ttp.IdTrilha = c.IdSubTrilha AND ttp.IdIdioma = (SELECT MIN(Id) FROM Idioma)
            WHERE {0}
            ORDER BY st.Ordem, c.Id";

        /// <summary>
        /// This query returns the states of every user in the selected paths' contents. Matching a
        /// state to an enrolment happens later, in EstadoDe.
        /// </summary>
        private const string SqlEstados = @"SELECT cu.IdTrilhaConteudo, cu.IdUsuario, cu.Status, cu.Nota, cu.AvaliacaoPre, cu.AvaliacaoPos, cu.Pesquisas, cu.DataConclusao
            FROM TrilhaConteudoUsuario cu
            INNER JOIN TrilhaConteudo c ON c.Id = cu.IdTrilhaConteudo
            INNER JOIN Trilha t ON t.Id = c.IdTrilha
            WHERE {0}";

        public List<InscricaoTrilhaUsuario> Inscricoes { get; private set; }
        public List<ConteudoTrilha> Conteudos { get; private set; }
        public List<EstadoConteudoTrilha> Estados { get; private set; }

        /// <summary>
        /// Reads the enrolments in the paths the condition (DaTrilha or DasTrilhasMandatorias)
        /// selects, with their contents and the enrolled users' states, texts in the language.
        /// </summary>
        public static DadosDeTrilhas Carregar(IUnidadeDeTrabalho unidadeDeTrabalho, string condicao, int idTrilha, int idIdioma)
        {
            // The concatenated department table is refreshed through the unit of work before the
            // enrolment query, which joins that table, is read. The reads themselves then use a
            // separate read-only connection.
            new RepositorioDepartamentoNiveisConcatenados(unidadeDeTrabalho).AtualizarDepartamentosNiveisConcatenados();

            // The same parameter object serves all three queries, and SqlEstados uses only
            // idTrilha.
            var parametros = new { idTrilha, idIdioma };
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The three queries run one after another, and each is fully read into a list
                // before the connection closes.
                return new DadosDeTrilhas
                {
                    Inscricoes = conexao.Query<InscricaoTrilhaUsuario>(string.Format(SqlInscricoes, condicao), parametros).ToList(),
                    Conteudos = conexao.Query<ConteudoTrilha>(string.Format(SqlConteudos, condicao), parametros).ToList(),
                    Estados = conexao.Query<EstadoConteudoTrilha>(string.Format(SqlEstados, condicao), parametros).ToList()
                };
            }
        }

        /// <summary>
        /// Each call does a linear scan over all contents.
        /// </summary>
        public IEnumerable<ConteudoTrilha> ConteudosDa(InscricaoTrilhaUsuario inscricao)
        {
            return Conteudos.Where(conteudo => conteudo.IdTrilha == inscricao.IdTrilha);
        }

        /// <summary>
        /// Returns null when the user has no state for the content.
        /// </summary>
        public EstadoConteudoTrilha EstadoDe(ConteudoTrilha conteudo, int idUsuario)
        {
            return Estados.FirstOrDefault(estado => estado.IdTrilhaConteudo == conteudo.Id && estado.IdUsuario == idUsuario);
        }

        /// <summary>
        /// Sums the user's states in the contents up into the consolidated row of the enrolment.
        /// </summary>
        public RelConsolidadoTrilhas Consolidar(InscricaoTrilhaUsuario inscricao)
        {
            // Example: 4 contents and 3 states, 2 of them concluded. This gives StatusTrilha
            // emAndamento, 2 concluded, 2 pending and ProgressoTrilha 50.00.
            var conteudos = ConteudosDa(inscricao).ToList();
            var estados = conteudos.Select(conteudo => EstadoDe(conteudo, inscricao.IdUsuario)).Where(estado => estado != null).ToList();
            var concluidos = estados.Count(estado => estado.Status == StatusConcluido);

            // A path with no contents is never Concluido. DataConclusao is the latest conclusion
            // date, and it is set only when every content is concluded. Progresso has one entry
            // for each IdSubTrilha value, including a null group for contents outside any
            // sub-path.
            return new RelConsolidadoTrilhas
            {
                IdUsuario = inscricao.IdUsuario,
                Usuario = inscricao,
                VinculoTrilhaAtual = inscricao.VinculoTrilhaAtual,
                Inscricao = inscricao.Inscricao,
                StatusTrilha = conteudos.Any() && concluidos == conteudos.Count ? StatusConcluido : estados.Any() ? StatusEmAndamento : StatusAIniciar,
                TotalConteudosTrilha = conteudos.Count,
                TotalConcluidosTrilha = concluidos,
                TotalConteudosPendentesTrilha = conteudos.Count - concluidos,
                TotalEmAndamentoTrilha = estados.Count(estado => estado.Status == StatusEmAndamento),
                ProgressoTrilha = Percentual(concluidos, conteudos.Count),
                NotaAvaliacaoFinal = inscricao.NotaAvaliacaoFinal ?? 0,
                DataConclusao = conteudos.Any() && concluidos == conteudos.Count ? estados.Max(estado => estado.DataConclusao) : null,
                Progresso = conteudos.GroupBy(conteudo => conteudo.IdSubTrilha).Select(grupo =>
                {
                    // These are the user's states in this sub-path's contents, skipping contents
                    // the user has no state for.
                    var estadosDoGrupo = grupo.Select(conteudo => EstadoDe(conteudo, inscricao.IdUsuario)).Where(estado => estado != null).ToList();
                    // Only states with a grade count, and the average is rounded to 2 places. For
                    // example, grades 7, 8 and 8 give 7.67. With no grades the result is 0.
                    var notas = estadosDoGrupo.Where(estado => estado.Nota.HasValue).Select(estado => (decimal)estado.Nota.Value).ToList();
                    // Sub-path progress is concluded contents over the sub-path's content count.
                    // The evaluation date is the latest conclusion date, or DateTime.MinValue when
                    // there is none.
                    return new RelConsolidadoTrilhasProgresso
                    {
                        IdSubTrilha = grupo.Key,
                        ProgressoSubTrilha = Percentual(estadosDoGrupo.Count(estado => estado.Status == StatusConcluido), grupo.Count()),
                        NotaSubTrilha = notas.Any() ? Math.Round(notas.Average(), 2) : 0,
                        DataAvaliacaoSubTrilha = estadosDoGrupo.Max(estado => estado.DataConclusao) ?? DateTime.MinValue
                    };
                }).ToList<core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha.IRelConsolidadoTrilhasProgresso>()
            };
        }

        /// <summary>
        /// The result is rounded to 2 places and is 0 when the total is 0. For example, 1 of 3
        /// gives 33.33.
        /// </summary>
        private static decimal Percentual(int parte, int total)
        {
            return total == 0 ? 0 : Math.Round(parte * 100m / total, 2);
        }

        /// <summary>
        /// The resource name of a user status.
        /// </summary>
        public static string RecursoDaSituacao(int status)
        {
            // Three statuses map to fixed resource names, and every other status maps to its enum
            // name. A number not defined in UsuarioStatus yields its digits.
            switch ((UsuarioStatus)status)
            {
                case UsuarioStatus.Bloqueado: return "bloqueado";
                case UsuarioStatus.Demitido: return "demitido";
                case UsuarioStatus.TrocaDeSenhaNecessaria: return "trocaDeSenha";
                default: return ((UsuarioStatus)status).ToString();
            }
        }

        /// <summary>
        /// The resource texts of the culture by name, else of the platform's default language (the first);
        /// a name without text stands for itself.
        /// </summary>
        public static Func<string, string> Textos(string sigla)
        {
            // The texts are read into a dictionary before the connection closes, so the returned
            // function never touches the database.
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The ORDER BY places the requested culture's rows first. Because GroupBy keeps
                // that order, First picks the culture's text over the default language's text for
                // the same name.
                var textos = conexao.Query<(string ResourceName, string ResourceValue)>("SELECT ResourceName, ResourceValue FROM GlobalizationResources WHERE Culture = @sigla OR Culture = (SELECT Sigla FROM Idioma WHERE Id = (SELECT MIN(Id) FROM Idioma)) ORDER BY CASE WHEN Culture = @sigla THEN 0 ELSE 1 END", new { sigla })
                    .GroupBy(texto => texto.ResourceName).ToDictionary(grupo => grupo.Key, grupo => grupo.First().ResourceValue);
                // A null name returns null, and a name with no text returns itself.
                return nome => nome != null && textos.TryGetValue(nome, out var texto) ? texto : nome;
            }
        }
    }
}
