/*
 * Flat report row for one redeemed reward. It holds the buyer's identity, the prize and coupon,
 * the delivery address, consent flags and the date of each delivery stage.
 */
using System;

namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// A reward redeemed by a user, with its delivery data, as the coupon redemption report lists it.
    /// </summary>
    public class PremioRelatorio
    {
        public virtual int Id { get; set; }
        public virtual int IdUsuario { get; set; }
        public virtual int IdIdioma { get; set; }
        /// <summary>
        /// Status is a plain int, and this type gives no names to its values.
        /// </summary>
        public virtual int Status { get; set; }
        public virtual DateTime DataCompra { get; set; }
        public virtual string Documento { get; set; }
        public virtual string Matricula { get; set; }
        public virtual string Nome { get; set; }
        public virtual string Email { get; set; }
        public virtual string Telefone { get; set; }
        public virtual string Departamento { get; set; }
        public virtual string Empresa { get; set; }
        public virtual string CentroCusto { get; set; }
        public virtual string Unidade { get; set; }
        public virtual string Premio { get; set; }
        public virtual string CodigoCupom { get; set; }
        public virtual string CodigoRastreio { get; set; }
        public virtual string TelefoneEntrega { get; set; }
        public virtual string NomeDoEndereco { get; set; }
        /// <summary>
        /// The address is held in two forms: split into CEP, Logradouro, Numero, Bairro, Cidade,
        /// Estado and Complemento, and as the whole texts EnderecoAtual and Endereco.
        /// </summary>
        public virtual string EnderecoAtual { get; set; }
        public virtual string CEP { get; set; }
        public virtual string Logradouro { get; set; }
        public virtual string Numero { get; set; }
        public virtual string Bairro { get; set; }
        public virtual string Cidade { get; set; }
        public virtual string Estado { get; set; }
        public virtual string Complemento { get; set; }
        public virtual string Endereco { get; set; }
        public virtual bool AutorizacaoSMS { get; set; }
        public virtual bool AutorizacaoNewsletter { get; set; }
        public virtual string TerceiroAutorizadoAreceberMercadoria { get; set; }
        /// <summary>
        /// The stage and reversal dates are nullable, so each one can be unset. DataCompra is the
        /// only date that must have a value.
        /// </summary>
        public virtual DateTime? DataEstorno { get; set; }
        public virtual DateTime? DataInicioPendente { get; set; }
        public virtual DateTime? DataFimPendente { get; set; }
        public virtual DateTime? DataInicioEmTransito { get; set; }
        public virtual DateTime? DataFimEmTransito { get; set; }
        public virtual DateTime? DataEntrega { get; set; }
    }
}
