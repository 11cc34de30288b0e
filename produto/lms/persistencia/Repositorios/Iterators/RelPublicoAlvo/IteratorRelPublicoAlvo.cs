/*
 * Streams the target audiences from a single unbuffered query, returning one audience per call to
 * ObtenhaProximo until it returns null. Each audience may span several rows, one per rule, and the
 * rows are gathered together. Filters are not applied in SQL: every audience is returned, and
 * AtendeTodosFiltros marks whether it matches. The connection and the reader stay open between
 * calls, and FinalizeIterator releases them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelPublicoAlvo;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelPublicoAlvo
{
    /// <summary>
    /// Walks the target audiences of the target audience report one at a time.
    /// </summary>
    public class IteratorRelPublicoAlvo
    {
        /// <summary>
        /// Each audience with each of its rules (one row with no rule when it has none), read in
        /// order so that an audience's rows come together.
        /// </summary>
        private const string SqlPublicosAlvo = @"
SELECT p.Id AS Identificador, p.Nome, p.Status, r.Obrigatoria, r.Campo, r.Valor
FROM PublicoAlvo p
LEFT JOIN RegraDePublicoAlvo r ON r.IdPublicoAlvo = p.Id
ORDER BY p.Nome, p.Id, r.Id";

        /// <summary>
        /// Used only to compute AtendeTodosFiltros.
        /// </summary>
        private readonly FiltrosRelatorioPublicoAlvoDTO _filtros;
        private SqlConnection _conexao;
        /// <summary>
        /// The value is null until the first call. After that it is positioned on the first row not
        /// yet consumed.
        /// </summary>
        private IEnumerator<LinhaPublicoAlvo> _linhas;
        /// <summary>
        /// True while _linhas.Current holds a row that has not been consumed yet.
        /// </summary>
        private bool _haLinha;

        public IteratorRelPublicoAlvo(FiltrosRelatorioPublicoAlvoDTO filtros)
        {
            _filtros = filtros;
        }

        /// <summary>
        /// The next target audience, or null after the last one; AtendeTodosFiltros tells whether
        /// it meets the name, status and rule filters.
        /// </summary>
        public DadosRelPublicoAlvoDTO ObtenhaProximo()
        {
            // The query is opened lazily on the first call, with buffered set to false so rows are
            // read one by one as the iterator advances.
            if (_linhas == null)
            {
                _conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura());
                _linhas = _conexao.Query<LinhaPublicoAlvo>(SqlPublicosAlvo, buffered: false).GetEnumerator();
                _haLinha = _linhas.MoveNext();
            }

            if (!_haLinha)
            {
                return null;
            }

            // The name and status are taken from the audience's first row.
            var publicoAlvo = _linhas.Current;
            var regras = new List<LinhaPublicoAlvo>();
            // Rows are consumed until the audience Id changes. This relies on the ORDER BY keeping
            // an audience's rows together. For example, the rows (A, rule 1), (A, rule 2), (B,
            // none) return A with two rules and leave B as Current for the next call.
            while (_haLinha && _linhas.Current.Identificador == publicoAlvo.Identificador)
            {
                // A null Campo marks the single row of an audience that has no rules.
                if (_linhas.Current.Campo != null)
                {
                    regras.Add(_linhas.Current);
                }

                _haLinha = _linhas.MoveNext();
            }

            // The name and rule filters are case-insensitive substring matches, and an empty
            // filter matches everything. An empty status list also matches every status. Rules are
            // shown as "Campo: Valor" texts joined by ", ", split into mandatory and combinatorial
            // rules.
            return new DadosRelPublicoAlvoDTO
            {
                Identificador = publicoAlvo.Identificador,
                Nome = publicoAlvo.Nome,
                RegrasObrigatorias = string.Join(", ", regras.Where(regra => regra.Obrigatoria).Select(regra => regra.Texto)),
                RegrasCombinatorias = string.Join(", ", regras.Where(regra => !regra.Obrigatoria).Select(regra => regra.Texto)),
                Status = ((PublicoAlvoStatus)publicoAlvo.Status).ToString(),
                AtendeTodosFiltros = (string.IsNullOrEmpty(_filtros.Nome) || (publicoAlvo.Nome ?? string.Empty).IndexOf(_filtros.Nome, StringComparison.OrdinalIgnoreCase) >= 0)
                                     && (!_filtros.Status.Any() || _filtros.Status.Contains(publicoAlvo.Status))
                                     && (string.IsNullOrEmpty(_filtros.Regra) || regras.Any(regra => regra.Texto.IndexOf(_filtros.Regra, StringComparison.OrdinalIgnoreCase) >= 0))
            };
        }

        /// <summary>
        /// The reader is disposed before the connection. Nothing happens if ObtenhaProximo was
        /// never called.
        /// </summary>
        public void FinalizeIterator()
        {
            _linhas?.Dispose();
            _conexao?.Dispose();
        }

        private class LinhaPublicoAlvo
        {
            public int Identificador { get; set; }
            public string Nome { get; set; }
            public int Status { get; set; }
            public bool Obrigatoria { get; set; }
            public string Campo { get; set; }
            public string Valor { get; set; }
            /// <summary>
            /// Both the rule display and the rule filter use this text.
            /// </summary>
            public string Texto => $"{Campo}: {Valor}";
        }
    }
}
