using System;

namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// The system modules a leader's role can be delegated for; Geral stands for all of them.
    /// </summary>
    [Flags]
    public enum LiderModulo
    {
        FormacaoApp = 1,
        EspecializeApp = 2,
        PlanejamentoDesempenhoApp = 4,
        Feedback360Web = 8,
        FormacaoWeb = 16,
        PlanejamentoDesempenhoWeb = 32,
        EspecializeWeb = 64,
        Geral = 128
    }
}
