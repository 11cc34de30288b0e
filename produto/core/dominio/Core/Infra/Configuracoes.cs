/*
 * Exposes app.config settings as static properties. Each property looks up its key through
 * ConfigurationManager on every access and converts numbers and flags as it reads them. The two
 * numeric settings throw when absent, the boolean setting falls back to false, and the string
 * settings yield null. Connection strings are read the same way, by name.
 */
using System.Configuration;

namespace br.ixvanor.produto.core.dominio.Core.Infra
{
    /// <summary>
    /// The settings of app.config (appSettings and connectionStrings), read when asked for.
    /// </summary>
    public static class Configuracoes
    {
        /// <summary>
        /// int.Parse throws when the key is missing (null) or its value is not a whole number, so
        /// both of these settings must be present and numeric.
        /// </summary>
        public static int IntervaloDaConsultaDeTarefasEmSegundos => int.Parse(Ler("IntervaloDaConsultaDeTarefasEmSegundos"));
        public static int QuantidadeDeTarefasAExecutar => int.Parse(Ler("QuantidadeDeTarefasAExecutar"));
        /// <summary>
        /// A missing key counts as false. bool.Parse accepts "true" or "false" in any letter case
        /// and throws on any other text, such as "1".
        /// </summary>
        public static bool ExibirHistoricoProfissionalInternoNoPortofolio => bool.Parse(Ler("ExibirHistoricoProfissionalInternoNoPortofolio") ?? "false");

        /// <summary>
        /// Each string setting returns the raw value, or null when its key is absent; nothing here
        /// checks it.
        /// </summary>
        public static string AzureConnection => Ler("AzureConnection");
        public static string Cliente => Ler("Cliente");
        public static string CorTituloPortfolio => Ler("CorTituloPortfolio");
        public static string LogoCliente => Ler("LogoCliente");
        /// <summary>
        /// Every property reads the key that has exactly its own name, so renaming a property means
        /// keeping its key text unchanged.
        /// </summary>
        public static string TemplateConteudoCMSRodadas => Ler("TemplateConteudoCMSRodadas");
        public static string TemplateCursoExtraCuricular => Ler("TemplateCursoExtraCuricular");
        public static string TemplateCursoOnlineSimplificado => Ler("TemplateCursoOnlineSimplificado");
        public static string TemplateCursoOnlineTreinamentos => Ler("TemplateCursoOnlineTreinamentos");
        public static string TemplateCursoOnlineTurmas => Ler("TemplateCursoOnlineTurmas");
        public static string TemplateCursoOnlineUsuarios => Ler("TemplateCursoOnlineUsuarios");
        public static string TemplateCursoOnlineUsuariosNovo => Ler("TemplateCursoOnlineUsuariosNovo");
        public static string TemplateCursoPresencialFluxoAprovacao => Ler("TemplateCursoPresencialFluxoAprovacao");
        public static string TemplateCursoPresencialParticipacoes => Ler("TemplateCursoPresencialParticipacoes");
        public static string TemplateCursoPresencialTreinamentos => Ler("TemplateCursoPresencialTreinamentos");
        public static string TemplateCursoPresencialTurmas => Ler("TemplateCursoPresencialTurmas");
        public static string TemplateExportarBaseTeste => Ler("TemplateExportarBaseTeste");
        public static string TemplateExportarBaseUsuarios => Ler("TemplateExportarBaseUsuarios");
        public static string TemplateExportarResgateCupons => Ler("TemplateExportarResgateCupons");
        public static string TemplateExportarUsuariosDelegacao => Ler("TemplateExportarUsuariosDelegacao");
        public static string TemplateLevantamentoNecessidadeAssincrono => Ler("TemplateLevantamentoNecessidadeAssincrono");
        public static string TemplateParitipacoesTreinamentoHorasConsolidadoAssicrono => Ler("TemplateParitipacoesTreinamentoHorasConsolidadoAssicrono");
        public static string TemplateParticipacoesTreinamentoHorasConsolidadoAssicronoVisaoGestor => Ler("TemplateParticipacoesTreinamentoHorasConsolidadoAssicronoVisaoGestor");
        public static string TemplateParticipacoesTreinamentosHoras => Ler("TemplateParticipacoesTreinamentosHoras");
        public static string TemplateParticipacoesTreinamentosHorasAssincronoVisaoGestor => Ler("TemplateParticipacoesTreinamentosHorasAssincronoVisaoGestor");
        public static string TemplatePlanoTreinamentoAssincrono => Ler("TemplatePlanoTreinamentoAssincrono");
        public static string TemplatePrevistoRealizadoAssincrono => Ler("TemplatePrevistoRealizadoAssincrono");
        public static string TemplateRelatorioInvestimentoTreinamentos => Ler("TemplateRelatorioInvestimentoTreinamentos");
        public static string TemplateRelatorioPublicoAlvo => Ler("TemplateRelatorioPublicoAlvo");
        public static string TemplateRelatorioTrilhaConsolidado => Ler("TemplateRelatorioTrilhaConsolidado");
        public static string TemplateRelatorioTrilhaConsolidadoNew => Ler("TemplateRelatorioTrilhaConsolidadoNew");
        public static string TemplateRelatorioTrilhaConsolidadoTrilhaMandatoria => Ler("TemplateRelatorioTrilhaConsolidadoTrilhaMandatoria");
        public static string TemplateRelatorioTrilhaDetalhado => Ler("TemplateRelatorioTrilhaDetalhado");
        public static string TemplateRelatorioTrilhaDetalhadoNew => Ler("TemplateRelatorioTrilhaDetalhadoNew");
        public static string TemplateRelatorioTrilhaDetalhadoTrilhaMandatoria => Ler("TemplateRelatorioTrilhaDetalhadoTrilhaMandatoria");
        public static string TemplateSolicitacoesPendenteTrilha => Ler("TemplateSolicitacoesPendenteTrilha");
        public static string TemplateVinculosConteudos => Ler("TemplateVinculosConteudos");

        /// <summary>
        /// When there is no ConnReadOnly entry, the indexer returns null and reading
        /// ConnectionString throws a NullReferenceException.
        /// </summary>
        public static string ObterConnectionStringSomenteLeitura() => ConfigurationManager.ConnectionStrings["ConnReadOnly"].ConnectionString;

        /// <summary>
        /// Every property calls this helper on every access, so the class keeps no cached values of
        /// its own.
        /// </summary>
        private static string Ler(string chave) => ConfigurationManager.AppSettings[chave];
    }
}
