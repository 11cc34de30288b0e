/*
 * Wraps RepositorioDominiosValidos, injected through the constructor and kept unchanged for the
 * lifetime of the instance.
 */
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoDominiosValidos
    {
        private readonly RepositorioDominiosValidos _repositorioDominiosValidos;

        public ServicoDominiosValidos(RepositorioDominiosValidos repositorioDominiosValidos)
        {
            _repositorioDominiosValidos = repositorioDominiosValidos;
        }
    }
}
