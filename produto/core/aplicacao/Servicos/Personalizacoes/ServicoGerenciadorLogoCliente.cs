using System.Drawing;
using System.IO;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Personalizacoes
{
    public class ServicoGerenciadorLogoCliente : IServicoGerenciadorLogoCliente
    {
        private readonly ServicoPersonalizacao _servicoPersonalizacao;

        public ServicoGerenciadorLogoCliente(ServicoPersonalizacao servicoPersonalizacao)
        {
            _servicoPersonalizacao = servicoPersonalizacao;
        }

        /// <summary>
        /// The client's logo: the image file of the LogoCliente setting, whose "{0}", when it has
        /// one, is the company's theme.
        /// </summary>
        public Image ObtenhaLogoDoCliente(string nomeTema, eTipoProjetoLogoCliente tipoProjeto)
        {
            var caminho = Path.GetFullPath(string.Format(Configuracoes.LogoCliente, nomeTema));
            return Image.FromStream(new MemoryStream(File.ReadAllBytes(caminho)));
        }
    }
}
