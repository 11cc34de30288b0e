/*
 * Produces the path reports. The consolidated reports all go through Consolidar, which resolves
 * the filter's language and loads the enrolment data in one call to DadosDeTrilhas. A condition
 * string decides which paths that call includes. Consolidar then turns each enrolment into a row
 * and translates the user's situation and the path status. The three public consolidated methods
 * differ only in the condition they pass and in how they reshape the rows: unchanged, trimmed to
 * the mandatory-path shape, or flattened to text columns for export. The two assessment methods
 * instead run their own SQL through Dapper on a read-only connection.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelTrilha;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios.Relatorios.Trilha;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelConsolidadoTrilhas : IRepositorioRelConsolidadoTrilhas
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;

        public RepositorioRelConsolidadoTrilhas(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IServicoIdioma servicoIdioma,
            IRepositorioUsuario repositorioUsuario)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _servicoIdioma = servicoIdioma;
            _repositorioUsuario = repositorioUsuario;
        }

        /// <summary>
        /// One row per enrolment in the path, the user's state and path status as texts of the
        /// filter's language (the default language when it has none).
        /// </summary>
        public IEnumerable<IRelConsolidadoTrilhas> ObterRelatorio(FiltroRelatorioTrilhasDTO filtros)
        {
            // Passes the single-path condition. The rows come back already translated and
            // materialised.
            return Consolidar(filtros, DadosDeTrilhas.DaTrilha);
        }

        /// <summary>
        /// One row per enrolment in the mandatory paths (only the filter's path when it gives one).
        /// </summary>
        public IEnumerable<IRelConsolidadoTrilhasMandatorias> ObterRelatorioTrilhaMandatoria(FiltroRelatorioTrilhasDTO filtros)
        {
            // Reuses the full consolidation with the mandatory-paths condition and keeps only the
            // user, status, progress and content counts. Here Progresso takes the path's overall
            // ProgressoTrilha, not the per-sub-path list that the consolidated row itself calls
            // Progresso.
            return Consolidar(filtros, DadosDeTrilhas.DasTrilhasMandatorias).Select(linha => new RelConsolidadoTrilhasMandatorias
            {
                IdUsuario = linha.IdUsuario,
                Usuario = linha.Usuario,
                StatusTrilha = linha.StatusTrilha,
                Progresso = linha.ProgressoTrilha,
                TotalConteudosTrilha = linha.TotalConteudosTrilha,
                TotalConcluidosTrilha = linha.TotalConcluidosTrilha,
                TotalConteudosPendentesTrilha = linha.TotalConteudosPendentesTrilha
            }).ToList();
        }

        /// <summary>
        /// The consolidated rows as flat texts: the department path split into its first level
        /// (Diretoria) and the rest.
        /// </summary>
        public IEnumerable<TrilhaConsolidadaDTO> ObterRelatorioDeTrilhaConsolidado(FiltroRelatorioTrilhasDTO filtros)
        {
            // Takes its text lookup from the same filter language that Consolidar resolves, so the
            // bond labels match the translated statuses.
            var textos = DadosDeTrilhas.Textos(Idioma(filtros).Sigla);
            return Consolidar(filtros, DadosDeTrilhas.DaTrilha).Select(linha =>
            {
                // Assumes the consolidated row's user is always the concrete
                // RelConsolidadoTrilhasUsuario. Any other implementation would throw
                // InvalidCastException here.
                var usuario = (RelConsolidadoTrilhasUsuario)linha.Usuario;
                var niveis = usuario.DepartamentoNiveisList;
                // The progress entry without a sub-path id holds the progress of contents attached
                // directly to the path. When no such entry exists, ProgressoConteudoIndividual
                // stays null.
                var individual = linha.Progresso.FirstOrDefault(progresso => !progresso.IdSubTrilha.HasValue);
                // Diretoria is the first department level, and Departamento joins the remaining
                // levels with " / ". Levels [A, B, C] give Diretoria A, Departamento "B / C" and
                // DepartamentoNiveis "A / B / C". An empty list gives null for Diretoria and empty
                // texts for the others. An unset admission date becomes null. VinculoTrilha
                // translates the key "atual" or "historico". Dates use the dd/MM/yyyy pattern,
                // where "/" becomes the current culture's date separator. Numbers use N2, meaning
                // two decimals with that culture's group separators.
                return new TrilhaConsolidadaDTO
                {
                    Matricula = usuario.MatriculaUsuario,
                    Documento = usuario.DocumentoUsuario,
                    Nome = usuario.NomeUsuario,
                    Email = usuario.EmailUsuario,
                    Empresa = usuario.EmpresaUsuario,
                    Diretoria = niveis.FirstOrDefault(),
                    Departamento = string.Join(" / ", niveis.Skip(1)),
                    Cargo = usuario.CargoUsuario,
                    NiveDeCargo = usuario.NivelUsuario,
                    EmpresaUnidade = usuario.UnidadeUsuario,
                    Pais = usuario.Pais,
                    Estado = usuario.Estado,
                    Cidade = usuario.Cidade,
                    Status = usuario.SituacaoUsuario,
                    DataAdmissao = usuario.AdmissaoUsuario == default ? (System.DateTime?)null : usuario.AdmissaoUsuario,
                    VinculoTrilha = textos(linha.VinculoTrilhaAtual ? "atual" : "historico"),
                    Inscricao = linha.Inscricao.ToString("dd/MM/yyyy"),
                    DocumentoLider = usuario.DocumentoLider,
                    MatriculaLider = usuario.MatriculaLider,
                    NomeLider = usuario.NomeLider,
                    EmailLider = usuario.EmailLider,
                    StatusTrilha = linha.StatusTrilha,
                    Progresso = linha.ProgressoTrilha.ToString("N2"),
                    TotalConteudos = linha.TotalConteudosTrilha,
                    QuantidadeConcluido = linha.TotalConcluidosTrilha,
                    QuantidadePendente = linha.TotalConteudosPendentesTrilha,
                    IdUsuario = linha.IdUsuario,
                    CentroCusto = usuario.CentroCustoUsuario,
                    DepartamentoNiveis = string.Join(" / ", niveis),
                    QuantidadeEmAndamento = linha.TotalEmAndamentoTrilha,
                    DataConclusao = linha.DataConclusao?.ToString("dd/MM/yyyy"),
                    ProgressoConteudoIndividual = individual?.ProgressoSubTrilha.ToString("N2"),
                    NotaAvaliacaoFinal = linha.NotaAvaliacaoFinal.ToString("N2")
                };
            }).ToList();
        }

        /// <summary>
        /// The path's sub-paths in its order, each assessed by the grades of its contents, titled
        /// in the language (else in the platform's default one).
        /// </summary>
        public IList<RelatorioAvaliacaoTrilhaDTO> ObterQtdeRelatorioAvaliacoesDapper(int idTrilha, int idIdioma)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // Lists sub-paths in their Ordem, with ties broken by row id. The title in the
                // requested language wins. Otherwise the title in the language with the lowest id
                // is used, and Titulo is null when neither exists. Only ids and titles are filled
                // here. The grades come from ObterRelatorioAvaliacoesDapper.
                return conexao.Query<RelatorioAvaliacaoTrilhaDTO>(@"SELECT st.IdSubtrilha AS IdSubTrilha, ISNULL(tt.Titulo, ttp.Titulo) AS Titulo FROM TrilhaSubTrilha st
                        LEFT JOIN TrilhaTraducao tt ON tt.IdTrilha = st.IdSubtrilha AND tt.IdIdioma = @idIdioma
                        LEFT JOIN TrilhaTraducao ttp ON ttp.IdTrilha = st.IdSubtrilha AND ttp.IdIdioma = (SELECT MIN(Id) FROM Idioma)
                        WHERE st.IdTrilha = @idTrilha ORDER BY st.Ordem, st.Id", new { idTrilha, idIdioma }).ToList();
            }
        }

        /// <summary>
        /// Each enrolled user's grade in each sub-path of the path: the mean of the user's grades in
        /// its contents.
        /// </summary>
        public IEnumerable<RelatorioAvaliacaoTrilhaDTO> ObterRelatorioAvaliacoesDapper(int idTrilha)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // Averages only graded records for contents that belong to a sub-path. Ungraded
                // contents therefore do not pull a mean down, and contents attached directly to
                // the path are left out. A user with no graded content in a sub-path gets no row
                // for it. Each grade is cast to DECIMAL(10,2) first, so grades 7 and 8 average to
                // 7.5 even if Nota is stored as an integer.
                return conexao.Query<RelatorioAvaliacaoTrilhaDTO>(@"SELECT cu.IdUsuario, c.IdSubTrilha, AVG(CAST(cu.Nota AS DECIMAL(10,2))) AS Nota
                        FROM TrilhaConteudoUsuario cu INNER JOIN TrilhaConteudo c ON c.Id = cu.IdTrilhaConteudo
                        WHERE c.IdTrilha = @idTrilha AND c.IdSubTrilha IS NOT NULL AND cu.Nota IS NOT NULL
                        GROUP BY cu.IdUsuario, c.IdSubTrilha", new { idTrilha }).ToList();
            }
        }

        private IIdioma Idioma(FiltroRelatorioTrilhasDTO filtros)
        {
            // An id of zero or less skips the lookup. When the lookup is skipped or returns null,
            // the default language is used instead.
            return (filtros.IdIdioma > 0 ? _servicoIdioma.ObterPorId(filtros.IdIdioma) : null) ?? _servicoIdioma.ObterIdiomaPadrao();
        }

        private List<RelConsolidadoTrilhas> Consolidar(FiltroRelatorioTrilhasDTO filtros, string condicao)
        {
            // The language is resolved first because everything after it depends on it. Its Sigla
            // selects the text lookup, and its Id is passed to Carregar.
            var idioma = Idioma(filtros);
            var textos = DadosDeTrilhas.Textos(idioma.Sigla);
            var dados = DadosDeTrilhas.Carregar(_unidadeDeTrabalho, condicao, filtros.IdTrilha, idioma.Id);

            return dados.Inscricoes.Select(inscricao =>
            {
                // Sets the translated situation text on the enrolment before consolidating it. It
                // then replaces the row's StatusTrilha, which the lookup treats as a key, with its
                // text in the chosen language.
                inscricao.SituacaoUsuario = textos(DadosDeTrilhas.RecursoDaSituacao(inscricao.StatusUsuario));
                var linha = dados.Consolidar(inscricao);
                linha.StatusTrilha = textos(linha.StatusTrilha);
                return linha;
            }).ToList();
        }
    }
}
