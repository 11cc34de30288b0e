namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    /// <summary>
    /// A translation of an entity's texts into one language.
    /// </summary>
    public interface ITraducao
    {
        IIdioma Idioma { get; }
    }
}
