namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// A user's sex as registered.
    /// </summary>
    public enum Sexo
    {
        Masculino,
        Feminino,
        NaoInformado
    }
}
