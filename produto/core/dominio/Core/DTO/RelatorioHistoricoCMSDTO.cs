/*
 * Flat report row that joins a content version's data (title, origin, workload, version number and
 * dates) with one participant's identity and organisation data.
 */
using System;

namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// One user's participation in a version of a content, as the content history report lists it.
    /// </summary>
    public class RelatorioHistoricoCMSDTO
    {
        public int IdConteudo { get; set; }
        public string Titulo { get; set; }
        public string Origem { get; set; }
        public string CategoriaUnica { get; set; }
        public string IdentificadorCliente { get; set; }
        /// <summary>
        /// CargaHoraria is a nullable decimal, so it can hold fractional hours or no value.
        /// </summary>
        public decimal? CargaHoraria { get; set; }
        public int Versao { get; set; }
        public DateTime? DataVersao { get; set; }
        public DateTime? DataUltimaAtualizacao { get; set; }
        public string Status { get; set; }
        public string Documento { get; set; }
        public string Matricula { get; set; }
        public string NomeCompleto { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Situacao is the participation's status text, the kind of value
        /// ProcessadorParticipacaoConteudo stores from its Situação column.
        /// </summary>
        public string Situacao { get; set; }
        public string Empresa { get; set; }
        public string CentroCusto { get; set; }
        public string Unidade { get; set; }
        public string Cargo { get; set; }
        public string Sexo { get; set; }
        public DateTime? DataAdmissao { get; set; }
    }
}
