using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// A company of the client; its theme name picks the logo shown on its reports.
    /// </summary>
    public class Empresa : IEmpresa
    {
        public virtual int Id { get; set; }
        public virtual string NomeTema { get; set; }
    }
}
