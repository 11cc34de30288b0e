/*
 * Plain model for one expense entry in a selected language, holding its active status, a list of
 * status options and a flag for fixed fields.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.enumerador;

namespace br.ixvanor.produto.lms.dominio.ObjetosValor
{
    public class DespesaModel
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public eStatusAtivoInativo Status { get; set; }
        public ImagemDescricaoIdioma ImagemDescricaoIdioma { get; set; }
        public string DescricaoReferencia { get; set; }
        public int IdIdiomaSelecionado { get; set; }
        /// <summary>
        /// Inside this namespace, Status here is the ObjetosValor.Status class, not the
        /// eStatusAtivoInativo enum used by the Status property.
        /// </summary>
        public List<Status> ListaStatus { get; set; }
        public bool CampoFixo { get; set; }
    }
}
