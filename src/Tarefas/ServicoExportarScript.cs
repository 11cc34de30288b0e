/*
 * Runs a stored report script and returns its output as bytes. Exportar loads the report by id,
 * substitutes the logged-in user's id into the script text, and passes the resulting command back
 * to the same service, which executes it and produces the bytes.
 */
using System;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public class ServicoExportarScript : IExportarScript
    {
        private readonly IServicoRelatorioScript _servicoRelatorioScript;


        public ServicoExportarScript(IServicoRelatorioScript servicoRelatorioScript)
        {
            _servicoRelatorioScript = servicoRelatorioScript;
        }

        public byte[] Exportar(int id, int idUsuarioLogado)
        {
            // The report's Script text is the command that gets run.
            var relatorio = _servicoRelatorioScript.ObterRelatorio(id);

            // When the script contains "{0}", the logged-in user's id is put there. Any other
            // text, braces included, runs unchanged.
            var comandoAExecutar = relatorio.Script.Contains("{0}") ? relatorio.Script.Replace("{0}", idUsuarioLogado.ToString()) : relatorio.Script;

            return _servicoRelatorioScript.ExportarScriptParaByte(comandoAExecutar);
        }


    }
}
