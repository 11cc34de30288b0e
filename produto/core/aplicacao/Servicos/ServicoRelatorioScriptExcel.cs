namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoRelatorioScriptExcel
    {
    }
}
