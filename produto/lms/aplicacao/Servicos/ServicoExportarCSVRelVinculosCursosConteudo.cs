/*
 * Exports every link between a content and an online or in-person course to CSV by streaming a
 * single query through Dapper. Exporte builds the SQL from SqlVinculos, adds an optional content
 * filter and a fixed order, then reads the two course-kind labels in the caller's language. It
 * takes the lines-per-file limit from the configuration repository and hands the lazily mapped
 * rows to ServicoExportarCSVRelTrilhaConsolidado.EscrevaArquivosCSV. Rows are read while the
 * connection is still open, so the files are written inside the using block.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using CommonServiceLocator;
using Dapper;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// Writes the rows of the course and content links report into ';'-separated files in a folder.
    /// </summary>
    public class ServicoExportarCSVRelVinculosCursosConteudo
    {
        /// <summary>
        /// One row per link of a content to an online or an in-person course.
        /// </summary>
        private const string SqlVinculos = @"
SELECT v.IdConteudo, ct.Titulo AS TituloConteudo, ct.CategoriaUnica, ct.Status AS StatusConteudo,
       v.IdCursoOnline, v.IdCursoPresencial, ISNULL(co.Titulo, cp.Titulo) AS TituloCurso, v.DataVinculo
FROM VinculoCursoConteudo v
INNER JOIN Conteudo ct ON ct.Id = v.IdConteudo
LEFT JOIN CursoOnline co ON co.Id = v.IdCursoOnline
LEFT JOIN CursoPresencial cp ON cp.Id = v.IdCursoPresencial";

        /// <summary>
        /// Only Conteudos is read; an empty list exports the links of every content.
        /// </summary>
        private readonly FiltrosRelatorioVinculosCursosConteudoDTO _filtros;
        /// <summary>
        /// Folder handed to the CSV writer together with the VinculosConteudos_{0}.csv name
        /// pattern.
        /// </summary>
        private readonly string _diretorio;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        /// <summary>
        /// Its Sigla picks the culture of the two course-kind labels written in the fifth field of
        /// each line.
        /// </summary>
        private readonly IIdioma _idioma;

        /// <summary>
        /// Stores its arguments as given; nothing is checked or queried until Exporte runs.
        /// </summary>
        public ServicoExportarCSVRelVinculosCursosConteudo(FiltrosRelatorioVinculosCursosConteudoDTO filtros, string diretorio,
            IRepositorioGlobalizationResources repositorioGlobalizationResources, IIdioma idioma)
        {
            _filtros = filtros;
            _diretorio = diretorio;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _idioma = idioma;
        }

        /// <summary>
        /// The paths of the files written, in order (8 fields a line, at least one file).
        /// </summary>
        public List<string> Exporte()
        {
            var sql = SqlVinculos;
            // Dapper expands a list parameter into one value per id, so the IN clause is added
            // only when there is at least one id; otherwise no WHERE is appended and every link is
            // exported.
            if (_filtros.Conteudos.Any()) sql += " WHERE v.IdConteudo IN @Conteudos";
            // Keeps the links of one content together, sorted by course title, with v.Id breaking
            // ties so the same data always splits across files the same way.
            sql += " ORDER BY ct.Titulo, v.IdConteudo, TituloCurso, v.Id";
            // Both labels are looked up once, before the query, rather than once per row.
            var cursoOnline = _repositorioGlobalizationResources.ObterPorNameECulture("cursoOnline", _idioma.Sigla).ResourceValue;
            var cursoPresencial = _repositorioGlobalizationResources.ObterPorNameECulture("cursoPresencial", _idioma.Sigla).ResourceValue;
            // The split limit comes from the helper of the consolidated learning path export, so
            // both exports use the same configured line count.
            var linhasPorArquivo = ServicoExportarCSVRelTrilhaConsolidado.ObtenhaLinhasPorArquivo(ServiceLocator.Current.GetInstance<IRepositorioConfiguracoesProdutos>());
            // The read-only connection string suffices because the export only selects.
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // With buffered false and a lazy Select, rows are fetched and mapped only while
                // the CSV writer enumerates them. The course kind is the online label when
                // IdCursoOnline has a value and the in-person label otherwise, and the course id
                // falls back the same way: IdCursoOnline null with IdCursoPresencial 12 gives the
                // in-person label and 12. A null DataVinculo leaves the last field null; otherwise
                // ToShortDateString formats it in the current culture.
                var linhas = conexao.Query<LinhaVinculo>(sql, new { _filtros.Conteudos }, buffered: false)
                    .Select(linha => new object[]
                    {
                        linha.IdConteudo, linha.TituloConteudo, linha.CategoriaUnica, linha.StatusConteudo,
                        linha.IdCursoOnline.HasValue ? cursoOnline : cursoPresencial, linha.IdCursoOnline ?? linha.IdCursoPresencial,
                        linha.TituloCurso, linha.DataVinculo?.ToShortDateString()
                    });

                // Returning inside the using keeps the connection open until the writer has
                // consumed every streamed row.
                return ServicoExportarCSVRelTrilhaConsolidado.EscrevaArquivosCSV(_diretorio, "VinculosConteudos_{0}.csv", linhas, linhasPorArquivo);
            }
        }

        /// <summary>
        /// Dapper fills these properties by matching the column names and aliases of SqlVinculos,
        /// so renaming an alias there needs the same rename here.
        /// </summary>
        private class LinhaVinculo
        {
            public int IdConteudo { get; set; }
            public string TituloConteudo { get; set; }
            public string CategoriaUnica { get; set; }
            public string StatusConteudo { get; set; }
            public int? IdCursoOnline { get; set; }
            public int? IdCursoPresencial { get; set; }
            public string TituloCurso { get; set; }
            public DateTime? DataVinculo { get; set; }
        }
    }
}
