using System;
using System.Drawing;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Personalizacoes
{
    public class ServicoGerenciadorLogoCliente : IServicoGerenciadorLogoCliente
    {
        private readonly ServicoPersonalizacao _servicoPersonalizacao;

        public ServicoGerenciadorLogoCliente(ServicoPersonalizacao servicoPersonalizacao)
        {
            _servicoPersonalizacao = servicoPersonalizacao;
        }

        public Image ObtenhaLogoDoCliente(string nomeTema, eTipoProjetoLogoCliente tipoProjeto)
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }
    }
}
