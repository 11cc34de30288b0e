/*
 * Groups the numbered enumerations used by background operations: execution state, task kind,
 * content kind, operation type, and the views of the in-person course report.
 */
namespace br.ixvanor.produto.core.enumerador
{
    public static class Enumeradores
    {
        /// <summary>
        /// Values start at 1, so the default value 0 names no member.
        /// </summary>
        public enum EstadoDaOperacao
        {
            Aguardando = 1,
            Executando = 2,
            ExecucaoConcluida = 3,
            ExecucaoComErro = 4
        }

        public enum TipoDaTarefa
        {
            RELATORIO = 1,
            IMPORTACAO = 2
        }

        public enum TipoDeConteudo
        {
            Treinamentos = 1,
            Turmas = 2,
            Participacoes = 3,
            Usuarios = 4,
            Detalhado = 5,
            Consolidado = 6
        }

        public enum TipoDeOperacao
        {
            /// <summary>
            /// Report operations are numbered by position from 1 onward: RelatorioDelegacao is 2,
            /// and so on up to RelatorioPortfolioPdf at 23.
            /// </summary>
            RelatorioBaseUsuarios = 1,
            RelatorioDelegacao,
            RelatorioAnalitico,
            CursosPresencial,
            CursosOnline,
            FluxoDeAprovacaoPresencial,
            Participacoes,
            Investimentos,
            TreinamentoTecnico,
            TrilhasConsolidado,
            TrilhasDetalhado,
            SolicitacoesTrilhas,
            TrilhasMandatorias,
            ScriptPersonalizado,
            ResgateCupons,
            RelatorioCursosOnlineSimplificado,
            RelatorioConteudoCMS,
            RelatorioLevantamentoNecessidade,
            RelatorioPrevistoRealizado,
            RelatorioPlanoTreinamento,
            RelatorioVinculoConteudos,
            RelatorioPublicoAlvo,
            RelatorioPortfolioPdf,
            /// <summary>
            /// Imports restart at 101 and count up, so ImportacaoPerfilOrcamento is 113, leaving 24
            /// to 100 unused.
            /// </summary>
            ImportacaoCursoEParticipacao = 101,
            ImportacaoCursoOnlineEParticipacao,
            ImportacaoCursoOnline,
            ImportacaoPresencaCursoPresencial,
            ImportacaoConteudoObjetoDeAprendizagem,
            ImportacaoConteudoDePEExecutado,
            ImportacaoConteudoObjetoDeAprendizagemParticipantes,
            ImportacaoConteudoObjetoDeAprendizagemEParticipantes,
            ImportacaoMoedas,
            ImportacaoAgendasCursoPresencial,
            ImportacaoCursoPresencial,
            ImportacaoPresencaCursoPresencialWebService,
            ImportacaoPerfilOrcamento
        }

        /// <summary>
        /// Unlike the others, this enumeration has no explicit values, so Treinamentos is 0 and
        /// ParticipacaoCancelada is 4.
        /// </summary>
        public enum eVisaoRelCursoPresencial
        {
            Treinamentos,
            Turma,
            Participacao,
            Consolidado,
            ParticipacaoCancelada
        }
    }
}
