/*
 * Maintains a table of each department's full path. The rebuild uses Dapper on its own connection,
 * and ObterTodosOnde reads the table through the unit of work's NHibernate session. Entities that
 * session already loaded stay as they were until reloaded.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using Dapper;
using NHibernate.Linq;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioDepartamentoNiveisConcatenados : IRepositorioDepartamentoNiveisConcatenados
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioDepartamentoNiveisConcatenados(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// Rebuilds the path of every department, from the root down to it, names joined with '|',
        /// once per language.
        /// </summary>
        public void AtualizarDepartamentosNiveisConcatenados()
        {
            using (var conexao = new SqlConnection(ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString))
            {
                conexao.Open();
                // All departments are loaded once into a dictionary keyed by Id, so walking up the
                // parents needs no further queries.
                var departamentos = conexao.Query("SELECT Id, Nome, IdDepartamentoPai FROM Departamento")
                    .ToDictionary(departamento => (int)departamento.Id, departamento => new { Nome = (string)departamento.Nome, IdPai = (int?)departamento.IdDepartamentoPai });
                var idsIdiomas = conexao.Query<int>("SELECT Id FROM Idioma").ToList();

                var niveis = new List<object>();
                foreach (var departamento in departamentos)
                {
                    var nomes = new List<string>();
                    // Walks up from the department through its parents. It stops at a null parent,
                    // at a parent id missing from the table, or once more names than departments
                    // are collected, which ends a parent cycle. For C under B under A, this yields
                    // "A|B|C".
                    for (int? id = departamento.Key; id.HasValue && departamentos.ContainsKey(id.Value) && nomes.Count <= departamentos.Count; id = departamentos[id.Value].IdPai)
                    {
                        nomes.Insert(0, departamentos[id.Value].Nome);
                    }
                    // The same path is written once per Idioma, so 10 departments and 3 languages
                    // give 30 rows; no languages gives none.
                    niveis.AddRange(idsIdiomas.Select(idIdioma => new { IdOriginal = departamento.Key, IdIdioma = idIdioma, DepartamentoNiveis = string.Join("|", nomes) }));
                }

                using (var transacao = conexao.BeginTransaction())
                {
                    // Delete and insert share one transaction. If the insert fails, the
                    // transaction rolls back on dispose and the old rows stay.
                    conexao.Execute("DELETE FROM DepartamentoNiveisConcatenados", null, transacao);
                    // Dapper runs the INSERT once for each element of niveis, binding its
                    // properties by name.
                    conexao.Execute("INSERT INTO DepartamentoNiveisConcatenados (IdOriginal, IdIdioma, DepartamentoNiveis) VALUES (@IdOriginal, @IdIdioma, @DepartamentoNiveis)", niveis, transacao);
                    transacao.Commit();
                }
            }
        }

        public IEnumerable<DepartamentoNiveisConcatenados> ObterTodosOnde(Expression<Func<DepartamentoNiveisConcatenados, bool>> condicao)
        {
            // ToList runs the query at once, so the caller gets loaded entities rather than a
            // deferred query.
            return _unidadeDeTrabalho.Sessao.Query<DepartamentoNiveisConcatenados>().Where(condicao).ToList();
        }
    }
}
