/*
 * Streams the plan report's rows from SQL Server with Dapper and turns each row into twelve output
 * fields, with translated labels for the legal-training flag and the enrolment status. It hands
 * them to the CSV writer of ServicoExportarCSVRelTrilhaConsolidado. Parameters, output folder and
 * language are fixed at construction, so every call to Exporte exports the same plan in the same
 * language.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.lms.dominio.ObjetosValor.RelPlanoTreinamento;
using Dapper;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// Writes the rows of the training plan report into ';'-separated files in a folder.
    /// </summary>
    public class ServicoExportarCSVRelPlanoDeTreinamento
    {
        /// <summary>
        /// One row per enrolment made through an item of a plan: the plan (its title in the language,
        /// else its first), the item and its course, the employee and the enrolment's status.
        /// </summary>
        private const string SqlPlanoDeTreinamento = @"
SELECT l.IdPAT,
       (SELECT TOP 1 t.Titulo FROM PATTraducao t WHERE t.IdPAT = l.IdPAT ORDER BY CASE WHEN t.IdIdioma = @IdIdioma THEN 0 ELSE 1 END, t.Id) AS TituloPAT,
       l.Id AS IdPATLNT, l.Titulo AS TituloPATLNT, l.Categoria, l.TipoInstrucao, l.TreinamentoLegal,
       c.Id AS IdCurso, c.Titulo AS TituloCurso, u.Matricula, u.Nome AS NomeUsuario, u.Email, i.Status
FROM CursosPatLevantamento i
INNER JOIN PATLNT l ON l.Id = i.IdPATLNT
INNER JOIN Curso c ON c.Id = l.IdCurso
INNER JOIN Usuario u ON u.Id = i.IdUsuario
WHERE @IdPAT = 0 OR l.IdPAT = @IdPAT
ORDER BY l.IdPAT, l.Id, u.Nome, i.Id";

        private readonly ParametrosRelPlanoTreinametos _parametros;
        private readonly string _diretorio;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IIdioma _idioma;
        private readonly IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProdutos;

        public ServicoExportarCSVRelPlanoDeTreinamento(ParametrosRelPlanoTreinametos parametros, string diretorio,
            IRepositorioGlobalizationResources repositorioGlobalizationResources, IIdioma idioma,
            IRepositorioConfiguracoesProdutos repositorioConfiguracoesProdutos)
        {
            _parametros = parametros;
            _diretorio = diretorio;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _idioma = idioma;
            _repositorioConfiguracoesProdutos = repositorioConfiguracoesProdutos;
        }

        /// <summary>
        /// The paths of the files written, in order (12 fields a line, at least one file).
        /// </summary>
        public List<string> Exporte()
        {
            // Caches resource texts for this call only; the row projection closes over it, so the
            // cache fills while the rows stream.
            var textos = new Dictionary<string, string>();
            // The connection must stay open until EscrevaArquivosCSV returns, because buffered:
            // false makes Dapper read rows only as the writer enumerates them; returning the lazy
            // sequence out of this using would read from a closed connection.
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // Rows arrive ordered by plan, item, employee name and enrolment. IdPAT is mapped
                // but not written, and _idioma supplies the id that ranks the plan title and the
                // culture for the resource texts.
                var linhas = conexao.Query<LinhaPlanoDeTreinamento>(SqlPlanoDeTreinamento, new { _parametros.IdPAT, IdIdioma = _idioma.Id }, buffered: false)
                    .Select(linha => new object[]
                    {
                        linha.TituloPAT, linha.IdPATLNT, linha.TituloPATLNT, linha.Categoria, linha.TipoInstrucao,
                        Texto(textos, linha.TreinamentoLegal ? "sim" : "nao"), linha.IdCurso, linha.TituloCurso,
                        linha.Matricula, linha.NomeUsuario, linha.Email, Texto(textos, ChaveDoStatus(linha.Status))
                    });

                // The file-name pattern and the setting read by ObtenhaLinhasPorArquivo go to the
                // writer of the consolidated trail report, so both reports share its CSV format
                // and file splitting.
                return ServicoExportarCSVRelTrilhaConsolidado.EscrevaArquivosCSV(_diretorio, "PlanoTreinamento_{0}.csv", linhas,
                    ServicoExportarCSVRelTrilhaConsolidado.ObtenhaLinhasPorArquivo(_repositorioConfiguracoesProdutos));
            }
        }

        /// <summary>
        /// Maps a status to the resource key that Texto looks up, so each key must match a resource
        /// name exactly, case included. Several statuses share a key: Aprovado gives emAndamento
        /// just as EmAndamento does, and any status not listed falls to naoInscrito.
        /// </summary>
        private static string ChaveDoStatus(CursoUsuarioStatus status)
        {
            switch (status)
            {
                case CursoUsuarioStatus.Concluido: return "Concluido";
                case CursoUsuarioStatus.Reprovado: return "reprovado";
                case CursoUsuarioStatus.Dispensado: return "dispensado";
                case CursoUsuarioStatus.EmAndamento:
                case CursoUsuarioStatus.Aprovado: return "emAndamento";
                case CursoUsuarioStatus.Inscrito:
                case CursoUsuarioStatus.NaoIniciado:
                case CursoUsuarioStatus.AIniciar: return "aIniciar";
                case CursoUsuarioStatus.Pendente: return "Pendente";
                case CursoUsuarioStatus.Faltou: return "faltou";
                case CursoUsuarioStatus.NaoConcluido: return "naoPassou";
                default: return "naoInscrito";
            }
        }

        /// <summary>
        /// The resource text in the report's language, read once per key.
        /// </summary>
        private string Texto(Dictionary<string, string> textos, string nome)
        {
            string texto;
            if (!textos.TryGetValue(nome, out texto))
            {
                // Costs one repository call per distinct key in each export; for example, 10,000
                // rows over three statuses need at most five lookups: sim, nao and the three
                // status keys.
                texto = _repositorioGlobalizationResources.ObterPorNameECulture(nome, _idioma.Sigla).ResourceValue;
                textos[nome] = texto;
            }

            return texto;
        }

        /// <summary>
        /// Dapper fills these properties by matching the query's column names and aliases, so
        /// renaming an alias without its property leaves that property at its default; Status is
        /// read into the CursoUsuarioStatus enum.
        /// </summary>
        private class LinhaPlanoDeTreinamento
        {
            public int IdPAT { get; set; }
            public string TituloPAT { get; set; }
            public int IdPATLNT { get; set; }
            public string TituloPATLNT { get; set; }
            public string Categoria { get; set; }
            public string TipoInstrucao { get; set; }
            public bool TreinamentoLegal { get; set; }
            public int IdCurso { get; set; }
            public string TituloCurso { get; set; }
            public string Matricula { get; set; }
            public string NomeUsuario { get; set; }
            public string Email { get; set; }
            public CursoUsuarioStatus Status { get; set; }
        }
    }
}
