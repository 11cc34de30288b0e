using System;

namespace br.ixvanor.produto.portifolio.dominio.Entidades
{
    /// <summary>
    /// A user's curriculum (portfolio) and when it last changed.
    /// </summary>
    public class Curriculo
    {
        public int Id { get; set; }
        public int IdUsuario { get; set; }
        public DateTime? DataAlteracao { get; set; }
    }
}
