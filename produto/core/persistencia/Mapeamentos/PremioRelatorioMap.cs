/*
 * Maps PremioRelatorio as one flat row. Every property, including contact, delivery address,
 * consent flags and status dates, becomes a column named after it.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class PremioRelatorioMap : ClassMap<PremioRelatorio>
    {
        public PremioRelatorioMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            // IdUsuario and IdIdioma are plain columns rather than References, so queries on this
            // entity never join Usuario or Idioma.
            Map(x => x.IdUsuario);
            Map(x => x.IdIdioma);
            Map(x => x.Status);
            Map(x => x.DataCompra);
            Map(x => x.Documento);
            Map(x => x.Matricula);
            Map(x => x.Nome);
            Map(x => x.Email);
            Map(x => x.Telefone);
            Map(x => x.Departamento);
            // Empresa is mapped with Map here, so it is a value column, unlike the Empresa
            // reference in PosicaoMap.
            Map(x => x.Empresa);
            Map(x => x.CentroCusto);
            Map(x => x.Unidade);
            Map(x => x.Premio);
            Map(x => x.CodigoCupom);
            Map(x => x.CodigoRastreio);
            Map(x => x.TelefoneEntrega);
            Map(x => x.NomeDoEndereco);
            Map(x => x.EnderecoAtual);
            Map(x => x.CEP);
            Map(x => x.Logradouro);
            Map(x => x.Numero);
            Map(x => x.Bairro);
            Map(x => x.Cidade);
            Map(x => x.Estado);
            Map(x => x.Complemento);
            Map(x => x.Endereco);
            Map(x => x.AutorizacaoSMS);
            Map(x => x.AutorizacaoNewsletter);
            Map(x => x.TerceiroAutorizadoAreceberMercadoria);
            Map(x => x.DataEstorno);
            Map(x => x.DataInicioPendente);
            Map(x => x.DataFimPendente);
            Map(x => x.DataInicioEmTransito);
            Map(x => x.DataFimEmTransito);
            Map(x => x.DataEntrega);
        }
    }
}
