namespace br.ixvanor.produto.core.dominio.Core.Extensions
{
    public static class BooleanExtensions
    {
        /// <summary>
        /// The text for true or the text for false.
        /// </summary>
        public static string ConverterParaEscolhe(this bool valor, string textoSim, string textoNao)
        {
            return valor ? textoSim : textoNao;
        }
    }
}
