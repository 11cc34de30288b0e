/*
 * Plain data row describing one queued task and its outcome.
 */
using System;
using br.ixvanor.produto.core.enumerador;

namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// A row of the TarefasInformacao table: a queued report or import and its outcome.
    /// </summary>
    public class TarefasInformacaoDTO
    {
        public virtual int Id { get; set; }
        /// <summary>
        /// Estado, TipoDaTarefa and TipoDeOperacao are Enumeradores types, while TipoDeConteudo is
        /// a plain int.
        /// </summary>
        public virtual Enumeradores.EstadoDaOperacao Estado { get; set; }
        public virtual Enumeradores.TipoDaTarefa TipoDaTarefa { get; set; }
        public virtual Enumeradores.TipoDeOperacao TipoDeOperacao { get; set; }
        public virtual int TipoDeConteudo { get; set; }
        public virtual string Parametros { get; set; }
        public virtual int IdUsuario { get; set; }
        public virtual int IdIdioma { get; set; }
        public virtual bool Visualizada { get; set; }
        public virtual string IdentificadorBlob { get; set; }
        public virtual string MensagemDeExecucao { get; set; }
        /// <summary>
        /// Both timestamps are nullable, so either one may be unset.
        /// </summary>
        public virtual DateTime? DataCadastro { get; set; }
        public virtual DateTime? DataAtualizacao { get; set; }
    }
}
