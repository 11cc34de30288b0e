/*
 * Flat row of the leaders' delegation report. For the user, the real leader and the temporary
 * leader it holds the same set of identity and organisation texts. Each group is marked by its
 * name suffix: Usuario, LiderReal or LiderTemp.
 */
using System;

namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// One row of the leaders' delegation query: a user, the user's real leader and, when the
    /// leader's role is delegated, the temporary leader, the module and the period, in the
    /// language of the user's company.
    /// </summary>
    public class RelatorioDelegacaoDeLideresDTO
    {
        public int IdUsuario { get; set; }
        /// <summary>
        /// Two language ids are kept, one for the user's company and one for the real leader's
        /// company, and both may be null.
        /// </summary>
        public int? IdIdiomaEmpresaUsuario { get; set; }
        public int? IdIdiomaEmpresaLiderReal { get; set; }
        public string DocumentoUsuario { get; set; }
        public string MatriculaUsuario { get; set; }
        public string NomeUsuario { get; set; }
        public string EmpresaUsuario { get; set; }
        public string CentroCustoUsuario { get; set; }
        public string DiretoriaUsuario { get; set; }
        public string DepartamentoUsuario { get; set; }
        public string NivelUsuario { get; set; }
        public string CargoUsuario { get; set; }
        public string UnidadeUsuario { get; set; }
        public string DepartamentoNiveisUsuario { get; set; }
        public string DocumentoLiderReal { get; set; }
        public string MatriculaLiderReal { get; set; }
        public string NomeLiderReal { get; set; }
        public string EmpresaLiderReal { get; set; }
        public string CentroCustoLiderReal { get; set; }
        public string DiretoriaLiderReal { get; set; }
        public string DepartamentoLiderReal { get; set; }
        public string NivelLiderReal { get; set; }
        public string CargoLiderReal { get; set; }
        public string UnidadeLiderReal { get; set; }
        public string DepartamentoNiveisLiderReal { get; set; }
        public string DocumentoLiderTemp { get; set; }
        public string MatriculaLiderTemp { get; set; }
        public string NomeLiderTemp { get; set; }
        public string EmpresaLiderTemp { get; set; }
        public string CentroCustoLiderRealTemp { get; set; }
        public string DiretoriaLiderTemp { get; set; }
        public string DepartamentoLiderTemp { get; set; }
        public string NivelLiderTemp { get; set; }
        public string CargoLiderTemp { get; set; }
        public string UnidadeLiderTemp { get; set; }
        public string DepartamentoNiveisLiderTemp { get; set; }
        /// <summary>
        /// ModuloSistema is a plain nullable number here, unlike the LiderModulo values used in
        /// FiltrosRelatorioDelegacaoDTO.
        /// </summary>
        public int? ModuloSistema { get; set; }
        /// <summary>
        /// InicioDelegacao and FimDelegacao are nullable, in the same way as the optional Inicio
        /// and Fim filters.
        /// </summary>
        public DateTime? InicioDelegacao { get; set; }
        public DateTime? FimDelegacao { get; set; }
    }
}
