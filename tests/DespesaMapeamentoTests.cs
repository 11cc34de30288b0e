/*
 * These tests check DespesaMapeamento in both directions against two in-memory fakes: a language
 * service and a translation service holding two translations of despesa 7. From DTO to model, they
 * expect the description in the current language, the reference description in the default
 * language, and status and fixed-field values copied over. A language id passed to Mapear is
 * expected to replace the current language. From model to DTO, the translations are expected to
 * come from the translation service rather than from the model's own description.
 */
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.core.infra.Mappers;
using br.ixvanor.produto.geradorderelatorios.Mappers;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.lms.dominio.ObjetosValor;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    public class DespesaMapeamentoTests
    {
        private class Idioma : IIdioma
        {
            public int Id { get; set; }
            public string Sigla { get; set; }
            public string Nome { get; set; }
        }

        private class Idiomas : IServicoIdioma
        {
            /// <summary>
            /// Index 0 is the current language (id 1) and index 1 is the default (id 2). ObterPorId
            /// throws for any other id because Single finds no match.
            /// </summary>
            private readonly List<Idioma> _idiomas = new List<Idioma> { new Idioma { Id = 1, Sigla = "pt-BR" }, new Idioma { Id = 2, Sigla = "en-US" } };
            public IIdioma ObterIdiomaCorrente() => _idiomas[0];
            public IIdioma ObterIdiomaPadrao() => _idiomas[1];
            public IIdioma ObterPorId(int id) => _idiomas.Single(i => i.Id == id);
            public IEnumerable<IIdioma> ObterTodos() => _idiomas;
        }

        private class Traducoes : IServicoDespesaTraducao
        {
            private readonly List<DespesaTraducaoDTO> _traducoes = new List<DespesaTraducaoDTO>
            {
                new DespesaTraducaoDTO { IdDespesa = 7, IdIdioma = 1, Descricao = "Passagem" },
                new DespesaTraducaoDTO { IdDespesa = 7, IdIdioma = 2, Descricao = "Ticket" },
            };
            public IList<DespesaTraducaoDTO> ListarPorDespesa(int idDespesa) => _traducoes.Where(t => t.IdDespesa == idDespesa).ToList();
            /// <summary>
            /// Single throws when the pair is missing or duplicated, so a mapper that asks for a
            /// despesa other than 7, or for a language other than 1 or 2, fails the test.
            /// </summary>
            public DespesaTraducaoDTO Obter(int idDespesa, int idIdioma) => _traducoes.Single(t => t.IdDespesa == idDespesa && t.IdIdioma == idIdioma);
        }

        private readonly DespesaMapeamento _mapeamento = new DespesaMapeamento(new Idiomas(), new Traducoes());

        [Fact]
        public void DoDtoParaOModeloNoIdiomaCorrenteComAReferenciaNoPadrao()
        {
            IMapeamento<DespesaDTO, DespesaModel> mapeamento = _mapeamento;

            var modelo = mapeamento.Mapear(new DespesaDTO { Id = 7, Status = eStatusAtivoInativo.Ativo, CampoFixo = true });

            Assert.Equal("Passagem", modelo.Descricao);
            Assert.Equal("Passagem", modelo.ImagemDescricaoIdioma.Titulo);
            // "Ticket" is the translation for language 2, the default, while Descricao uses
            // language 1, the current one.
            Assert.Equal("Ticket", modelo.DescricaoReferencia);
            Assert.Equal(1, modelo.IdIdiomaSelecionado);
            Assert.Equal(eStatusAtivoInativo.Ativo, modelo.Status);
            Assert.True(modelo.CampoFixo);
            Assert.Equal(new[] { "Ativo", "Inativo" }, modelo.ListaStatus.Select(s => s.Nome));
        }

        [Fact]
        public void OIdiomaPassadoComoParametroSubstituiOCorrente()
        {
            IMapeamento<DespesaDTO, DespesaModel> mapeamento = _mapeamento;

            var modelo = mapeamento.Mapear(new DespesaDTO { Id = 7 }, 2);

            Assert.Equal("Ticket", modelo.Descricao);
            Assert.Equal(2, modelo.IdIdiomaSelecionado);
        }

        [Fact]
        public void DoModeloParaODtoComAsTraducoesDaDespesa()
        {
            IMapeamento<DespesaModel, DespesaDTO> mapeamento = _mapeamento;

            // Descricao "ignorada" is not expected anywhere in the result. The expected list is
            // both stored translations, in the fake's list order.
            var dto = mapeamento.Mapear(new DespesaModel { Id = 7, Status = eStatusAtivoInativo.Inativo, Descricao = "ignorada" });

            Assert.Equal(7, dto.Id);
            Assert.Equal(eStatusAtivoInativo.Inativo, dto.Status);
            Assert.Equal(new[] { "Passagem", "Ticket" }, dto.Traducoes.Select(t => t.Descricao));
        }
    }
}
