using System.Collections.Generic;

namespace br.ixvanor.produto.lms.dominio.ObjetosValor.RelCursoPresencial
{
    /// <summary>
    /// The learner side of the in-person course query parameters; an empty list or a zero id means no restriction.
    /// </summary>
    public class ParametrosDeUsuario
    {
        public List<int> ListaDeIdUsuario { get; set; }
        public int EmpresaId { get; set; }
        public List<int> ListaDeIdDepartamento { get; set; }
        public List<int> ListaDeIdUnidade { get; set; }
        public List<int> Situacao { get; set; }
    }
}
