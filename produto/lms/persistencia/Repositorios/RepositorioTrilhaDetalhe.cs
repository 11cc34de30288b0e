using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioTrilhaDetalhe
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTrilhaDetalhe(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// The trails the user is enrolled in now, titled in the language (else in the default one), with their contents. The
        /// statuses are resource names: the trail's from its progress (aIniciar, emAndamento,
        /// Concluido), each content's as recorded (aIniciar when the user has no record); Tipo is
        /// trilhaMandatoria or trilha.
        /// </summary>
        public List<TrilhaDetalheProgressoDTO> ObterTrilhasDoUsuario(int idUsuario, int idIdioma)
        {
            const string sqlTrilhas = @"SELECT tu.IdTrilha, CASE WHEN t.Mandatoria = 1 THEN N'trilhaMandatoria' ELSE N'trilha' END AS Tipo,
       CASE WHEN tu.Progresso >= 100 THEN N'Concluido' WHEN tu.Progresso > 0 THEN N'emAndamento' ELSE N'aIniciar' END AS Status,
       (SELECT TOP 1 tt.Titulo FROM TrilhaTraducao tt WHERE tt.IdTrilha = t.Id AND tt.IdIdioma IN (@idIdioma, (SELECT MIN(Id) FROM Idioma)) ORDER BY CASE WHEN tt.IdIdioma = @idIdioma THEN 0 ELSE 1 END) AS TituloTrilha,
       (SELECT TOP 1 et.Titulo FROM TrilhaEscolaTraducao et WHERE et.IdTrilhaEscola = t.IdTrilhaEscola AND et.IdIdioma IN (@idIdioma, (SELECT MIN(Id) FROM Idioma)) ORDER BY CASE WHEN et.IdIdioma = @idIdioma THEN 0 ELSE 1 END) AS TituloTrilhaEscola
FROM TrilhaUsuario tu
JOIN Trilha t ON t.Id = tu.IdTrilha
WHERE tu.IdUsuario = @idUsuario AND tu.Atual = 1
ORDER BY tu.Id";
            const string sqlConteudos = @"SELECT c.Titulo, c.Tipo, c.CargaHoraria AS Horas,
       ISNULL((SELECT TOP 1 cu.Status FROM TrilhaConteudoUsuario cu WHERE cu.IdTrilhaConteudo = c.Id AND cu.IdUsuario = @idUsuario ORDER BY cu.Id DESC), N'aIniciar') AS StatusConteudo
FROM TrilhaConteudo c
WHERE c.IdTrilha = @idTrilha
ORDER BY c.Id";
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                var trilhas = conexao.Query<LinhaTrilha>(sqlTrilhas, new { idUsuario, idIdioma }).ToList();
                foreach (var trilha in trilhas)
                {
                    trilha.Conteudos = conexao.Query<LinhaConteudo>(sqlConteudos, new { idUsuario, idTrilha = trilha.IdTrilha }).ToList<TrilhaDetalheProgressoConteudoDTO>();
                }

                return trilhas.ToList<TrilhaDetalheProgressoDTO>();
            }
        }

        private class LinhaTrilha : TrilhaDetalheProgressoDTO
        {
            public int IdTrilha { get; set; }
        }

        private class LinhaConteudo : TrilhaDetalheProgressoConteudoDTO
        {
            /// <summary>
            /// The content's workload in hours, written as the portfolio writes the courses' ("0.##").
            /// </summary>
            public decimal? Horas { set { CargaHoraria = value?.ToString("0.##"); } }
        }
    }
}
