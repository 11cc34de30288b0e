/*
 * Holds SQL fragments as strings that the online course report's queries concatenate. They cover
 * resource keys mapped from status numbers, the shared WHERE filter, the aggregate select list,
 * and the full per-record query. Recurso wraps a key expression into a translation lookup.
 * Parametros builds the object whose property names must match the @parameters these fragments
 * read.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    /// <summary>
    /// The SQL the online course report shares between its views: the filter of the learners' records
    /// (table CursoOnlineUsuario, alias r; statuses are the enum numbers; a requester restricted to some
    /// companies sees only the learners placed in them), the counts per course or
    /// class, and the row of each record for the users view. @TipoData picks the date of the period:
    /// 0 enrolment, 1 completion, 2 start.
    /// </summary>
    internal static class SqlRelatorioCursoOnline
    {
        /// <summary>
        /// Maps course type to a resource name: 1 is scorm and 2 is video. Any other value yields
        /// NULL, and Recurso then returns NULL too, since no ResourceName equals NULL.
        /// </summary>
        public const string ChaveTipoDeCurso = "CASE c.Tipo WHEN 1 THEN 'scorm' WHEN 2 THEN 'video' END";

        /// <summary>
        /// Maps learner status to a resource name. Statuses 1, 11 and 12 all map to aIniciar, and
        /// unlisted numbers give NULL.
        /// </summary>
        private const string ChaveStatus = "CASE r.Status WHEN 0 THEN 'naoInscrito' WHEN 1 THEN 'aIniciar' WHEN 11 THEN 'aIniciar' WHEN 12 THEN 'aIniciar' WHEN 2 THEN 'emAndamento' " +
                                           "WHEN 3 THEN 'Concluido' WHEN 4 THEN 'reprovado' WHEN 5 THEN 'dispensado' WHEN 6 THEN 'faltou' WHEN 8 THEN 'Pendente' WHEN 18 THEN 'naoPassou' END";

        /// <summary>
        /// Maps the user's account status, read from alias u, to a resource name, so the embedding
        /// query must join Usuario as u.
        /// </summary>
        private const string ChaveSituacao = "CASE u.Status WHEN 1 THEN 'Ativo' WHEN 2 THEN 'Inativo' WHEN 3 THEN 'bloqueado' WHEN 4 THEN 'demitido' WHEN 5 THEN 'SemConfirmacao' WHEN 8 THEN 'trocaDeSenha' END";

        /// <summary>
        /// Maps the record's survey status to a resource name; 6 maps to NA.
        /// </summary>
        private const string ChavePesquisas = "CASE r.StatusDasPesquisas WHEN 1 THEN 'emAberto' WHEN 3 THEN 'Concluido' WHEN 4 THEN 'reprovado' WHEN 5 THEN 'dispensado' WHEN 6 THEN 'NA' END";

        private const string ChaveSexo = "CASE u.Sexo WHEN 0 THEN 'masculino' WHEN 1 THEN 'feminino' WHEN 2 THEN 'naoInformado' END";

        /// <summary>
        /// Maps certificate status to a key. Usuarios puts this in its select list without Recurso,
        /// so that column carries the key itself, not a translated text.
        /// </summary>
        private const string ChaveCertificado = "CASE r.StatusDoCertificado WHEN 0 THEN 'SemCertificado' WHEN 1 THEN 'Emitido' WHEN 2 THEN 'Valido' WHEN 3 THEN 'Renovacao' WHEN 4 THEN 'Expirado' END";

        public const string FiltroDosRegistros =
            "r.IdIdioma = @IdIdioma AND (@TodosOsCursos = 1 OR r.IdCursoOnline IN @Cursos) AND (@IdEmpresa <= 0 OR r.IdEmpresa = @IdEmpresa) " +
            "AND (@SomenteUltimaRodada = 0 OR ISNULL(r.NumeroRodada, 0) = (SELECT ISNULL(MAX(r2.NumeroRodada), 0) FROM CursoOnlineUsuario r2 WHERE r2.IdCursoOnline = r.IdCursoOnline AND r2.IdUsuario = r.IdUsuario AND r2.IdIdioma = r.IdIdioma)) " +
            "AND (@De IS NULL OR (CASE @TipoData WHEN 0 THEN r.DataInscricao WHEN 1 THEN r.DataDeConclusao ELSE r.DataDeInicio END) >= @De) " +
            "AND (@Ate IS NULL OR (CASE @TipoData WHEN 0 THEN r.DataInscricao WHEN 1 THEN r.DataDeConclusao ELSE r.DataDeInicio END) <= @Ate) " +
            "AND (NOT EXISTS (SELECT 1 FROM UsuarioRestricaoEmpresa re WHERE re.IdUsuario = @IdUsuarioLogado) " +
            "OR EXISTS (SELECT 1 FROM Usuario ur JOIN Posicao pr ON pr.Id = ur.IdPosicao JOIN UsuarioRestricaoEmpresa re ON re.IdEmpresa = pr.IdEmpresa WHERE ur.Id = r.IdUsuario AND re.IdUsuario = @IdUsuarioLogado))";

        /// <summary>
        /// Holds aggregates only, so the grouping comes from the query that embeds it. User counts
        /// use DISTINCT, so a learner with several rounds counts once. QtdeObrigatorioPendente is
        /// mandatory learners minus concluded mandatory learners: 10 minus 4 gives 6. Statuses 1,
        /// 11 and 12 count as pending; 2, 13 and 14 count as in progress. The certificate counts
        /// without DISTINCT count records, while TotalCertificadoUnicos counts learners. AVG skips
        /// NULL marks, and ISNULL turns an empty average or sum into 0.
        /// </summary>
        public const string Contagens =
            "COUNT(DISTINCT CASE WHEN r.PublicoAlvo = 0 THEN r.IdUsuario END) AS QtdeObrigatorio, " +
            "COUNT(DISTINCT CASE WHEN r.PublicoAlvo = 0 THEN r.IdUsuario END) - COUNT(DISTINCT CASE WHEN r.PublicoAlvo = 0 AND r.Status = 3 THEN r.IdUsuario END) AS QtdeObrigatorioPendente, " +
            "COUNT(DISTINCT r.IdUsuario) AS QtdeInscritos, " +
            "COUNT(DISTINCT CASE WHEN r.Status IN (1, 11, 12) THEN r.IdUsuario END) AS QtdePendentes, " +
            "COUNT(DISTINCT CASE WHEN r.Status IN (2, 13, 14) THEN r.IdUsuario END) AS EmAndamento, " +
            "COUNT(DISTINCT CASE WHEN r.Status = 3 THEN r.IdUsuario END) AS Concluido, " +
            "COUNT(DISTINCT CASE WHEN r.Status = 4 THEN r.IdUsuario END) AS Reprovado, " +
            "ISNULL(AVG(r.MediaPre), 0) AS MediaAvaliacaoPre, ISNULL(AVG(r.MediaPos), 0) AS MediaAvaliacaoPos, " +
            "ISNULL(SUM(r.QtdDePesquisasRespondidas), 0) AS Pesquisa, " +
            "COUNT(CASE WHEN r.StatusDoCertificado <> 0 THEN 1 END) AS TotalCertificado, " +
            "COUNT(DISTINCT CASE WHEN r.StatusDoCertificado <> 0 THEN r.IdUsuario END) AS TotalCertificadoUnicos, " +
            "COUNT(CASE WHEN r.StatusDoCertificado IN (1, 2) THEN 1 END) AS QtdeCertificadosAtivos, " +
            "COUNT(CASE WHEN r.StatusDoCertificado = 3 THEN 1 END) AS QtdeCertificadosRenovacao, " +
            "COUNT(CASE WHEN r.StatusDoCertificado = 4 THEN 1 END) AS QtdeCertificadosExpirado";

        /// <summary>
        /// Declared static readonly rather than const because it is built by calling Recurso.
        /// NomeDaDiretoria is the text before the first '|'; the appended '|' makes a single level
        /// work, so "A|B" gives "A" and "A" gives "A". The leader is the user holding the parent of
        /// the learner's position. MediaGeral averages Nota with MediaPos cast to an integer when
        /// both exist: 80 and 90.6 give (80 + 90) / 2. Otherwise it takes whichever one exists, or
        /// 0. HoraDeConclusao uses style 108, which is hh:mi:ss.
        /// </summary>
        public static readonly string Usuarios =
            "SELECT r.IdCursoOnline AS IdCurso, r.IdUsuario, c.Titulo AS NomeDoCurso, c.OrigensConcatenadas, c.CategoriasConcatenadas, c.CompetenciasConcatenadas, " +
            Recurso(ChaveTipoDeCurso) + " AS TipoDeCursoOnline, CAST(c.CargaHoraria AS NVARCHAR(20)) AS CargaHoraria, CAST(c.CargaHoraria AS NVARCHAR(20)) AS CargaHorariaDecimalNova, " +
            "c.CursoStatus, c.Grupo, t.Nome AS NomeDaTurma, c.Instituicao, u.Documento, u.Matricula, u.Nome AS NomeDoUsuario, u.NomeCivil AS NomeCivilDoUsuario, u.Email, " + Recurso(ChaveSituacao) + " AS Situacao, " +
            Recurso(ChaveSexo) + " AS Sexo, u.DataAdmissao AS DataDeAdmissao, " +
            "r.NomeDaEmpresa, LEFT(r.DepartamentoNiveis, CHARINDEX('|', r.DepartamentoNiveis + '|') - 1) AS NomeDaDiretoria, ISNULL(r.DepartamentoNiveis, '') AS DepartamentoNiveis, r.NomeDaUnidade, r.NomeDoCargo, " +
            "cc.Nome AS NomeDoCentroCusto, nc.Nome AS NomeDoNivelDoCargo, l.Documento AS DocumentoDoLider, l.Matricula AS MatriculaDoLider, l.Nome AS NomeDoLider, l.Email AS EmailDoLider, " +
            "(SELECT TOP 1 o.Descricao FROM OrgaoResponsavelTraducao o WHERE o.IdOrgaoResponsavel = u.IdOrgaoResponsavel AND o.IdIdioma = @IdIdioma) AS OrgaoResponsavel, " +
            Recurso("CASE r.PublicoAlvo WHEN 0 THEN 'obrigatorio' ELSE 'voluntario' END") + " AS PublicoAlvo, " +
            "r.Andamento, r.Nota, r.DataInscricao AS DataDeInscricao, r.DataDeInicio, r.DataDeConclusao, CONVERT(VARCHAR(8), r.DataDeConclusao, 108) AS HoraDeConclusao, " +
            "r.Rodada, r.NumeroRodada, r.ValidadeDoCertificado, " + ChaveCertificado + " AS StatusDoCertificado, " +
            "r.DataLiberacaoRenovacaoCertificado AS DataDeLiberacaoDaRenovacaoDoCertificado, r.DataDeExpiracaoDoCertificado, " +
            "r.MediaPre, r.MediaPos, " + Recurso(ChavePesquisas) + " AS StatusDasPesquisas, " +
            Recurso(ChaveStatus) + " AS StatusCurso, r.StudentId, r.QuantidadeDeAcessos, r.NotaScorm, " +
            "COALESCE((r.Nota + CAST(r.MediaPos AS INT)) / 2, r.Nota, CAST(r.MediaPos AS INT), 0) AS MediaGeral, " +
            "CASE WHEN r.MotivoReprovacao = 1 THEN " + Recurso("'ReprovadoPorPerderOPrazoDaTurma'") + " ELSE '' END AS Observacao " +
            "FROM CursoOnlineUsuario r JOIN CursoOnline c ON c.Id = r.IdCursoOnline JOIN Usuario u ON u.Id = r.IdUsuario LEFT JOIN TurmaOnline t ON t.Id = r.IdTurmaOnline " +
            "LEFT JOIN Posicao p ON p.Id = u.IdPosicao LEFT JOIN CentroCusto cc ON cc.Id = p.IdCentroCusto LEFT JOIN NivelCargo nc ON nc.Id = p.IdNivelCargo " +
            "LEFT JOIN Posicao pp ON pp.Id = p.IdPosicaoPai LEFT JOIN Usuario l ON l.Id = pp.IdUsuario " +
            "WHERE " + FiltroDosRegistros + " ORDER BY c.Titulo, u.Nome, r.NumeroRodada, r.Id";

        /// <summary>
        /// The text of a resource, in the report's language, whose name the given SQL expression gives;
        /// when that language has none, the one of the platform's default language (the first).
        /// </summary>
        public static string Recurso(string chave)
        {
            // Returns SQL text, not a value: two scalar subqueries evaluated per row and joined by
            // ISNULL. The first looks up the key in language @IdIdioma, the second in the language
            // with the lowest Id. The key is inserted as SQL, so it must be a column expression or
            // a quoted literal such as 'Concluido'. Any query using this text must pass @IdIdioma.
            // A key missing in both languages yields NULL.
            return "ISNULL((SELECT g.ResourceValue FROM GlobalizationResources g JOIN Idioma i ON i.Sigla = g.Culture WHERE i.Id = @IdIdioma AND g.ResourceName = " + chave + "), " +
                   "(SELECT g.ResourceValue FROM GlobalizationResources g JOIN Idioma i ON i.Sigla = g.Culture WHERE i.Id = (SELECT MIN(Id) FROM Idioma) AND g.ResourceName = " + chave + "))";
        }

        public static object Parametros(FiltrosRelatorioCursosDTO filtros, int tipoData)
        {
            return new
            {
                filtros.IdIdioma,
                TodosOsCursos = filtros.Cursos.Count == 0 ? 1 : 0,
                Cursos = filtros.Cursos.Count == 0 ? new[] { 0 } : filtros.Cursos.ToArray(),
                filtros.IdEmpresa,
                filtros.IdUsuarioLogado,
                SomenteUltimaRodada = filtros.SomenteUltimaRodada ? 1 : 0,
                TipoData = tipoData,
                De = filtros.DataRealiazacaoDe,
                Ate = filtros.DataRealiazacaoAte
            };
        }
    }
}
