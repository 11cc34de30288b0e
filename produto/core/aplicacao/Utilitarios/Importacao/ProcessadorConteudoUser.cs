namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    public class ProcessadorConteudoUser
    {
    }
}
