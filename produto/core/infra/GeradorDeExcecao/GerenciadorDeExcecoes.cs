using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.infra.Log;

namespace br.ixvanor.produto.core.infra.GeradorDeExcecao
{
    /// <summary>
    /// Publishes an error: logs it and returns the messages of the exception and its inner
    /// exceptions, as the text to show or store.
    /// </summary>
    public class GerenciadorDeExcecoes
    {
        private static readonly GerenciadorDeExcecoes _instancia = new GerenciadorDeExcecoes();
        private readonly ILogger _log = new LogAdapter(typeof(GerenciadorDeExcecoes));

        public static GerenciadorDeExcecoes ObtenhaInstancia()
        {
            return _instancia;
        }

        public string Publique(Exception excecao)
        {
            _log.Error(excecao);
            var mensagens = new List<string>();
            for (var atual = excecao; atual != null; atual = atual.InnerException)
            {
                mensagens.Add(atual.Message);
            }
            return string.Join(" -> ", mensagens);
        }
    }
}
