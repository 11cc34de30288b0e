/*
 * Carries the learner's identity and organisational data for an approval-flow row, all as strings.
 * Admissao is text here, whereas other report rows keep admission as DateTime?, so any formatting
 * happens before it is set.
 */
namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao
{
    public class UsuarioFluxoAprovacaoDTO
    {
        public string DocumentoNumero { get; set; }
        public string Email { get; set; }
        public string Matricula { get; set; }
        public string Nome { get; set; }
        /// <summary>
        /// NomeCivil sits beside Nome as a second, separate name field.
        /// </summary>
        public string NomeCivil { get; set; }
        public string Situacao { get; set; }
        public string EmpresaDescricao { get; set; }
        public string DiretoriaDescricao { get; set; }
        public string Departamento { get; set; }
        public string CentroCustoDescricao { get; set; }
        public string UnidadeDescricao { get; set; }
        public string CargoNivel { get; set; }
        public string CargoDescricao { get; set; }
        public string Sexo { get; set; }
        public string Admissao { get; set; }
        public string PublicoAlvo { get; set; }
        public string OrgaoResponsavel { get; set; }
    }
}
