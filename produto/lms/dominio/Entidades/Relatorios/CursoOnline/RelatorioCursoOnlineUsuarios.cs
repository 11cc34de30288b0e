using System;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;

namespace br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline
{
    /// <summary>
    /// A record of a user in an online course, as the users report view gives it.
    /// </summary>
    public class RelatorioCursoOnlineUsuarios
    {
        public virtual int Id { get; set; }
        public virtual int IdEmpresa { get; set; }
        public virtual CursoUsuarioStatus Status { get; set; }
        public virtual DateTime DataDoRegistro { get; set; }
        public virtual DateTime? DataDeConclusao { get; set; }
    }
}
