using br.ixvanor.produto.core.enumerador.Enumeradores;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.geradorderelatorios.Exceptions;
using br.ixvanor.produto.geradorderelatorios.Infra;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.dominio.Utilitarios;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelCursoOnline;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.lms.dominio.DTO.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.RelatorioSalesforceSisacad;
using Configuracoes = br.ixvanor.produto.core.dominio.Core.Infra.Configuracoes;
using br.ixvanor.produto.lms.dominio.DTO.RelatorioUsuarioOffline;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.lms.dominio.DTO.RelatorioDashboard;
using br.ixvanor.produto.lms.dominio.DTO.RelatorioLoginSSO;
using br.ixvanor.produto.core.dominio.Core.DTO.Relatorio.SistemaAuditoria.SistemaAuditoriaLog;
using br.ixvanor.produto.core.dominio.Core.Entidades.SistemaLog;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : Interfaces.IExportarCursoOnline
    {
        /// <summary>
        /// Builds the report by streaming one row per user from the iterator, so only one table of
        /// at most NUMEROMAXIMODELINHAS rows is held in memory at a time.
        /// </summary>
        private RelatorioCursoOnlineDTO ObtenhaDadosRelatorioCursoOnlineUsuarioNovo(FiltrosRelatorioCursosDTO filtros, Image logoCliente, out string extensao, bool habilitarColunasScorm)
        {
            // Created outside the try, so if the constructor throws there is no iterator for the
            // finally block to finalize.
            var iterador = new IteratorRelCursoOnline(filtros, filtros.TipoData, habilitarColunasScorm);

            var retorno = new RelatorioCursoOnlineDTO();

            try
            {
                var usuario = iterador.ObtenhaProximo();
                var departamentosNiveis = _repositorioRelatorioCursoOnlineCursos.RetornaDepartamentoNiveis();
                var quantidadeDeDepartamentosNiveis = departamentosNiveis.Count();
                var atributosAdicionais = ObterListaAtributosAdicionais();
                var existeAtributoAdicional = atributosAdicionais.Any();          
                var tabela = ObtenhaDataTable(existeAtributoAdicional, quantidadeDeDepartamentosNiveis, habilitarColunasScorm);
                while (usuario != null)
                {              
                    var linha = tabela.NewRow();

                    linha["IdCursoOnLine"] = usuario.IdCurso;
                    linha["Curso"] = usuario.NomeDoCurso;
                    linha["Origem"] = usuario.OrigensConcatenadas;
                    linha["Categoria"] = usuario.CategoriasConcatenadas;
                    linha["Competencia"] = usuario.CompetenciasConcatenadas;
                    linha["Tipo"] = usuario.TipoDeCursoOnline;
                    linha["CargaHoraria"] = usuario.CargaHoraria.ToString().ObterCargaHorariaNoFormatoHHmm();
                    linha["CargaHorariaDecimal"] = UtilitarioGeral.ObtenhaCargaHorariaDecimal(usuario.CargaHorariaDecimalNova);
                    linha["CursoStatus"] = usuario.CursoStatus;
                    linha["Grupo"] = usuario.Grupo;
                    linha["Turma"] = usuario.NomeDaTurma;
                    linha["Instituicao"] = usuario.Instituicao;
                    linha["Documento"] = usuario.Documento;
                    linha["Matricula"] = usuario.Matricula;
                    linha["Nome"] = usuario.NomeDoUsuario;
                    // Falls back to the display name when the civil name is null or empty, so this
                    // column is never blank while the name is set.
                    linha["NomeCivil"] = !string.IsNullOrEmpty(usuario.NomeCivilDoUsuario) ? usuario.NomeCivilDoUsuario : usuario.NomeDoUsuario;
                    linha["Email"] = usuario.Email;
                    linha["StatusDoUsuario"] = usuario.Situacao;
                    linha["Empresa"] = usuario.NomeDaEmpresa;
                    linha["Diretoria"] = usuario.NomeDaDiretoria;
                    // Level names arrive as one '|'-separated string per user. Index 0 is never
                    // read, because the loop below starts at 1.
                    var dt_niveis = usuario.DepartamentoNiveis.Split('|');
                    // Formatted with "n", which uses the current culture's group and decimal
                    // separators and two decimals. A missing score becomes an empty string, not
                    // zero.
                    var notaScorm = usuario.NotaScorm.HasValue ? $"{usuario.NotaScorm:n}" : string.Empty;

                    // Fills dep_nivel_1 up to dep_nivel_(count-1). If a user's string has fewer
                    // parts than there are levels, reading past the end throws, and the catch
                    // stops the loop. The remaining level cells stay unset, and the row is still
                    // added.
                    for (var k = 1; k < quantidadeDeDepartamentosNiveis; k++)
                    {
                        try
                        {
                            var dt_nivel = dt_niveis[k];
                            // The literal text "NULL", in any letter case, is written as an empty
                            // cell rather than shown as a name.
                            if (dt_nivel.ToUpper() == "NULL")
                            {
                                linha["dep_nivel_" + k] = "";
                            }
                            else
                            {
                                linha["dep_nivel_" + k] = dt_nivel;
                            }
                        }
                        catch (Exception)
                        {
                            break;
                        }                                          
                    }

                    linha["CentroCusto"] = usuario.NomeDoCentroCusto;
                    linha["Unidade"] = usuario.NomeDaUnidade;
                    linha["Cargo"] = usuario.NomeDoCargo;
                    linha["NiveDeCargo"] = usuario.NomeDoNivelDoCargo;
                    linha["Sexo"] = usuario.Sexo;
                    // All dates use dd/MM/yyyy text, and a null date becomes an empty cell instead
                    // of DBNull.
                    linha["DataAdmissao"] = usuario.DataDeAdmissao?.ToString("dd/MM/yyyy") ?? "";
                    linha["PublicoAlvo"] = usuario.PublicoAlvo;
                    linha["FatorExposicao"] = usuario.OrgaoResponsavel;
                    linha["DocumentoLider"] = usuario.DocumentoDoLider;
                    linha["MatriculaLider"] = usuario.MatriculaDoLider;
                    linha["NomeLider"] = usuario.NomeDoLider;
                    linha["EmailLider"] = usuario.EmailDoLider;
                    linha["PorcentagemDeConclusao"] = usuario.Andamento;
                    linha["Nota"] = usuario.Nota;
                    linha["DataInscricao"] = usuario.DataDeInscricao?.ToString("dd/MM/yyyy") ?? "";
                    linha["DataInicio"] = usuario.DataDeInicio?.ToString("dd/MM/yyyy") ?? "";
                    linha["DataTermino"] = usuario.DataDeConclusao?.ToString("dd/MM/yyyy") ?? "";
                    linha["HoraConclusao"] = usuario.HoraDeConclusao;
                    linha["Rodada"] = usuario.Rodada;
                    linha["NRodada"] = usuario.NumeroRodada;
                    linha["ValidadeDoCertificado"] = usuario.ValidadeDoCertificado;
                    linha["DataLiberacaoRenovacaoCertificado"] = usuario.DataDeLiberacaoDaRenovacaoDoCertificado?.ToString("dd/MM/yyyy") ?? "";
                    linha["DataExpiracaoCertificado"] = usuario.DataDeExpiracaoDoCertificado?.ToString("dd/MM/yyyy") ?? "";
                    linha["StatusCertificado"] = usuario.StatusDoCertificado;
                    linha["MediaAvaliacaoPre"] = usuario.MediaPre;
                    linha["MediaAvaliacaoPos"] = usuario.MediaPos;
                    linha["Pesquisa"] = usuario.StatusDasPesquisas;
                    linha["CorrecaoPendente"] = usuario.CorrecaoPendentes;
                    linha["StatusCurso"] = usuario.StatusCurso;
                    linha["MediaAvaPos"] = usuario.MediaPos;
                    linha["MediaGeral"] = usuario.MediaGeral;
                    linha["Observacao"] = usuario.Observacao;
                    
                    if (habilitarColunasScorm)
                    {
                        linha["StudentId"] = usuario.StudentId ?? string.Empty;
                        linha["QuantidadeDeAcessos"] = usuario.QuantidadeDeAcessos;
                        linha["NotaScorm"] = notaScorm;
                    }

                    // Scans the whole attribute list for every row, so the cost grows with rows
                    // times attributes. Only users with at least one attribute get these columns
                    // filled.
                    var listaAtributoAdicionalDoUsuario = atributosAdicionais.Where(c => c.Usuario.Id == usuario.IdUsuario).ToList();
                    
                    if (listaAtributoAdicionalDoUsuario.Any())
                    {
                        DadosAtributoAdicionalDTO dadosAtributoAdicional = RetornaDadosAdicionais(listaAtributoAdicionalDoUsuario);

                        linha["Clio"] = dadosAtributoAdicional.Clio;
                        linha["CodigoCliente"] = dadosAtributoAdicional.CodigoCliente;
                        linha["Estabelecimento"] = dadosAtributoAdicional.Estabelecimento;
                        linha["NomeAgente"] = dadosAtributoAdicional.NomeAgente;
                        linha["Filial"] = dadosAtributoAdicional.Filial;
                        linha["NomeFilial"] = dadosAtributoAdicional.NomeFilial;
                        linha["Regiao"] = dadosAtributoAdicional.Regiao;
                        linha["DataInicioRelacionamento"] = dadosAtributoAdicional.DataInicioRelacionamento;
                        linha["Nucleo"] = dadosAtributoAdicional.Nucleo;
                        linha["CentroLucro"] = dadosAtributoAdicional.CentroLucro;
                        linha["NomeCentroLucro"] = dadosAtributoAdicional.NomeCentroLucro;
                        linha["CanalLogin"] = dadosAtributoAdicional.CanalLogin;
                        linha["LoginMaster"] = dadosAtributoAdicional.LoginMaster;
                        linha["Marca"] = dadosAtributoAdicional.Marca;
                    }

                    tabela.Rows.Add(linha);

                    // The table is flushed to a file exactly when it reaches the limit, and a
                    // fresh table replaces it. With a limit of 1000 and 2500 users, this gives
                    // files of 1000 and 1000 rows, and the remaining 500 are written after the
                    // loop.
                    if (tabela.Rows.Count == NUMEROMAXIMODELINHAS)
                    {
                        var templateCompleto = Path.GetFullPath(Configuracoes.TemplateCursoOnlineUsuariosNovo);
                        gereArquivo(quantidadeDeDepartamentosNiveis, existeAtributoAdicional, tabela, logoCliente, templateCompleto, departamentosNiveis, habilitarColunasScorm);

                        tabela = ObtenhaDataTable(existeAtributoAdicional, quantidadeDeDepartamentosNiveis, habilitarColunasScorm);
                    }

                    usuario = iterador.ObtenhaProximo();
                }

                if (tabela != null)
                {
                    // Writes the leftover rows. It also writes an empty file when nothing was
                    // produced, so the caller always gets at least one workbook. When the row
                    // count is an exact multiple of the limit, no empty trailing file is added.
                    if (_gerenciadorDeArquivos.TotalDeArquivosGerados == 0 || tabela.Rows.Count > 0)
                    {
                        var templateCompleto = Path.GetFullPath(Configuracoes.TemplateCursoOnlineUsuariosNovo);
                        gereArquivo(quantidadeDeDepartamentosNiveis, existeAtributoAdicional, tabela, logoCliente, templateCompleto, departamentosNiveis, habilitarColunasScorm);
                    }
                }

                // A single file is returned as plain .xlsx bytes. Two or more files are zipped
                // together.
                if (_gerenciadorDeArquivos.TotalDeArquivosGerados == 1)
                {
                    extensao = ".xlsx";

                    retorno.Dados = _gerenciadorDeArquivos.ObtenhaArrayDeBytesDoPrimeiroArquivo();
                    retorno.Extensao = extensao;

                    return retorno;
                }

                extensao = ".zip";

                retorno.Dados = _gerenciadorDeArquivos.ObtenhaBytesDosArquivosCompactados("Relatório CursoOnline-");
                retorno.Extensao = extensao;

                return retorno;
            }
            finally
            {
                // Runs on success and on exceptions, so the iterator is always released once it
                // was created.
                iterador?.FinalizeIterator();
            }
        }


        /// <summary>
        /// Same row layout as ObtenhaDadosRelatorioCursoOnlineUsuarioNovo, but the iterator hands
        /// over users in batches. MediaGeral is computed here instead of being read from the data.
        /// </summary>
        private RelatorioCursoOnlineDTO ObtenhaDadosRelatorioCursoOnlineUsuarioPerformance(FiltrosRelatorioCursosDTO filtros, Image logoCliente, out string extensao, bool habilitarColunasScorm)
        {
            var retorno = new RelatorioCursoOnlineDTO();
            var iterador = new IteratorRelCursoOnlinePerformance(filtros, filtros.TipoData, habilitarColunasScorm);

            try
            {                
                var usuarios = new List<RelatorioCursoOnlineUsuarioDTO>();
                // Fills the list passed by ref. The return value tells whether a batch was read,
                // and that drives the outer loop.
                var continua = iterador.ObtenhaListaProximo(ref usuarios);
                
                var departamentosNiveis = _repositorioRelatorioCursoOnlineCursos.RetornaDepartamentoNiveis();
                var quantidadeDeDepartamentosNiveis = departamentosNiveis.Count();
                var atributosAdicionais = ObterListaAtributosAdicionais();
                var existeAtributoAdicional = atributosAdicionais.Any();
                var tabela = ObtenhaDataTable(existeAtributoAdicional, quantidadeDeDepartamentosNiveis, habilitarColunasScorm);

                while (continua)
                {
                    foreach (var usuario in usuarios)
                    {
                        var linha = tabela.NewRow();

                        linha["IdCursoOnLine"] = usuario.IdCurso;
                        linha["Curso"] = usuario.NomeDoCurso;
                        linha["Origem"] = usuario.OrigensConcatenadas;
                        linha["Categoria"] = usuario.CategoriasConcatenadas;
                        linha["Competencia"] = usuario.CompetenciasConcatenadas;
                        linha["Tipo"] = usuario.TipoDeCursoOnline;
                        linha["CargaHoraria"] = usuario.CargaHoraria.ToString().ObterCargaHorariaNoFormatoHHmm();
                        linha["CargaHorariaDecimal"] = UtilitarioGeral.ObtenhaCargaHorariaDecimal(usuario.CargaHorariaDecimalNova);
                        linha["CursoStatus"] = usuario.CursoStatus;
                        linha["Grupo"] = usuario.Grupo;
                        linha["Turma"] = usuario.NomeDaTurma;
                        linha["Instituicao"] = usuario.Instituicao;
                        linha["Documento"] = usuario.Documento;
                        linha["Matricula"] = usuario.Matricula;
                        linha["Nome"] = usuario.NomeDoUsuario;
                        linha["NomeCivil"] = !string.IsNullOrEmpty(usuario.NomeCivilDoUsuario) ? usuario.NomeCivilDoUsuario : usuario.NomeDoUsuario;
                        linha["Email"] = usuario.Email;
                        linha["StatusDoUsuario"] = usuario.Situacao;
                        linha["Empresa"] = usuario.NomeDaEmpresa;
                        linha["Diretoria"] = usuario.NomeDaDiretoria;
                        var dt_niveis = usuario.DepartamentoNiveis.Split('|');
                        var notaScorm = usuario.NotaScorm.HasValue ? $"{usuario.NotaScorm:n}" : string.Empty;

                        for (var k = 1; k < quantidadeDeDepartamentosNiveis; k++)
                        {
                            try
                            {
                                var dt_nivel = dt_niveis[k];
                                if (dt_nivel.ToUpper() == "NULL")
                                {
                                    linha["dep_nivel_" + k] = "";
                                }
                                else
                                {
                                    linha["dep_nivel_" + k] = dt_nivel;
                                }
                            }
                            catch (Exception)
                            {
                                break;
                            }
                        }

                        linha["CentroCusto"] = usuario.NomeDoCentroCusto;
                        linha["Unidade"] = usuario.NomeDaUnidade;
                        linha["Cargo"] = usuario.NomeDoCargo;
                        linha["NiveDeCargo"] = usuario.NomeDoNivelDoCargo;
                        linha["Sexo"] = usuario.Sexo;
                        linha["DataAdmissao"] = usuario.DataDeAdmissao?.ToString("dd/MM/yyyy") ?? "";
                        linha["PublicoAlvo"] = usuario.PublicoAlvo;
                        linha["FatorExposicao"] = usuario.OrgaoResponsavel;
                        linha["DocumentoLider"] = usuario.DocumentoDoLider;
                        linha["MatriculaLider"] = usuario.MatriculaDoLider;
                        linha["NomeLider"] = usuario.NomeDoLider;
                        linha["EmailLider"] = usuario.EmailDoLider;
                        linha["PorcentagemDeConclusao"] = usuario.Andamento;
                        linha["Nota"] = usuario.Nota;
                        linha["DataInscricao"] = usuario.DataDeInscricao?.ToString("dd/MM/yyyy") ?? "";
                        linha["DataInicio"] = usuario.DataDeInicio?.ToString("dd/MM/yyyy") ?? "";
                        linha["DataTermino"] = usuario.DataDeConclusao?.ToString("dd/MM/yyyy") ?? "";
                        linha["HoraConclusao"] = usuario.HoraDeConclusao;
                        linha["Rodada"] = usuario.Rodada;
                        linha["NRodada"] = usuario.NumeroRodada;
                        linha["ValidadeDoCertificado"] = usuario.ValidadeDoCertificado;
                        linha["DataLiberacaoRenovacaoCertificado"] = usuario.DataDeLiberacaoDaRenovacaoDoCertificado?.ToString("dd/MM/yyyy") ?? "";
                        linha["DataExpiracaoCertificado"] = usuario.DataDeExpiracaoDoCertificado?.ToString("dd/MM/yyyy") ?? "";
                        linha["StatusCertificado"] = usuario.StatusDoCertificado;
                        linha["MediaAvaliacaoPre"] = usuario.MediaPre;
                        linha["MediaAvaliacaoPos"] = usuario.MediaPos;
                        linha["Pesquisa"] = usuario.StatusDasPesquisas;
                        linha["CorrecaoPendente"] = usuario.CorrecaoPendentes;
                        linha["StatusCurso"] = usuario.StatusCurso;
                        linha["MediaAvaPos"] = usuario.MediaPos;
                        // Computed from grade and post-assessment average by ObtenhaMediaGeral,
                        // unlike the other report, which copies the stored value.
                        linha["MediaGeral"] = ObtenhaMediaGeral(usuario);
                        linha["Observacao"] = usuario.Observacao;
                        
                        if(habilitarColunasScorm)
                        {
                            linha["StudentId"] = usuario.StudentId ?? string.Empty;
                            linha["QuantidadeDeAcessos"] = usuario.QuantidadeDeAcessos;
                            linha["NotaScorm"] = notaScorm;
                        }

                        var listaAtributoAdicionalDoUsuario = atributosAdicionais.Where(c => c.Usuario.Id == usuario.IdUsuario).ToList();

                        if (listaAtributoAdicionalDoUsuario.Any())
                        {
                            DadosAtributoAdicionalDTO dadosAtributoAdicional = RetornaDadosAdicionais(listaAtributoAdicionalDoUsuario);

                            linha["Clio"] = dadosAtributoAdicional.Clio;
                            linha["CodigoCliente"] = dadosAtributoAdicional.CodigoCliente;
                            linha["Estabelecimento"] = dadosAtributoAdicional.Estabelecimento;
                            linha["NomeAgente"] = dadosAtributoAdicional.NomeAgente;
                            linha["Filial"] = dadosAtributoAdicional.Filial;
                            linha["NomeFilial"] = dadosAtributoAdicional.NomeFilial;
                            linha["Regiao"] = dadosAtributoAdicional.Regiao;
                            linha["DataInicioRelacionamento"] = dadosAtributoAdicional.DataInicioRelacionamento;
                            linha["Nucleo"] = dadosAtributoAdicional.Nucleo;
                            linha["CentroLucro"] = dadosAtributoAdicional.CentroLucro;
                            linha["NomeCentroLucro"] = dadosAtributoAdicional.NomeCentroLucro;
                            linha["CanalLogin"] = dadosAtributoAdicional.CanalLogin;
                            linha["LoginMaster"] = dadosAtributoAdicional.LoginMaster;
                            linha["Marca"] = dadosAtributoAdicional.Marca;
                        }

                        tabela.Rows.Add(linha);

                        if (tabela.Rows.Count == NUMEROMAXIMODELINHAS)
                        {
                            var templateCompleto = Path.GetFullPath(Configuracoes.TemplateCursoOnlineUsuariosNovo);
                            gereArquivo(quantidadeDeDepartamentosNiveis, existeAtributoAdicional, tabela, logoCliente, templateCompleto, departamentosNiveis, habilitarColunasScorm);
                            tabela = ObtenhaDataTable(existeAtributoAdicional, quantidadeDeDepartamentosNiveis, habilitarColunasScorm);
                        }
                    }

                    // Clears the list before the next fetch, so rows from the previous batch are
                    // not written again.
                    usuarios.Clear();
                    continua = iterador.ObtenhaListaProximo(ref usuarios);
                }
               
                if (tabela != null)
                {
                    if (_gerenciadorDeArquivos.TotalDeArquivosGerados == 0 || tabela.Rows.Count > 0)
                    {
                        var templateCompleto = Path.GetFullPath(Configuracoes.TemplateCursoOnlineUsuariosNovo);
                        gereArquivo(quantidadeDeDepartamentosNiveis, existeAtributoAdicional, tabela, logoCliente, templateCompleto, departamentosNiveis, habilitarColunasScorm);
                    }
                }

                if (_gerenciadorDeArquivos.TotalDeArquivosGerados == 1)
                {
                    extensao = ".xlsx";

                    retorno.Dados = _gerenciadorDeArquivos.ObtenhaArrayDeBytesDoPrimeiroArquivo();
                    retorno.Extensao = extensao;

                    return retorno;
                }

                extensao = ".zip";

                // The multi-file case uses the block-based compression result in DadosEmBlocos,
                // while the other report uses Dados.
                retorno.DadosEmBlocos = _gerenciadorDeArquivos.GerarArquivosCompactadosComControleDeErro("Relatório CursoOnline-");
                retorno.Extensao = extensao;

                return retorno;
            }
            finally
            {
                iterador?.FinalizeIterator();
            }
        }

        /// <summary>
        /// Integer arithmetic. If both values are present, the result is their truncated mean: Nota
        /// 7 and MediaPos 8 give (7+8)/2 = 7. Otherwise it returns the grade, or the post average,
        /// or 0 when both are null.
        /// </summary>
        private static int ObtenhaMediaGeral(RelatorioCursoOnlineUsuarioDTO usuario)
        {
            int mediageral = 0;


            if (usuario.Nota != null && usuario.MediaPos != null)
                mediageral = ((usuario.Nota ?? 0) + (usuario.MediaPos ?? 0)) / 2;
            else if (usuario.Nota != null && usuario.Nota != null)
                mediageral = (usuario.Nota ?? 0);
            else
                mediageral = (usuario.MediaPos ?? 0);

            return mediageral;
        }

        /// <summary>
        /// Opens the template as a new package and writes it under a new file name, so the template
        /// file on disk is not modified.
        /// </summary>
        private void gereArquivo(int qntyDepartamentoNiveis, bool existeAtributoAdicional, DataTable tabela, Image logoCliente, string template, List<string> dtNiveis, bool habilitarColunasScorm)
        {
            var arquivo = new ExcelPackage(new FileInfo(template), true);
            // EPPlus worksheet indexes are 1-based here, so this is the template's first sheet.
            var planilha = arquivo.Workbook.Worksheets[1];

            var qntyDerVar = tabela.Rows.Count;
            if (qntyDepartamentoNiveis > 0)
            {
                // Department-level columns go in from column 18. The column offsets below add
                // qntyDepartamentoNiveis, so they expect these columns to be in place already.
                AdicionarColunasDepartamentoNivel(planilha, dtNiveis, 18);              
            }
            if (!existeAtributoAdicional)
            {
                var numeroInicialDasColunasVaziasPELNovo = 14;                
                // Drops the 14 additional-attribute columns, which start at column 55 plus the
                // level count. For example, with 3 levels it deletes columns 58 to 71. This must
                // run before the SCORM deletion, because those columns lie to the right of the
                // SCORM ones and their indexes would not shift.
                planilha.DeleteColumn((41 + 14) + qntyDepartamentoNiveis, numeroInicialDasColunasVaziasPELNovo);
            }
    
            if (habilitarColunasScorm)
            {
                PersonalizarColunasSecaoScorm(planilha, qntyDerVar, qntyDepartamentoNiveis);
            }
            else
            {
                var numeroInicialDasColunasVaziasScorm = 3;
                // Drops the 3 SCORM columns starting at 52 plus the level count. For example, with
                // 3 levels it deletes columns 55 to 57.
                planilha.DeleteColumn(52 + qntyDepartamentoNiveis, numeroInicialDasColunasVaziasScorm);
            }
            

            PreencherCabecalhoUsuarioNovo(planilha, logoCliente);

            // Data starts at row 5 without a header row, because rows 1 to 4 hold the template
            // header and logo. The DataTable column order must match the remaining sheet columns.
            planilha.Cells["A5"].LoadFromDataTable(tabela, false);

            var arquivoXlsx = new FileInfo(_gerenciadorDeArquivos.ObtenhaCaminhoCompletoDoArquivo("RelatorioCursoOnline-"));

            arquivo.SaveAs(arquivoXlsx);
            // Disposed only after SaveAs. An exception before this line leaves the package
            // undisposed.
            arquivo.Dispose();

            // Registering the file raises TotalDeArquivosGerados, which the callers use to choose
            // between .xlsx and .zip.
            _gerenciadorDeArquivos.AdicioneArquivoGerado(arquivoXlsx);
        }
        
    }
}
