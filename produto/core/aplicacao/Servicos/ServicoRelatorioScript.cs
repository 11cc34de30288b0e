/*
 * Serves report scripts in two ways: it looks one up by id, or it runs a SQL command on the
 * read-only connection. A run is logged in the history repository, committed through the unit of
 * work, and its rows are turned into a spreadsheet file by ServicoRelatorioScriptExcel.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.persistencia.Repositorios;
using Dapper;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoRelatorioScript : IServicoRelatorioScript
    {
        private readonly RepositorioRelatorioScript _repositorioRelatorioScript;
        private readonly ServicoRelatorioScriptExcel _servicoRelatorioScriptExcel;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioRelatorioScriptHistorico _repositorioRelatorioScriptHistorico;
        private readonly IRepositorioUsuario _repositorioUsuario;

        public ServicoRelatorioScript(
            RepositorioRelatorioScript repositorioRelatorioScript,
            ServicoRelatorioScriptExcel servicoRelatorioScriptExcel,
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioRelatorioScriptHistorico repositorioRelatorioScriptHistorico,
            IRepositorioUsuario repositorioUsuario)
        {
            _repositorioRelatorioScript = repositorioRelatorioScript;
            _servicoRelatorioScriptExcel = servicoRelatorioScriptExcel;
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioRelatorioScriptHistorico = repositorioRelatorioScriptHistorico;
            _repositorioUsuario = repositorioUsuario;
        }

        /// <summary>
        /// Passes the id straight to the repository and returns its result unchanged.
        /// </summary>
        public IRelatorioScript ObterRelatorio(int id)
        {
            return _repositorioRelatorioScript.ObterPorId(id);
        }

        /// <summary>
        /// Runs the script on the read-only connection, keeps a record of the run and returns its
        /// rows as a worksheet.
        /// </summary>
        public byte[] ExportarScriptParaByte(string comando)
        {
            // The table is filled while the reader is open. The using blocks then dispose the
            // reader and connection, but the rows stay in memory for the export.
            var dados = new DataTable();
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            using (var leitor = conexao.ExecuteReader(comando))
            {
                dados.Load(leitor);
            }

            // The history entry is added only after the command has run without throwing, so a
            // failing command leaves no record. DateTime.Now stamps the server's local time.
            _repositorioRelatorioScriptHistorico.Adicionar(new RelatorioScriptHistorico { Comando = comando, DataExecucao = DateTime.Now });
            _unidadeDeTrabalho.Salvar();

            // Built after the commit, so if spreadsheet generation fails the run is still
            // recorded.
            return _servicoRelatorioScriptExcel.GerarExcel(dados);
        }
    }
}
