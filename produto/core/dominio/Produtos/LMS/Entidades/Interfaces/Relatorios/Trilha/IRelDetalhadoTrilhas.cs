using System;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha
{
    /// <summary>
    /// One user's row per content of the detailed learning path reports.
    /// </summary>
    public interface IRelDetalhadoTrilhas
    {
        int IdUsuario { get; }
        string Matricula { get; }
        string Documento { get; }
        string Nome { get; }
        string Email { get; }
        string Empresa { get; }
        string CentroCusto { get; }
        string[] DepartamentoNiveis { get; }
        string Cargo { get; }
        string Nivel { get; }
        string Unidade { get; }
        string Pais { get; }
        string Estado { get; }
        string Cidade { get; }

        /// <summary>
        /// The user's state, as a resource name.
        /// </summary>
        string Situacao { get; }

        DateTime DataAdmissao { get; }
        bool VinculoTrilhaAtual { get; }
        DateTime Inscricao { get; }
        string LiderDocumento { get; }
        string LiderMatricula { get; }
        string LiderNome { get; }
        string LiderEmail { get; }
        string Subtrilha { get; }

        /// <summary>
        /// The content type, as a resource name ("CursoOnline" for an online course).
        /// </summary>
        string TipoConteudoTrilha { get; }

        int? IdTrilhaConteudo { get; }
        string TituloConteudo { get; }
        string Requisito { get; }
        bool Mandatorio { get; }

        /// <summary>
        /// The state of the content for the user, as a resource name.
        /// </summary>
        string StatusConteudo { get; }

        int? Nota { get; }
        int? PrazoDeRealizacao { get; }
        int? DiasRestantes { get; }
        string AvaliacaoPre { get; }
        string AvaliacaoPos { get; }

        /// <summary>
        /// The state of the surveys, as a resource name.
        /// </summary>
        string Pesquisas { get; }
    }
}
