using System;

namespace br.ixvanor.produto.cms.dominio.Entidades
{
    /// <summary>
    /// A content (learning object) of the CMS; IdentificadorCliente is the client's own code for it.
    /// </summary>
    public class Conteudo
    {
        public virtual int Id { get; set; }
        public virtual string Titulo { get; set; }
        public virtual string Origem { get; set; }
        public virtual string CategoriaUnica { get; set; }
        public virtual string IdentificadorCliente { get; set; }
        public virtual decimal? CargaHoraria { get; set; }
        public virtual string Status { get; set; }
        public virtual DateTime? DataUltimaAtualizacao { get; set; }
    }
}
