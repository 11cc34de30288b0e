using System.Collections.Generic;

namespace br.ixvanor.produto.lms.dominio.ObjetosValor.RelCursoPresencial
{
    /// <summary>
    /// The course side of the in-person course query parameters; an empty list means no restriction.
    /// </summary>
    public class ParametrosDeCurso
    {
        public List<int> ListaDeIdCurso { get; set; }
        public List<int> ListaDeIdOrigem { get; set; }
        public List<int> ListaIdPublicoAlvo { get; set; }
        public IntervaloDeDatas IntervaloDeDatas { get; set; }
        public List<int> GrupoCurso { get; set; }
        public List<int> CursoStatus { get; set; }
    }
}
