/*
 * Masks text by replacing all but its last two letters or digits with '*', but only when the
 * product setting OcultarDadosSensiveis reads 'true' in any case.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.dominio.Core.Servicos;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoDadosSensiveis : IServicoDadosSensiveis
    {
        private const string ConfiguracaoOcultarDadosSensiveis = "OcultarDadosSensiveis";
        private const int CaracteresVisiveis = 2;

        private readonly IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProdutos;
        /// <summary>
        /// Read lazily on the first Mascarar call and kept for this instance's lifetime, so later
        /// changes to the setting are not seen.
        /// </summary>
        private bool? _ocultar;

        public ServicoDadosSensiveis(IRepositorioConfiguracoesProdutos repositorioConfiguracoesProdutos)
        {
            _repositorioConfiguracoesProdutos = repositorioConfiguracoesProdutos;
        }

        public string Mascarar(string valor)
        {
            if (_ocultar == null)
            {
                _ocultar = string.Equals(_repositorioConfiguracoesProdutos.ObterValor(ConfiguracaoOcultarDadosSensiveis), "true", System.StringComparison.OrdinalIgnoreCase);
            }

            if (!_ocultar.Value || string.IsNullOrEmpty(valor))
            {
                return valor;
            }

            var visiveis = valor.Count(char.IsLetterOrDigit) - CaracteresVisiveis;
            // '123.456-78' has 8 letters or digits, so visiveis is 6; the first six become '*' and
            // punctuation stays, giving '***.***-78'. Text with two or fewer is returned
            // unchanged.
            return new string(valor.Select(caractere => char.IsLetterOrDigit(caractere) && visiveis-- > 0 ? '*' : caractere).ToArray());
        }
    }
}
