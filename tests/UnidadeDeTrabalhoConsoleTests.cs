/*
 * Checks that UnidadeDeTrabalhoConsole commits with Salvar and discards with Rollback. Each test
 * writes an Idioma with a fresh sigla in one unit and reads it back through the NHibernate session
 * of a new unit.
 */
using System;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.geradorderelatorios.Repositorios;
using NHibernate.Linq;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    [Collection("Programa")]
    public class UnidadeDeTrabalhoConsoleTests
    {
        /// <summary>
        /// A "t" plus eight GUID characters keeps each test's sigla unique.
        /// </summary>
        private static string NovaSigla() => "t" + Guid.NewGuid().ToString("N").Substring(0, 8);

        private static Idioma Ler(string sigla)
        {
            using (var unidade = new UnidadeDeTrabalhoConsole())
            {
                // SingleOrDefault gives null when no row has the sigla.
                return unidade.Sessao.Query<Idioma>().SingleOrDefault(i => i.Sigla == sigla);
            }
        }

        [Fact]
        public void OQueSalvarGravaUmaNovaUnidadeDeTrabalhoLe()
        {
            var sigla = NovaSigla();
            using (var unidade = new UnidadeDeTrabalhoConsole())
            {
                unidade.Sessao.Save(new Idioma { Sigla = sigla, Nome = "Gravado" });
                unidade.Salvar();
            }

            var lido = Ler(sigla);

            Assert.Equal("Gravado", lido.Nome);
            using (var unidade = new UnidadeDeTrabalhoConsole())
            {
                // Deletes the row so the test leaves no data behind, then confirms the delete was
                // committed.
                unidade.Sessao.Delete(unidade.Sessao.Get<Idioma>(lido.Id));
                unidade.Salvar();
            }
            Assert.Null(Ler(sigla));
        }

        [Fact]
        public void OQueRollbackDescartaSome()
        {
            var sigla = NovaSigla();
            using (var unidade = new UnidadeDeTrabalhoConsole())
            {
                unidade.Sessao.Save(new Idioma { Sigla = sigla, Nome = "Descartado" });
                unidade.Rollback();
            }

            Assert.Null(Ler(sigla));
        }
    }
}
