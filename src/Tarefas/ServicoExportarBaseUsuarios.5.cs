using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {
        /// <summary>
        /// These are cell addresses and positions in the report template, which the listing and the
        /// picture placement depend on.
        /// </summary>
        internal class ExportarBaseUsuariosConstantes
        {
            public const string DataRelatorio = "O1";
            public const string Titulo = "D1";
            public const string Listagem = "A7";

            public const int StartColumnDepartamento = 17;
            public const int StartRowListagem = 6;
        }

        class RelUsuarioConsolidado
        {
            public string Situacao { get; set; }
            public string Perfil { get; set; }
            public string Nome { get; set; }
            public string NomeCivil { get; set; }
            public string TipoDoDocumento { get; set; }
            public string Documento { get; set; }
            public string DataDeNascimento { get; set; }
            public string DataDeCadastro { get; set; }
            public string DataDeDemissao { get; set; }
            public string Sexo { get; set; }
            public string Login { get; set; }
            public string Email { get; set; }
            public string Telefone { get; set; }
            public string Pais { get; set; }
            public string Matricula { get; set; }
            public int IdEmpresa { get; set; }
            public string Empresa { get; set; }
            public string Diretoria { get; set; }
            public int IdDepartamento { get; set; }
            public string Departamento { get; set; }
            public int IdCargo { get; set; }
            public string Cargo { get; set; }
            public int IdCentroCusto { get; set; }
            public string CentroCusto { get; set; }
            public string CargoNivel { get; set; }
            public string Unidade { get; set; }
            public string DataDeAdmissao { get; set; }
            public string MatriculaDoLider { get; set; }
            public string EmailDoLider { get; set; }
            public string DocumentoDoLider { get; set; }
            public string Lider { get; set; }
            public decimal PontosAcumulados { get; set; }
            public decimal PontosUtilizados { get; set; }
            public decimal PontosDisponiveis { get; set; }
            public string[] DepartamentoNiveis { get; set; }
            public System.Drawing.Image QRCode { get; set; }
            public int IdUsuario { get; set; }
            public string OrgaoResponsavel { get; set; }
            public string GruposDeAcesso { get; set; }
            public string PeriodoDeAcessoDoConsultorDataInicial { get; set; }
            public string PeriodoDeAcessoDoConsultorDataFinal { get; set; }
            public string PossuiCadastroFacial { get; set; }
        }

        class ResourceModel
        {
            public string ResourceName { get; set; }
            public string Valor { get; set; }
        }

        private void PreencherListagem(ExcelWorksheet worksheet, List<RelUsuarioConsolidado> usuarios)
        {
            // The template's used range sets how many DataTable columns are built. If the template
            // gets wider or narrower, the column count changes with it.
            int lastColumn = worksheet.Dimension.End.Column;
            // The level count comes from the first user that has any levels, so every row gets the
            // same number of level cells. Users with fewer levels are padded with empty cells, and
            // users with more levels are cut at that count.
            int departamentoNivel = usuarios.Any(x => x.DepartamentoNiveis.Any()) ? usuarios.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis.Count() : 0;

            DataTable cart = new DataTable();

            for (int i = 0; i < lastColumn; i++)
            {
                // Columns after index 28 plus the level count are typed Int32; all earlier ones
                // hold text. The 16 fixed leading values, the level cells and the 12 trailing
                // values fill indexes 0 through 27 plus the level count, so every row value lands
                // in a String column.
                cart.Columns.Add(string.Format("Coluna_{0}", i), i > 28 + departamentoNivel ? typeof(Int32) : typeof(String));
            }

            int iRow = ExportarBaseUsuariosConstantes.StartRowListagem;

            foreach (var usuario in usuarios)
            {
                List<object> row = new List<object>();

                row.AddRange(new object[] {
                    usuario.Documento,
                    usuario.TipoDoDocumento,
                    usuario.Matricula,
                    usuario.Nome,
                    string.IsNullOrWhiteSpace(usuario.NomeCivil) ? usuario.Nome : usuario.NomeCivil,
                    usuario.DataDeCadastro,
                    usuario.PeriodoDeAcessoDoConsultorDataInicial,
                    usuario.PeriodoDeAcessoDoConsultorDataFinal,
                    usuario.DataDeNascimento,
                    usuario.DataDeAdmissao,
                    usuario.DataDeDemissao,
                    usuario.Sexo,
                    usuario.Login,
                    usuario.Email,
                    usuario.Telefone,
                    usuario.Empresa,
                });

                for (int i = 0; i < departamentoNivel; i++)
                {
                    if (!usuario.DepartamentoNiveis.Any() || usuario.DepartamentoNiveis.Count() <= i)
                        row.Add("");
                    else if (usuario.DepartamentoNiveis[i] == "null")
                        row.Add("");
                    else
                        row.Add(usuario.DepartamentoNiveis[i]);
                }

                row.AddRange(new object[]
                {
                    usuario.CentroCusto,
                    usuario.Cargo,
                    usuario.CargoNivel,
                    usuario.Unidade,
                    usuario.OrgaoResponsavel,
                    usuario.Situacao,
                    usuario.Perfil,
                    usuario.GruposDeAcesso,
                    usuario.MatriculaDoLider,
                    usuario.Lider,
                    usuario.EmailDoLider,
                    usuario.PossuiCadastroFacial,
                });

                if (usuario.QRCode != null)
                {
                    // The drawing name is built from the document number, so two users with the
                    // same document would get the same drawing name.
                    var x = worksheet.Drawings.AddPicture("qrCode " + usuario.Documento, usuario.QRCode);
                    // The image is anchored at the zero-based row iRow and the last used column.
                    // Since StartRowListagem is 6, the first user's picture sits on sheet row 7,
                    // which matches Listagem "A7".
                    x.SetPosition(iRow, 0, worksheet.Dimension.End.Column - 1, 0);
                    x.SetSize(150, 150);
                    // Row() is one-based, so iRow + 1 is the sheet row holding the picture. Its
                    // height is raised to match the 150-pixel image.
                    worksheet.Row(iRow + 1).Height = 150;
                }

                cart.Rows.Add(row.ToArray());

                iRow++;
            }

            // With no users, one empty row is still loaded, so the sheet receives a blank row.
            if (!usuarios.Any())
                cart.Rows.Add(new object[] { });
            // Headers are off (false), so the data overwrites the template starting at A7 and the
            // template's own header rows stay in place.
            worksheet.Cells[ExportarBaseUsuariosConstantes.Listagem].LoadFromDataTable(cart, false);
        }

        private string ObterResource(string resourceName)
        {
            // The text is looked up by resource name and the current language's code. The returned
            // entry is dereferenced directly.
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }
    }
}
