using System;

namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// A run of a custom report's script: the command run and when.
    /// </summary>
    public class RelatorioScriptHistorico
    {
        public virtual int Id { get; set; }
        public virtual string Comando { get; set; }
        public virtual DateTime DataExecucao { get; set; }
    }
}
