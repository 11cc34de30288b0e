/*
 * Converts expenses between the DTO and the screen model in both directions, reading descriptions
 * through the expense translation service. Model to DTO copies the plain fields and attaches every
 * translation of that expense. DTO to model uses the current language unless the first parameter
 * names a language id. It takes the description from that language's translation and a reference
 * description from the default language. It also fills the status choices from the active/inactive
 * enum.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;
using br.ixvanor.produto.core.infra.Mappers;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.lms.dominio.ObjetosValor;
using System.Linq;

namespace br.ixvanor.produto.geradorderelatorios.Mappers
{
    public class DespesaMapeamento : IMapeamento<DespesaDTO, DespesaModel>, IMapeamento<DespesaModel, DespesaDTO>
    {
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IServicoDespesaTraducao _servicoDespesaTraducao;

        public DespesaMapeamento(IServicoIdioma servicoIdioma, IServicoDespesaTraducao servicoDespesaTraducao)
        {
            _servicoIdioma = servicoIdioma;
            _servicoDespesaTraducao = servicoDespesaTraducao;
        }

        public DespesaDTO Mapear(DespesaModel origem, params object[] parametros)
        {
            // Loads the translations by id, so every language the expense has goes into the DTO,
            // not only the selected one.
            IList<DespesaTraducaoDTO> traducoes = _servicoDespesaTraducao.ListarPorDespesa(origem.Id);
            return new DespesaDTO() { Id = origem.Id, Traducoes = traducoes, Status = origem.Status, CampoFixo = origem.CampoFixo };
        }

        public DespesaModel Mapear(DespesaDTO origem, params object[] parametros)
        {
            IIdioma idiomaCorrente = _servicoIdioma.ObterIdiomaCorrente();
            IIdioma idiomaPadrao = _servicoIdioma.ObterIdiomaPadrao();
            // The language id is read only when the first parameter is present and not null.
            // Convert.ToInt32 accepts both 3 and "3" as language 3, but throws FormatException on
            // non-numeric text.
            if (parametros != null && parametros.Count() > 0 && parametros[0] != null)
            {
                idiomaCorrente = _servicoIdioma.ObterPorId(System.Convert.ToInt32(parametros[0]));
            }

            // Both lookups use the same expense id, so DescricaoReferencia lets the screen show
            // the default-language text next to the text being edited.
            var traducaoCorrente = _servicoDespesaTraducao.Obter(origem.Id, idiomaCorrente.Id);
            var traducaoPadrao = _servicoDespesaTraducao.Obter(origem.Id, idiomaPadrao.Id);

            return new DespesaModel()
            {
                Id = origem.Id,
                Descricao = traducaoCorrente.Descricao,
                Status = origem.Status,
                ImagemDescricaoIdioma = ObterImagemDescricaoIdioma(traducaoCorrente.Descricao),
                DescricaoReferencia = traducaoPadrao.Descricao,
                IdIdiomaSelecionado = idiomaCorrente.Id,
                ListaStatus = ObterStatus().ToList(),
                CampoFixo = origem.CampoFixo,
            };
        }

        private ImagemDescricaoIdioma ObterImagemDescricaoIdioma(string Descricao)
        {
            var img = new ImagemDescricaoIdioma();
            img.Titulo = Descricao;
            return img;
        }

        /// <summary>
        /// Builds one Status per enum value, with Id as the numeric value and Nome as the member
        /// name, ordered alphabetically by name rather than by value.
        /// </summary>
        private static IEnumerable<Status> ObterStatus()
        {
            return (from object value in System.Enum.GetValues(typeof(core.enumerador.eStatusAtivoInativo))
                   select new Status { Id = System.Convert.ToInt32(value), Nome = System.Enum.GetName(typeof(core.enumerador.eStatusAtivoInativo), value) } into c
                   orderby c.Nome
                   select c).ToList();
        }

    }
}
