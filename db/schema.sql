-- Schema the service's jobs need, as SQL Server runs it (GO separates batches).
-- The SQL Server stand-in (stubs/SqlServer) runs this file at start; running it again keeps existing data.

CREATE TABLE TarefasInformacao (
    Id                 INT IDENTITY(1,1) PRIMARY KEY,
    Estado             INT NOT NULL,
    TipoDaTarefa       INT NOT NULL,
    TipoDeOperacao     INT NOT NULL,
    TipoDeConteudo     INT NULL,
    Parametros         NVARCHAR(MAX) NULL,
    IdUsuario          INT NOT NULL,
    IdIdioma           INT NOT NULL,
    Visualizada        BIT NOT NULL DEFAULT 0,
    IdentificadorBlob  NVARCHAR(500) NULL,
    MensagemDeExecucao NVARCHAR(2000) NULL,
    DataCadastro       DATETIME NOT NULL DEFAULT GETDATE(),
    DataAtualizacao    DATETIME NULL
)
GO

CREATE TABLE Idioma (
    Id    INT IDENTITY(1,1) PRIMARY KEY,
    Sigla NVARCHAR(10) NOT NULL,
    Nome  NVARCHAR(100) NOT NULL
)
GO

SET IDENTITY_INSERT Idioma ON
INSERT INTO Idioma (Id, Sigla, Nome) VALUES (1, N'pt-BR', N'Português'), (2, N'en-US', N'English'), (3, N'es-ES', N'Español')
SET IDENTITY_INSERT Idioma OFF
GO

CREATE TABLE Empresa (
    Id       INT IDENTITY(1,1) PRIMARY KEY,
    NomeTema NVARCHAR(100) NULL,
    Nome     NVARCHAR(200) NULL,
    IdIdioma INT NULL
)
GO

CREATE TABLE Posicao (
    Id          INT IDENTITY(1,1) PRIMARY KEY,
    IdEmpresa   INT NULL,
    IdPosicaoPai INT NULL,
    IdUsuario   INT NULL,
    IdDepartamento INT NULL,
    IdCargo     INT NULL,
    IdCentroCusto INT NULL,
    IdUnidade   INT NULL,
    IdNivelCargo INT NULL
)
GO

CREATE TABLE Usuario (
    Id        INT IDENTITY(1,1) PRIMARY KEY,
    Nome      NVARCHAR(200) NULL,
    Login     NVARCHAR(100) NOT NULL,
    Email     NVARCHAR(200) NULL,
    Matricula NVARCHAR(50) NULL,
    Status    INT NOT NULL,
    IdPosicao INT NULL,
    NomeCivil NVARCHAR(200) NULL,
    Telefone  NVARCHAR(50) NULL,
    Perfil    INT NOT NULL DEFAULT 1,
    Sexo      INT NULL,
    TipoDocumento INT NULL,
    Documento NVARCHAR(50) NULL,
    DataNascimento DATETIME NULL,
    DataCadastro   DATETIME NULL,
    DataAdmissao   DATETIME NULL,
    DataDemissao   DATETIME NULL,
    PeriodoDeAcessoConsultorDataInicial DATETIME NULL,
    PeriodoDeAcessoConsultorDataFinal   DATETIME NULL,
    PossuiCadastroFacial BIT NOT NULL DEFAULT 0,
    IdPais    INT NULL,
    IdOrgaoResponsavel INT NULL,
    Estado    NVARCHAR(100) NULL,
    Cidade    NVARCHAR(100) NULL
)
GO

-- Texts of the interface by resource name and culture; each report adds the rows of its keys
-- (the unique key keeps a re-run of this file from adding them again).
CREATE TABLE GlobalizationResources (
    Id            INT IDENTITY(1,1) PRIMARY KEY,
    ResourceName  NVARCHAR(200) NOT NULL,
    Culture       NVARCHAR(10) NOT NULL,
    ResourceValue NVARCHAR(MAX) NULL,
    UNIQUE (ResourceName, Culture)
)
GO

CREATE TABLE Configuracao (
    Id    INT IDENTITY(1,1) PRIMARY KEY,
    Nome  NVARCHAR(200) NOT NULL,
    Valor NVARCHAR(MAX) NULL
)
GO

CREATE TABLE TarefasInformacaoItem (
    Id                INT IDENTITY(1,1) PRIMARY KEY,
    IdTarefa          INT NOT NULL,
    IdentificadorBlob NVARCHAR(500) NOT NULL
)
GO

CREATE TABLE RelatorioScript (
    Id     INT IDENTITY(1,1) PRIMARY KEY,
    Script NVARCHAR(MAX) NOT NULL
)
GO

CREATE TABLE RelatorioScriptHistorico (
    Id           INT IDENTITY(1,1) PRIMARY KEY,
    Comando      NVARCHAR(MAX) NOT NULL,
    DataExecucao DATETIME NOT NULL
)
GO

CREATE TABLE ConfiguracoesTrilhaMandatoria (
    Id    INT IDENTITY(1,1) PRIMARY KEY,
    Ativo BIT NOT NULL
)
GO

CREATE TABLE ConfiguracoesTrilhaMandatoriaTraducao (
    Id                              INT IDENTITY(1,1) PRIMARY KEY,
    IdConfiguracoesTrilhaMandatoria INT NOT NULL,
    IdIdioma                        INT NOT NULL,
    TituloTrilha                    NVARCHAR(500) NULL
)
GO

-- Reports RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons
CREATE TABLE Departamento (
    Id                INT IDENTITY(1,1) PRIMARY KEY,
    Nome              NVARCHAR(200) NOT NULL,
    IdDepartamentoPai INT NULL
)
GO

CREATE TABLE Cargo (
    Id   INT IDENTITY(1,1) PRIMARY KEY,
    Nome NVARCHAR(200) NOT NULL
)
GO

CREATE TABLE CentroCusto (
    Id   INT IDENTITY(1,1) PRIMARY KEY,
    Nome NVARCHAR(200) NOT NULL
)
GO

CREATE TABLE NivelCargo (
    Id   INT IDENTITY(1,1) PRIMARY KEY,
    Nome NVARCHAR(200) NOT NULL
)
GO

CREATE TABLE Diretoria (
    Id   INT IDENTITY(1,1) PRIMARY KEY,
    Nome NVARCHAR(200) NOT NULL
)
GO

CREATE TABLE Unidade (
    Id          INT IDENTITY(1,1) PRIMARY KEY,
    Nome        NVARCHAR(200) NOT NULL,
    IdDiretoria INT NULL
)
GO

CREATE TABLE Pais (
    Id   INT IDENTITY(1,1) PRIMARY KEY,
    Nome NVARCHAR(200) NOT NULL
)
GO

-- The path of each department through its levels ('|' between names, root first), per language;
-- RepositorioDepartamentoNiveisConcatenados.AtualizarDepartamentosNiveisConcatenados rebuilds it.
CREATE TABLE DepartamentoNiveisConcatenados (
    Id                 INT IDENTITY(1,1) PRIMARY KEY,
    IdOriginal         INT NOT NULL,
    IdIdioma           INT NOT NULL,
    DepartamentoNiveis NVARCHAR(MAX) NULL
)
GO

-- A user with rows here sees only the users of these companies; a user without rows sees all.
CREATE TABLE UsuarioRestricaoEmpresa (
    Id        INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuario INT NOT NULL,
    IdEmpresa INT NOT NULL
)
GO

CREATE TABLE UsuarioHistoricoPublicoAlvo (
    Id            INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuario     INT NOT NULL,
    IdPublicoAlvo INT NOT NULL,
    DataInicial   DATETIME NOT NULL,
    DataFinal     DATETIME NULL
)
GO

CREATE TABLE GrupoDeAcesso (
    Id   INT IDENTITY(1,1) PRIMARY KEY,
    Nome NVARCHAR(200) NOT NULL
)
GO

CREATE TABLE UsuarioGrupoDeAcesso (
    Id              INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuario       INT NOT NULL,
    IdGrupoDeAcesso INT NOT NULL
)
GO

-- A leader's role delegated to a temporary leader for one module (LiderModulo) and a period.
CREATE TABLE UsuariosLideres (
    Id                       INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuarioLider           INT NOT NULL,
    IdUsuarioLiderTemporario INT NOT NULL,
    ModuloSistema            INT NOT NULL,
    InicioDelegacao          DATETIME NOT NULL,
    FimDelegacao             DATETIME NOT NULL
)
GO

CREATE TABLE OrgaoResponsavel (
    Id     INT IDENTITY(1,1) PRIMARY KEY,
    Codigo INT NULL
)
GO

CREATE TABLE OrgaoResponsavelTraducao (
    Id                 INT IDENTITY(1,1) PRIMARY KEY,
    IdOrgaoResponsavel INT NOT NULL,
    IdIdioma           INT NOT NULL,
    Descricao          NVARCHAR(500) NULL
)
GO

-- A reward (coupon) redeemed by a user, with its delivery data.
CREATE TABLE PremioRelatorio (
    Id                    INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuario             INT NOT NULL,
    IdIdioma              INT NOT NULL,
    Status                INT NOT NULL,
    DataCompra            DATETIME NOT NULL,
    Documento             NVARCHAR(50) NULL,
    Matricula             NVARCHAR(50) NULL,
    Nome                  NVARCHAR(200) NULL,
    Email                 NVARCHAR(200) NULL,
    Telefone              NVARCHAR(50) NULL,
    Departamento          NVARCHAR(200) NULL,
    Empresa               NVARCHAR(200) NULL,
    CentroCusto           NVARCHAR(200) NULL,
    Unidade               NVARCHAR(200) NULL,
    Premio                NVARCHAR(200) NULL,
    CodigoCupom           NVARCHAR(100) NULL,
    CodigoRastreio        NVARCHAR(100) NULL,
    TelefoneEntrega       NVARCHAR(50) NULL,
    NomeDoEndereco        NVARCHAR(200) NULL,
    EnderecoAtual         NVARCHAR(200) NULL,
    CEP                   NVARCHAR(20) NULL,
    Logradouro            NVARCHAR(200) NULL,
    Numero                NVARCHAR(20) NULL,
    Bairro                NVARCHAR(100) NULL,
    Cidade                NVARCHAR(100) NULL,
    Estado                NVARCHAR(50) NULL,
    Complemento           NVARCHAR(200) NULL,
    Endereco              NVARCHAR(500) NULL,
    AutorizacaoSMS        BIT NOT NULL DEFAULT 0,
    AutorizacaoNewsletter BIT NOT NULL DEFAULT 0,
    TerceiroAutorizadoAreceberMercadoria NVARCHAR(200) NULL,
    DataEstorno           DATETIME NULL,
    DataInicioPendente    DATETIME NULL,
    DataFimPendente       DATETIME NULL,
    DataInicioEmTransito  DATETIME NULL,
    DataFimEmTransito     DATETIME NULL,
    DataEntrega           DATETIME NULL
)
GO

CREATE TABLE UsuarioAtributoAdicional (
    Id        INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuario INT NOT NULL,
    NomeCampo NVARCHAR(100) NOT NULL,
    Valor     NVARCHAR(MAX) NULL
)
GO

INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) VALUES
(N'Ativo', N'pt-BR', N'Ativo'), (N'bloqueado', N'pt-BR', N'Bloqueado'), (N'demitido', N'pt-BR', N'Demitido'),
(N'Inativo', N'pt-BR', N'Inativo'), (N'SemConfirmacao', N'pt-BR', N'Sem confirmação'),
(N'administrador', N'pt-BR', N'Administrador'), (N'gestor', N'pt-BR', N'Gestor'), (N'usuarioExterno', N'pt-BR', N'Usuário externo'),
(N'usuario', N'pt-BR', N'Usuário'), (N'consultor', N'pt-BR', N'Consultor'), (N'feminino', N'pt-BR', N'Feminino'),
(N'masculino', N'pt-BR', N'Masculino'), (N'nao', N'pt-BR', N'Não'), (N'sim', N'pt-BR', N'Sim'),
(N'baseDeUsuarios', N'pt-BR', N'Base de usuários'), (N'relatorioEmitidoEm', N'pt-BR', N'Relatório emitido em'),
(N'delegacaoDeLideres', N'pt-BR', N'Delegação de líderes'), (N'naoPreenchido', N'pt-BR', N'Não preenchido'),
(N'dep_nivel_0', N'pt-BR', N'Nível 1'), (N'dep_nivel_1', N'pt-BR', N'Nível 2'), (N'dep_nivel_2', N'pt-BR', N'Nível 3'),
(N'dep_nivel_3', N'pt-BR', N'Nível 4'), (N'dep_nivel_4', N'pt-BR', N'Nível 5'), (N'dep_nivel_5', N'pt-BR', N'Nível 6'),
(N'dep_nivel_6', N'pt-BR', N'Nível 7'), (N'dep_nivel_7', N'pt-BR', N'Nível 8'), (N'dep_nivel_8', N'pt-BR', N'Nível 9'),
(N'dep_nivel_9', N'pt-BR', N'Nível 10')
GO

-- Learning-path reports (TrilhasConsolidado, TrilhasDetalhado, SolicitacoesTrilhas, TrilhasMandatorias)
CREATE TABLE TrilhaEscola (
    Id INT IDENTITY(1,1) PRIMARY KEY
)
GO

CREATE TABLE TrilhaEscolaTraducao (
    Id             INT IDENTITY(1,1) PRIMARY KEY,
    IdTrilhaEscola INT NOT NULL,
    IdIdioma       INT NOT NULL,
    Titulo         NVARCHAR(500) NULL
)
GO

-- A learning path; a sub-path is a path linked to its parent by TrilhaSubTrilha.
CREATE TABLE Trilha (
    Id             INT IDENTITY(1,1) PRIMARY KEY,
    IdTrilhaEscola INT NULL,
    Mandatoria     BIT NOT NULL DEFAULT 0
)
GO

CREATE TABLE TrilhaTraducao (
    Id       INT IDENTITY(1,1) PRIMARY KEY,
    IdTrilha INT NOT NULL,
    IdIdioma INT NOT NULL,
    Titulo   NVARCHAR(500) NULL
)
GO

CREATE TABLE TrilhaSubTrilha (
    Id          INT IDENTITY(1,1) PRIMARY KEY,
    IdTrilha    INT NOT NULL,
    IdSubtrilha INT NOT NULL,
    Ordem       INT NOT NULL DEFAULT 0
)
GO

-- A user's enrolment in a path (Atual = 0: a past enrolment, kept as history).
CREATE TABLE TrilhaUsuario (
    Id                 INT IDENTITY(1,1) PRIMARY KEY,
    IdTrilha           INT NOT NULL,
    IdUsuario          INT NOT NULL,
    Progresso          DECIMAL(5,2) NOT NULL DEFAULT 0,
    DataInscricao      DATETIME NOT NULL DEFAULT GETDATE(),
    Atual              BIT NOT NULL DEFAULT 1,
    NotaAvaliacaoFinal DECIMAL(5,2) NULL
)
GO

-- A content of a path, inside one of its sub-paths or (IdSubTrilha NULL) on its own.
-- Tipo is a resource name (CursoOnline, CursoPresencial, Conteudo).
CREATE TABLE TrilhaConteudo (
    Id                INT IDENTITY(1,1) PRIMARY KEY,
    IdTrilha          INT NOT NULL,
    IdSubTrilha       INT NULL,
    Tipo              NVARCHAR(50) NOT NULL,
    Titulo            NVARCHAR(500) NULL,
    Requisito         NVARCHAR(500) NULL,
    Mandatorio        BIT NOT NULL DEFAULT 1,
    PrazoDeRealizacao INT NULL,
    CargaHoraria      DECIMAL(18,2) NULL
)
GO

-- A user's state in a content; Status and Pesquisas are resource names (Concluido, emAndamento,
-- reprovado / respondida, naoRespondida). No row: not started yet.
CREATE TABLE TrilhaConteudoUsuario (
    Id               INT IDENTITY(1,1) PRIMARY KEY,
    IdTrilhaConteudo INT NOT NULL,
    IdUsuario        INT NOT NULL,
    Status           NVARCHAR(50) NOT NULL,
    Nota             INT NULL,
    AvaliacaoPre     NVARCHAR(20) NULL,
    AvaliacaoPos     NVARCHAR(20) NULL,
    Pesquisas        NVARCHAR(50) NULL,
    MotivoReprovacao INT NULL,
    DataConclusao    DATETIME NULL
)
GO

-- A request to join a path; Status 1 pending, 2 approved, 3 refused, 4 cancelled.
CREATE TABLE SolicitacaoTrilha (
    Id                   INT IDENTITY(1,1) PRIMARY KEY,
    IdTrilha             INT NOT NULL,
    IdUsuario            INT NOT NULL,
    Descricao            NVARCHAR(1000) NULL,
    DataSolicitacao      DATETIME NOT NULL DEFAULT GETDATE(),
    PrazoAprovacaoEmDias INT NOT NULL DEFAULT 0,
    Status               INT NOT NULL DEFAULT 1
)
GO

-- An approver of a request at one approval level; Aprovado NULL: not decided yet.
CREATE TABLE SolicitacaoTrilhaAprovacao (
    Id                  INT IDENTITY(1,1) PRIMARY KEY,
    IdSolicitacaoTrilha INT NOT NULL,
    Nivel               INT NOT NULL,
    IdAprovador         INT NOT NULL,
    Aprovado            BIT NULL
)
GO

INSERT INTO Configuracao (Nome, Valor) SELECT N'UsoFlagRelatorioConsolidadoNovo', N'false' WHERE NOT EXISTS (SELECT 1 FROM Configuracao WHERE Nome = N'UsoFlagRelatorioConsolidadoNovo')
GO
INSERT INTO Configuracao (Nome, Valor) SELECT N'UsoFlagRelatorioTrilhaDetalhadoNovo', N'false' WHERE NOT EXISTS (SELECT 1 FROM Configuracao WHERE Nome = N'UsoFlagRelatorioTrilhaDetalhadoNovo')
GO
INSERT INTO Configuracao (Nome, Valor) SELECT N'OcultarDadosSensiveis', N'false' WHERE NOT EXISTS (SELECT 1 FROM Configuracao WHERE Nome = N'OcultarDadosSensiveis')
GO

-- RelatorioAnalitico, RelatorioLevantamentoNecessidade, RelatorioPrevistoRealizado.
-- A training plan (PAT) with its titles per language, its planned items (PATLNT: one course each)
-- and the enrolments made through those items (CursosPatLevantamento, Status = CursoUsuarioStatus);
-- the training-needs surveys (LevantamentoNecessidade), one per employee and course.
CREATE TABLE Curso (
    Id     INT IDENTITY(1,1) PRIMARY KEY,
    Titulo NVARCHAR(500) NOT NULL,
    Tipo   NVARCHAR(50) NULL
)
GO

CREATE TABLE PAT (
    Id INT IDENTITY(1,1) PRIMARY KEY
)
GO

CREATE TABLE PATTraducao (
    Id       INT IDENTITY(1,1) PRIMARY KEY,
    IdPAT    INT NOT NULL,
    IdIdioma INT NOT NULL,
    Titulo   NVARCHAR(500) NULL
)
GO

CREATE TABLE PATLNT (
    Id               INT IDENTITY(1,1) PRIMARY KEY,
    IdPAT            INT NOT NULL,
    IdCurso          INT NOT NULL,
    Titulo           NVARCHAR(500) NULL,
    Categoria        NVARCHAR(200) NULL,
    TipoInstrucao    NVARCHAR(200) NULL,
    TreinamentoLegal BIT NOT NULL DEFAULT 0
)
GO

CREATE TABLE CursosPatLevantamento (
    Id        INT IDENTITY(1,1) PRIMARY KEY,
    IdPATLNT  INT NOT NULL,
    IdUsuario INT NOT NULL,
    Status    INT NOT NULL
)
GO

CREATE TABLE LevantamentoNecessidade (
    Id            INT IDENTITY(1,1) PRIMARY KEY,
    Titulo        NVARCHAR(500) NOT NULL,
    Aprovada      BIT NOT NULL DEFAULT 0,
    Justificativa NVARCHAR(MAX) NULL,
    IdPAT         INT NULL,
    IdCurso       INT NULL,
    IdUsuario     INT NOT NULL
)
GO

INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) VALUES (N'relatorioEmitidoEm', N'pt-BR', N'Relatório emitido em'), (N'relatorioEmitidoEm', N'en-US', N'Report issued on'), (N'relatorioEmitidoEm', N'es-ES', N'Informe emitido el')
GO

-- Simplified online course, CMS content history, participations (hours), investments,
-- technical (extracurricular) training.
CREATE TABLE CursoOnline (
    Id           INT IDENTITY(1,1) PRIMARY KEY,
    Titulo       NVARCHAR(500) NULL,
    CargaHoraria DECIMAL(18,2) NULL,
    Custo        DECIMAL(18,2) NULL,
    SiglaMoeda   NVARCHAR(10) NULL,
    IdIdioma     INT NOT NULL DEFAULT 1,
    Instituicao  NVARCHAR(200) NULL,
    OrigensConcatenadas      NVARCHAR(1000) NULL,
    CategoriasConcatenadas   NVARCHAR(1000) NULL,
    CompetenciasConcatenadas NVARCHAR(1000) NULL,
    Tipo         INT NOT NULL DEFAULT 1,
    CursoStatus  NVARCHAR(100) NULL,
    Grupo        NVARCHAR(200) NULL
)
GO

CREATE TABLE CursoPresencial (
    Id           INT IDENTITY(1,1) PRIMARY KEY,
    Titulo       NVARCHAR(500) NULL,
    CargaHoraria DECIMAL(18,2) NULL
)
GO

CREATE TABLE TurmaPresencial (
    Id                INT IDENTITY(1,1) PRIMARY KEY,
    IdCursoPresencial INT NOT NULL,
    Nome              NVARCHAR(200) NULL,
    DataInicio        DATETIME NULL,
    DataFim           DATETIME NULL,
    CargaHoraria      DECIMAL(18,2) NULL
)
GO

CREATE TABLE MatriculaCursoPresencial (
    Id                INT IDENTITY(1,1) PRIMARY KEY,
    IdTurmaPresencial INT NOT NULL,
    IdUsuario         INT NOT NULL,
    Presente          BIT NOT NULL DEFAULT 1
)
GO

-- Expense types, their descriptions per language, and the expenses of an in-person class.
CREATE TABLE Despesa (
    Id        INT IDENTITY(1,1) PRIMARY KEY,
    Status    INT NOT NULL DEFAULT 1,
    CampoFixo BIT NOT NULL DEFAULT 0
)
GO

CREATE TABLE DespesaTraducao (
    Id        INT IDENTITY(1,1) PRIMARY KEY,
    IdDespesa INT NOT NULL,
    IdIdioma  INT NOT NULL,
    Descricao NVARCHAR(200) NULL
)
GO

CREATE TABLE DespesaTurma (
    Id                INT IDENTITY(1,1) PRIMARY KEY,
    IdTurmaPresencial INT NOT NULL,
    IdDespesa         INT NOT NULL,
    Valor             DECIMAL(18,2) NOT NULL,
    SiglaMoeda        NVARCHAR(10) NULL
)
GO

-- Satisfaction surveys of in-person classes and their answers (grade 0-10).
CREATE TABLE AvaliacaoPesquisa (
    Id                INT IDENTITY(1,1) PRIMARY KEY,
    Titulo            NVARCHAR(500) NULL,
    IdTurmaPresencial INT NULL
)
GO

CREATE TABLE AvaliacaoPesquisaResposta (
    Id                  INT IDENTITY(1,1) PRIMARY KEY,
    IdAvaliacaoPesquisa INT NOT NULL,
    IdUsuario           INT NOT NULL,
    Nota                DECIMAL(18,2) NULL
)
GO

-- The users a user restricted by audience may see (none: no restriction).
CREATE TABLE UsuarioRestricaoPublico (
    Id                 INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuario          INT NOT NULL,
    IdUsuarioPermitido INT NOT NULL
)
GO

CREATE TABLE Conteudo (
    Id                    INT IDENTITY(1,1) PRIMARY KEY,
    Titulo                NVARCHAR(500) NULL,
    Tipo                  NVARCHAR(50) NULL,
    Origem                NVARCHAR(200) NULL,
    CategoriaUnica        NVARCHAR(200) NULL,
    IdentificadorCliente  NVARCHAR(200) NULL,
    CargaHoraria          DECIMAL(18,2) NULL,
    Status                NVARCHAR(50) NULL,
    DataUltimaAtualizacao DATETIME NULL
)
GO

CREATE TABLE ConteudoVersao (
    Id         INT IDENTITY(1,1) PRIMARY KEY,
    IdConteudo INT NOT NULL,
    Versao     INT NOT NULL,
    DataVersao DATETIME NULL
)
GO

CREATE TABLE ConteudoAluno (
    Id               INT IDENTITY(1,1) PRIMARY KEY,
    IdConteudoVersao INT NOT NULL,
    IdUsuario        INT NOT NULL,
    Situacao         NVARCHAR(50) NULL,
    Data             DATETIME NULL
)
GO

CREATE TABLE CursoExtracurricular (
    Id                       INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuario                INT NOT NULL,
    Tipo                     NVARCHAR(100) NULL,
    Titulo                   NVARCHAR(500) NULL,
    Fornecedor               NVARCHAR(200) NULL,
    Categoria                NVARCHAR(200) NULL,
    Segmentacao              NVARCHAR(200) NULL,
    CargaHoraria             DECIMAL(18,4) NOT NULL DEFAULT 0,
    Instrutor                NVARCHAR(200) NULL,
    IdUsuarioCadastro        INT NULL,
    DataCadastro             DATETIME NULL,
    TipoCursoExtracurricular NVARCHAR(100) NULL,
    SiglaMoeda               NVARCHAR(10) NULL,
    Custo                    DECIMAL(18,2) NULL,
    Nivel                    NVARCHAR(100) NULL,
    DataInicio               DATETIME NULL,
    RealizadoEm              DATETIME NULL,
    DataReteste              DATETIME NULL,
    Nota                     DECIMAL(18,2) NULL,
    Status                   NVARCHAR(50) NULL,
    Estrelas                 INT NULL,
    Comentario               NVARCHAR(MAX) NULL
)
GO

-- Simplified online course report over the learners' records (CursoOnlineUsuario): @TipoData 1 filters by
-- completion date, 0 by enrolment date; the status number (CursoUsuarioStatus) becomes the name the report knows.
CREATE PROCEDURE RelatorioCursoOnlineSimplificado @DataFim DATETIME = NULL, @TipoData INT = 0
AS
SELECT u.Nome, u.Email, u.Documento, u.Matricula, ISNULL(r.NomeDaEmpresa, e.Nome) AS Empresa, cc.Nome AS CentroCusto,
       r.NomeDoDepartamento AS Departamento, r.NomeDoCargo AS Cargo, r.NomeDaUnidade AS Unidade,
       (SELECT TOP 1 o.Descricao FROM OrgaoResponsavelTraducao o WHERE o.IdOrgaoResponsavel = u.IdOrgaoResponsavel ORDER BY o.IdIdioma) AS OrgaoResponsavel,
       c.Titulo AS Curso, t.Nome AS Turma, r.NumeroRodada AS Rodada,
       CASE r.Status WHEN 3 THEN 'CONCLUIDO' WHEN 8 THEN 'CONCLUIDOCOMPENDENCIAS' WHEN 2 THEN 'EMANDAMENTO'
                     WHEN 4 THEN 'REPROVADO' WHEN 1 THEN 'AINICIAR' WHEN 11 THEN 'AINICIAR' WHEN 12 THEN 'AINICIAR' ELSE '' END AS Status,
       r.Nota, r.DataInscricao, r.DataDeInicio AS DataInicio, r.DataDeConclusao AS DataFim, NULL AS Observacao
FROM CursoOnlineUsuario r
JOIN CursoOnline c ON c.Id = r.IdCursoOnline
JOIN Usuario u ON u.Id = r.IdUsuario
LEFT JOIN TurmaOnline t ON t.Id = r.IdTurmaOnline
LEFT JOIN Posicao p ON p.Id = u.IdPosicao
LEFT JOIN Empresa e ON e.Id = p.IdEmpresa
LEFT JOIN CentroCusto cc ON cc.Id = p.IdCentroCusto
WHERE @DataFim IS NULL
   OR (@TipoData = 1 AND r.DataDeConclusao <= @DataFim)
   OR (@TipoData <> 1 AND r.DataInscricao <= @DataFim)
ORDER BY u.Nome, c.Titulo, r.NumeroRodada
GO

-- Online-course report (CursosOnline: Treinamentos, Turmas, Usuarios)
CREATE TABLE TurmaOnline (
    Id                INT IDENTITY(1,1) PRIMARY KEY,
    IdCursoOnline     INT NOT NULL,
    Nome              NVARCHAR(200) NOT NULL,
    DataInicial       DATETIME NULL,
    DataFinal         DATETIME NULL,
    QuantidadeDeVagas INT NULL
)
GO

CREATE TABLE Origem (
    Id   INT IDENTITY(1,1) PRIMARY KEY,
    Nome NVARCHAR(200) NULL
)
GO

CREATE TABLE CursoOnlineOrigem (
    IdCursoOnline INT NOT NULL,
    IdOrigem      INT NOT NULL
)
GO

CREATE TABLE PublicoAlvo (
    Id         INT IDENTITY(1,1) PRIMARY KEY,
    Hierarquia NVARCHAR(500) NULL,
    Nome       NVARCHAR(200) NULL,
    Status     INT NOT NULL DEFAULT 1
)
GO

CREATE TABLE CursoOnlineIndicadoPara (
    IdCursoOnline INT NOT NULL,
    IdPublicoAlvo INT NOT NULL
)
GO

-- One record of a learner in an online course (language, class, round); statuses hold the enum numbers
-- (CursoUsuarioStatus, CursoUsuarioPublico, CertificadoUsuarioStatus, PesquisasUsuarioStatus).
CREATE TABLE CursoOnlineUsuario (
    Id                                INT IDENTITY(1,1) PRIMARY KEY,
    IdCursoOnline                     INT NOT NULL,
    IdTurmaOnline                     INT NULL,
    IdUsuario                         INT NOT NULL,
    IdIdioma                          INT NOT NULL,
    IdEmpresa                         INT NOT NULL DEFAULT 0,
    IdDepartamento                    INT NULL,
    IdUnidade                         INT NULL,
    NumeroRodada                      INT NULL,
    Rodada                            NVARCHAR(100) NULL,
    DataDoRegistro                    DATETIME NOT NULL,
    TipoDoRegistro                    INT NOT NULL DEFAULT 0,
    Status                            INT NOT NULL,
    StatusCurso                       INT NULL,
    PublicoAlvo                       INT NOT NULL DEFAULT 1,
    StatusDoCertificado               INT NOT NULL DEFAULT 0,
    ValidadeDoCertificado             INT NULL,
    DataDeExpiracaoDoCertificado      DATETIME NULL,
    DataLiberacaoRenovacaoCertificado DATETIME NULL,
    StatusDasAvaliacoesPre            INT NOT NULL DEFAULT 6,
    StatusDasAvaliacoesPos            INT NOT NULL DEFAULT 6,
    StatusDasPesquisas                INT NOT NULL DEFAULT 6,
    MediaPre                          DECIMAL(10,2) NULL,
    MediaPos                          DECIMAL(10,2) NULL,
    QtdDePesquisasRespondidas         INT NOT NULL DEFAULT 0,
    Nota                              INT NULL,
    Andamento                         INT NOT NULL DEFAULT 0,
    MotivoReprovacao                  INT NULL,
    DataInscricao                     DATETIME NULL,
    DataDeInicio                      DATETIME NULL,
    DataDeConclusao                   DATETIME NULL,
    NomeDaEmpresa                     NVARCHAR(200) NULL,
    NomeDoDepartamento                NVARCHAR(200) NULL,
    DepartamentoNiveis                NVARCHAR(1000) NULL,
    NomeDaUnidade                     NVARCHAR(200) NULL,
    NomeDoCargo                       NVARCHAR(200) NULL,
    StudentId                         NVARCHAR(100) NULL,
    QuantidadeDeAcessos               INT NOT NULL DEFAULT 0,
    NotaScorm                         DECIMAL(10,2) NULL
)
GO

-- A course in its language with each of its classes (one row with no class when it has none).
CREATE VIEW RelatorioCursoOnlineCursos AS
SELECT c.Id * 1000000 + ISNULL(t.Id, 0) AS Id, c.IdIdioma, c.Id AS IdCurso, c.Titulo AS NomeDoCurso, c.Instituicao,
       c.OrigensConcatenadas, c.CategoriasConcatenadas, c.CompetenciasConcatenadas, CAST(c.CargaHoraria AS NVARCHAR(20)) AS CargaHoraria,
       c.Tipo AS TipoDeCursoOnline, (SELECT COUNT(*) FROM TurmaOnline t2 WHERE t2.IdCursoOnline = c.Id) AS QuantidadeDeTurmas,
       t.Id AS IdTurma, t.Nome AS NomeDaTurma, t.DataInicial, t.DataFinal, t.QuantidadeDeVagas
FROM CursoOnline c
LEFT JOIN TurmaOnline t ON t.IdCursoOnline = c.Id
GO

CREATE VIEW RelatorioCursoOnlineUsuarios AS
SELECT r.Id, r.IdCursoOnline AS IdCurso, r.IdUsuario, r.IdIdioma, r.IdEmpresa, r.IdTurmaOnline AS IdTurma, r.IdDepartamento,
       r.IdUnidade, r.NumeroRodada, r.Rodada, r.DataDoRegistro, r.TipoDoRegistro, r.Status, r.StatusCurso, r.PublicoAlvo,
       r.StatusDoCertificado, r.ValidadeDoCertificado, r.DataDeExpiracaoDoCertificado, r.DataLiberacaoRenovacaoCertificado,
       r.StatusDasAvaliacoesPre, r.StatusDasAvaliacoesPos, r.StatusDasPesquisas, r.MediaPre, r.MediaPos,
       r.QtdDePesquisasRespondidas, r.Nota, r.Andamento, r.MotivoReprovacao, r.DataInscricao, r.DataDeInicio,
       r.DataDeConclusao, c.Titulo AS NomeDoCurso, t.Nome AS NomeDaTurma, c.OrigensConcatenadas, c.CategoriasConcatenadas,
       c.CompetenciasConcatenadas, CAST(c.CargaHoraria AS NVARCHAR(20)) AS CargaHoraria, c.Tipo AS TipoDeCursoOnline, c.Instituicao, c.CursoStatus, c.Grupo,
       u.Nome AS NomeDoUsuario, u.Email, u.Matricula, u.Status AS Situacao, u.Documento, u.Sexo, u.DataAdmissao AS DataDeAdmissao,
       r.NomeDaEmpresa, r.NomeDoDepartamento,
       r.DepartamentoNiveis, r.NomeDaUnidade, r.NomeDoCargo, r.StudentId, r.QuantidadeDeAcessos, r.NotaScorm,
       nc.Nome AS NomeDoNivelDoCargo, l.Documento AS DocumentoDoLider, l.Matricula AS MatriculaDoLider, l.Nome AS NomeDoLider, l.Email AS EmailDoLider
FROM CursoOnlineUsuario r
JOIN CursoOnline c ON c.Id = r.IdCursoOnline
JOIN Usuario u ON u.Id = r.IdUsuario
LEFT JOIN TurmaOnline t ON t.Id = r.IdTurmaOnline
LEFT JOIN Posicao p ON p.Id = u.IdPosicao
LEFT JOIN NivelCargo nc ON nc.Id = p.IdNivelCargo
LEFT JOIN Posicao pp ON pp.Id = p.IdPosicaoPai
LEFT JOIN Usuario l ON l.Id = pp.IdUsuario
GO

-- The report's switches (read without a null check, so they must exist): legacy builders by default.
INSERT INTO Configuracao (Nome, Valor) SELECT N'UsoFlagRelatorioCursoOnLineUsuarioNovo', N'FALSE' WHERE NOT EXISTS (SELECT 1 FROM Configuracao WHERE Nome = N'UsoFlagRelatorioCursoOnLineUsuarioNovo')
GO
INSERT INTO Configuracao (Nome, Valor) SELECT N'UsoNovosCamposDataRelatorioCursoOnline', N'FALSE' WHERE NOT EXISTS (SELECT 1 FROM Configuracao WHERE Nome = N'UsoNovosCamposDataRelatorioCursoOnline')
GO
INSERT INTO Configuracao (Nome, Valor) SELECT N'RelatorioCursoOnlineAdicionarColunasInformacoesScorm', N'FALSE' WHERE NOT EXISTS (SELECT 1 FROM Configuracao WHERE Nome = N'RelatorioCursoOnlineAdicionarColunasInformacoesScorm')
GO
INSERT INTO Configuracao (Nome, Valor) SELECT N'UtilizarNovoProcessamentoRelatorioCursoOnlineUsuarios', N'FALSE' WHERE NOT EXISTS (SELECT 1 FROM Configuracao WHERE Nome = N'UtilizarNovoProcessamentoRelatorioCursoOnlineUsuarios')
GO

-- In-person course reports (CursosPresencial: Treinamentos, Turmas, Participacoes) and the
-- approval flow of in-person enrolments (FluxoDeAprovacaoPresencial).
-- One record of an in-person course per class and language (IdTurma NULL: the course with no class);
-- TipoDoCurso holds CursoPresencialTipo (0 Presencial, 1 Video, 2 Hibrido, 3 Agenda).
CREATE TABLE RelatorioCursoPresencialCursos (
    Id                            INT IDENTITY(1,1) PRIMARY KEY,
    IdCurso                       INT NOT NULL,
    IdOrigemDoCurso               INT NOT NULL DEFAULT 0,
    IdTurma                       INT NULL,
    IdIdioma                      INT NOT NULL DEFAULT 1,
    HierarquiaConsolidadaDoCurso  NVARCHAR(1000) NULL,
    DataDoRegistro                DATETIME NOT NULL,
    DataDaAgenda                  DATETIME NULL,
    DataDeCriacaoDaVideoAula      DATETIME NULL,
    TituloDoCurso                 NVARCHAR(500) NOT NULL,
    CategoriasCursoConcatenadas   NVARCHAR(1000) NULL,
    CompetenciasCursoConcatenadas NVARCHAR(1000) NULL,
    OrigensConcatenadas           NVARCHAR(1000) NULL,
    TituloDaAula                  NVARCHAR(500) NULL,
    TituloDaTurma                 NVARCHAR(500) NULL,
    Instrutores                   NVARCHAR(1000) NULL,
    Tutores                       NVARCHAR(1000) NULL,
    TipoDoCurso                   INT NOT NULL DEFAULT 0,
    AulaPossuiAvaliacaoPre        BIT NULL,
    AulaPossuiAvaliacaoPos        BIT NULL,
    AulaPossuiPesquisa            BIT NULL,
    QuantidadeDeVagas             INT NOT NULL DEFAULT 0,
    NumeroDeVagasPrevistas        INT NOT NULL DEFAULT 0,
    CargaHorariaDoCurso           DECIMAL(18,2) NOT NULL DEFAULT 0,
    DataInicioDaTurma             DATETIME NULL,
    DataFimDaTurma                DATETIME NULL,
    StatusDaTurma                 NVARCHAR(100) NULL,
    QtdListaEspera                INT NOT NULL DEFAULT 0,
    ConteudoDoCurso               NVARCHAR(MAX) NULL,
    Fornecedor                    NVARCHAR(200) NULL,
    CNPJDoFornecedor              NVARCHAR(50) NULL,
    LocalDaTurma                  NVARCHAR(500) NULL
)
GO

-- One record of a learner in an in-person course (per class, agenda, lesson or video and language);
-- the statuses hold the numbers of their enums (TurmaUsuarioStatus, CursoUsuarioPublico,
-- AgendaUsuarioStatus, CursoUsuarioStatus, PesquisasUsuarioStatus ...). DepartamentoNiveis: '|' between levels.
CREATE TABLE CursoPresencialUsuarioRegistro (
    Id                                       INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuario                                INT NOT NULL,
    IdCurso                                  INT NOT NULL,
    IdOrigemDoCurso                          INT NOT NULL DEFAULT 0,
    IdEmpresa                                INT NULL,
    IdDepartamento                           INT NULL,
    IdUnidade                                INT NULL,
    IdTurma                                  INT NULL,
    IdAgenda                                 INT NULL,
    IdAula                                   INT NULL,
    IdVideoAula                              INT NULL,
    IdIdioma                                 INT NOT NULL DEFAULT 1,
    HierarquiaConsolidadaDoCurso             NVARCHAR(1000) NULL,
    DataDoRegistro                           DATETIME NOT NULL,
    DataDaAgenda                             DATETIME NULL,
    DataDeExpiracaoDoCertificado             DATETIME NULL,
    DataConclusaoCurso                       DATETIME NULL,
    EhHistorico                              BIT NULL,
    Rodada                                   INT NULL,
    StatusNaTurma                            INT NOT NULL DEFAULT 0,
    Publico                                  INT NOT NULL DEFAULT 1,
    TipoDoCurso                              INT NOT NULL DEFAULT 0,
    StatusNaAgenda                           INT NULL,
    StatusNaVideoAula                        INT NULL,
    StatusNaAulaVideo                        INT NULL,
    StatusNoCurso                            INT NOT NULL DEFAULT 1,
    StatusDasPesquisasNaAula                 INT NOT NULL DEFAULT 6,
    StatusDasPesquisasNoCurso                INT NOT NULL DEFAULT 6,
    StatusDasAvaliacoesCertPosNoCurso        INT NOT NULL DEFAULT 6,
    StatusDasAvaliacoesEficaciaNoCurso       INT NOT NULL DEFAULT 6,
    StatusDasAvaliacoesEficaciaGestorNoCurso INT NOT NULL DEFAULT 6,
    MediaPreNaAula                           DECIMAL(10,2) NULL,
    MediaPosNaAula                           DECIMAL(10,2) NULL,
    MediaPreNoCurso                          DECIMAL(10,2) NULL,
    MediaPosNoCurso                          DECIMAL(10,2) NULL,
    QtdPesquisasRespondidasNaAula            INT NULL,
    CargaHorariaDoCurso                      DECIMAL(18,2) NOT NULL DEFAULT 0,
    PorcentagemDeConclusaoDoCurso            DECIMAL(10,2) NOT NULL DEFAULT 0,
    QuantidadeDeAulas                        INT NOT NULL DEFAULT 0,
    QtdAulasConcluidasPresencial             INT NOT NULL DEFAULT 0,
    QtdAulasConcluidasVideo                  INT NOT NULL DEFAULT 0,
    ExpiraEm                                 INT NULL,
    InicioPeriodoRenovacao                   INT NULL,
    DiasEsperaPosCursoParticipante           INT NULL,
    DiasEsperaPosCursoGestor                 INT NULL,
    CursoPossuiAvaliacaoPos                  BIT NOT NULL DEFAULT 0,
    CursoPossuiAvaliacaoEficacia             BIT NOT NULL DEFAULT 0,
    TituloDoCurso                            NVARCHAR(500) NOT NULL,
    TituloDaAula                             NVARCHAR(500) NULL,
    TituloDaTurma                            NVARCHAR(500) NULL,
    CategoriasCursoConcatenadas              NVARCHAR(1000) NULL,
    CompetenciasCursoConcatenadas            NVARCHAR(1000) NULL,
    OrigensConcatenadas                      NVARCHAR(1000) NULL,
    CargoNivelUsuario                        NVARCHAR(200) NULL,
    Instituicao                              NVARCHAR(200) NULL,
    NomeDaEmpresa                            NVARCHAR(200) NULL,
    NomeDaDiretoria                          NVARCHAR(200) NULL,
    NomeDoDepartamento                       NVARCHAR(200) NULL,
    NomeDaUnidade                            NVARCHAR(200) NULL,
    NomeDoCargo                              NVARCHAR(200) NULL,
    Justificativa                            NVARCHAR(MAX) NULL,
    IdLider                                  INT NULL,
    DepartamentoNiveis                       NVARCHAR(1000) NULL
)
GO

-- The learner's own data (and the leader's) come from Usuario.
CREATE VIEW RelatorioCursoPresencialUsuarios AS
SELECT r.Id, r.IdUsuario, r.IdCurso, r.IdOrigemDoCurso, r.IdEmpresa, r.IdDepartamento, r.IdUnidade, r.IdTurma, r.IdAgenda,
       r.IdAula, r.IdVideoAula, r.IdIdioma, r.HierarquiaConsolidadaDoCurso, r.DataDoRegistro, r.DataDaAgenda,
       u.DataAdmissao AS DataDeAdmissao, r.DataDeExpiracaoDoCertificado, r.DataConclusaoCurso, r.EhHistorico, r.Rodada,
       r.StatusNaTurma, r.Publico, r.TipoDoCurso, u.Status, u.Sexo, r.StatusNaAgenda, r.StatusNaVideoAula, r.StatusNaAulaVideo,
       r.StatusNoCurso, r.StatusDasPesquisasNaAula, r.StatusDasPesquisasNoCurso, r.StatusDasAvaliacoesCertPosNoCurso,
       r.StatusDasAvaliacoesEficaciaNoCurso, r.StatusDasAvaliacoesEficaciaGestorNoCurso, r.MediaPreNaAula, r.MediaPosNaAula,
       r.MediaPreNoCurso, r.MediaPosNoCurso, r.QtdPesquisasRespondidasNaAula, r.CargaHorariaDoCurso,
       r.PorcentagemDeConclusaoDoCurso, r.QuantidadeDeAulas, r.QtdAulasConcluidasPresencial, r.QtdAulasConcluidasVideo,
       r.ExpiraEm, r.InicioPeriodoRenovacao, r.DiasEsperaPosCursoParticipante, r.DiasEsperaPosCursoGestor,
       r.CursoPossuiAvaliacaoPos, r.CursoPossuiAvaliacaoEficacia, r.TituloDoCurso, r.TituloDaAula, r.TituloDaTurma,
       r.CategoriasCursoConcatenadas, r.CompetenciasCursoConcatenadas, r.OrigensConcatenadas, r.CargoNivelUsuario,
       r.Instituicao, u.Documento, u.Email, u.Matricula, u.Nome AS NomeDoUsuario, r.NomeDaEmpresa, r.NomeDaDiretoria,
       r.NomeDoDepartamento, r.NomeDaUnidade, r.NomeDoCargo, r.Justificativa, l.Documento AS DocumentoDoLider,
       l.Email AS EmailDoLider, l.Matricula AS MatriculaDoLider, l.Nome AS NomeDoLider, r.DepartamentoNiveis
FROM CursoPresencialUsuarioRegistro r
JOIN Usuario u ON u.Id = r.IdUsuario
LEFT JOIN Usuario l ON l.Id = r.IdLider
GO

-- A learner's request to enrol in (EhCancelamento 0) or to leave (1) an in-person class, and its
-- approvers by level (Nivel 0: the final approver).
CREATE TABLE SolicitacaoCursoPresencial (
    Id                            INT IDENTITY(1,1) PRIMARY KEY,
    IdTurma                       INT NOT NULL,
    IdUsuario                     INT NOT NULL,
    EhCancelamento                BIT NOT NULL DEFAULT 0,
    Status                        NVARCHAR(100) NULL,
    StatusAtualDaInscricao        NVARCHAR(100) NULL,
    Justificativa                 NVARCHAR(MAX) NULL,
    ListaDeEspera                 BIT NOT NULL DEFAULT 0,
    DataDeSolicitacao             DATETIME NOT NULL,
    DataDeAprovacaoOuCancelamento DATETIME NULL,
    UltimaAtualizacao             DATETIME NULL
)
GO

CREATE TABLE SolicitacaoCursoPresencialAprovador (
    Id             INT IDENTITY(1,1) PRIMARY KEY,
    IdSolicitacao  INT NOT NULL,
    Nivel          INT NOT NULL,
    IdUsuario      INT NOT NULL,
    Status         NVARCHAR(100) NULL,
    Justificativa  NVARCHAR(MAX) NULL,
    Data           DATETIME NULL
)
GO

-- Texts of the online-course report
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) VALUES
(N'NA', N'pt-BR', N'N/A'), (N'scorm', N'pt-BR', N'SCORM'), (N'video', N'pt-BR', N'Vídeo'),
(N'obrigatorio', N'pt-BR', N'Obrigatório'), (N'voluntario', N'pt-BR', N'Voluntário'), (N'Concluido', N'pt-BR', N'Concluído'),
(N'dispensado', N'pt-BR', N'Dispensado'), (N'reprovado', N'pt-BR', N'Reprovado'), (N'emAberto', N'pt-BR', N'Em aberto'),
(N'ReprovadoPorPerderOPrazoDaTurma', N'pt-BR', N'Reprovado por perder o prazo da turma'), (N'naoInscrito', N'pt-BR', N'Não inscrito'),
(N'aIniciar', N'pt-BR', N'A iniciar'), (N'emAndamento', N'pt-BR', N'Em andamento'), (N'faltou', N'pt-BR', N'Faltou'),
(N'Pendente', N'pt-BR', N'Pendente'), (N'naoPassou', N'pt-BR', N'Não concluído'), (N'Ativo', N'pt-BR', N'Ativo'),
(N'Inativo', N'pt-BR', N'Inativo'), (N'bloqueado', N'pt-BR', N'Bloqueado'), (N'demitido', N'pt-BR', N'Demitido'),
(N'SemConfirmacao', N'pt-BR', N'Sem confirmação'), (N'trocaDeSenha', N'pt-BR', N'Troca de senha necessária'),
(N'masculino', N'pt-BR', N'Masculino'), (N'feminino', N'pt-BR', N'Feminino'), (N'naoInformado', N'pt-BR', N'Não informado'),
(N'dep_nivel_0', N'pt-BR', N'Diretoria'), (N'dep_nivel_1', N'pt-BR', N'Departamento nível 1'), (N'dep_nivel_2', N'pt-BR', N'Departamento nível 2'),
(N'dep_nivel_3', N'pt-BR', N'Departamento nível 3'), (N'dep_nivel_4', N'pt-BR', N'Departamento nível 4'),
(N'relatorioTreinamentosOnlineRealizados', N'pt-BR', N'Relatório de treinamentos online realizados'),
(N'relatorioEmitidoEm', N'pt-BR', N'Relatório emitido em')
GO

-- Texts of the learning-path reports
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) VALUES
(N'usuario', N'pt-BR', N'Usuário'), (N'lider', N'pt-BR', N'Líder'), (N'progresso', N'pt-BR', N'Progresso'), (N'Avaliacoes', N'pt-BR', N'Avaliações'),
(N'matricula', N'pt-BR', N'Matrícula'), (N'documento', N'pt-BR', N'Documento'), (N'nome', N'pt-BR', N'Nome'), (N'email', N'pt-BR', N'E-mail'),
(N'empresa', N'pt-BR', N'Empresa'), (N'centroDeCusto', N'pt-BR', N'Centro de custo'), (N'cargo', N'pt-BR', N'Cargo'), (N'nivel', N'pt-BR', N'Nível'),
(N'unidade', N'pt-BR', N'Unidade'), (N'pais', N'pt-BR', N'País'), (N'estado', N'pt-BR', N'Estado'), (N'cidade', N'pt-BR', N'Cidade'),
(N'situacao', N'pt-BR', N'Situação'), (N'admissao', N'pt-BR', N'Admissão'), (N'fatorDeExposicao', N'pt-BR', N'Fator de exposição'),
(N'inscricao', N'pt-BR', N'Inscrição'), (N'status', N'pt-BR', N'Status'), (N'avaliacaoFinal', N'pt-BR', N'Avaliação final'), (N'titulo', N'pt-BR', N'Título'),
(N'atual', N'pt-BR', N'Atual'), (N'historico', N'pt-BR', N'Histórico'), (N'relatorioEmitidoEm', N'pt-BR', N'Relatório emitido em'),
(N'Ativo', N'pt-BR', N'Ativo'), (N'Inativo', N'pt-BR', N'Inativo'), (N'bloqueado', N'pt-BR', N'Bloqueado'), (N'demitido', N'pt-BR', N'Demitido'),
(N'SemConfirmacao', N'pt-BR', N'Sem confirmação'), (N'trocaDeSenha', N'pt-BR', N'Troca de senha necessária'),
(N'CursoOnline', N'pt-BR', N'Curso online'), (N'CursoPresencial', N'pt-BR', N'Curso presencial'), (N'Conteudo', N'pt-BR', N'Conteúdo'),
(N'Concluido', N'pt-BR', N'Concluído'), (N'emAndamento', N'pt-BR', N'Em andamento'), (N'aIniciar', N'pt-BR', N'A iniciar'), (N'reprovado', N'pt-BR', N'Reprovado'),
(N'NA', N'pt-BR', N'N/A'), (N'respondida', N'pt-BR', N'Respondida'), (N'naoRespondida', N'pt-BR', N'Não respondida'),
(N'ReprovadoPorPerderOPrazoDaTurma', N'pt-BR', N'Reprovado por perder o prazo da turma'), (N'Pendente', N'pt-BR', N'Pendente')
GO

-- The texts the in-person course reports read (pt-BR).
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'relatorioTreinamentosPresencialRealizados', N'pt-BR', N'Relatório de treinamentos presenciais realizados' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'relatorioTreinamentosPresencialRealizados' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'NA', N'pt-BR', N'N/A' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'NA' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'cursoPresencial', N'pt-BR', N'Curso presencial' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'cursoPresencial' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'Webinar', N'pt-BR', N'Webinar' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'Webinar' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'masculino', N'pt-BR', N'Masculino' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'masculino' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'feminino', N'pt-BR', N'Feminino' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'feminino' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'obrigatorio', N'pt-BR', N'Obrigatório' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'obrigatorio' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'voluntario', N'pt-BR', N'Voluntário' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'voluntario' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'compareceu', N'pt-BR', N'Compareceu' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'compareceu' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'faltou', N'pt-BR', N'Faltou' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'faltou' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'dispensado', N'pt-BR', N'Dispensado' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'dispensado' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'naoInformado', N'pt-BR', N'Não informado' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'naoInformado' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'Concluido', N'pt-BR', N'Concluído' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'Concluido' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'emAberto', N'pt-BR', N'Em aberto' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'emAberto' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'historico', N'pt-BR', N'Histórico' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'historico' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'atual', N'pt-BR', N'Atual' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'atual' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'Ativo', N'pt-BR', N'Ativo' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'Ativo' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'Inativo', N'pt-BR', N'Inativo' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'Inativo' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'bloqueado', N'pt-BR', N'Bloqueado' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'bloqueado' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'demitido', N'pt-BR', N'Demitido' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'demitido' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'SemConfirmacao', N'pt-BR', N'Sem confirmação' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'SemConfirmacao' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'Renovar', N'pt-BR', N'Renovar' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'Renovar' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'expirado', N'pt-BR', N'Expirado' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'expirado' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'indisponivel', N'pt-BR', N'Indisponível' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'indisponivel' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'reprovado', N'pt-BR', N'Reprovado' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'reprovado' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'emAndamento', N'pt-BR', N'Em andamento' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'emAndamento' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'aIniciar', N'pt-BR', N'A iniciar' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'aIniciar' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'Pendente', N'pt-BR', N'Pendente' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'Pendente' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'naoInscrito', N'pt-BR', N'Não inscrito' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'naoInscrito' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'concluida', N'pt-BR', N'Concluída' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'concluida' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'ConcluidoComPendencias', N'pt-BR', N'Concluído com pendências' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'ConcluidoComPendencias' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'sim', N'pt-BR', N'Sim' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'sim' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'nao', N'pt-BR', N'Não' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'nao' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'departamento', N'pt-BR', N'Departamento' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'departamento' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'dep_nivel_0', N'pt-BR', N'Departamento nível 1' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'dep_nivel_0' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'dep_nivel_1', N'pt-BR', N'Departamento nível 2' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'dep_nivel_1' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'dep_nivel_2', N'pt-BR', N'Departamento nível 3' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'dep_nivel_2' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'dep_nivel_3', N'pt-BR', N'Departamento nível 4' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'dep_nivel_3' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'dep_nivel_4', N'pt-BR', N'Departamento nível 5' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'dep_nivel_4' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'dep_nivel_5', N'pt-BR', N'Departamento nível 6' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'dep_nivel_5' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'dep_nivel_6', N'pt-BR', N'Departamento nível 7' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'dep_nivel_6' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'dep_nivel_7', N'pt-BR', N'Departamento nível 8' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'dep_nivel_7' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'dep_nivel_8', N'pt-BR', N'Departamento nível 9' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'dep_nivel_8' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'dep_nivel_9', N'pt-BR', N'Departamento nível 10' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'dep_nivel_9' AND Culture = N'pt-BR')
GO

-- Texts of the simplified online course, content, participation, investment and technical
-- training reports (the headers of the participation and investment templates are looked up by their
-- text turned into a key: "Data de início" -> dataDeInicio).
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) VALUES
(N'relatorioEmitidoEm', N'pt-BR', N'Relatório emitido em'),
(N'tituloTemplateRelatorioParticipacaoCursoOnline', N'pt-BR', N'Participação em cursos on-line'),
(N'relatorioDeParticipacaoConteudoCMS', N'pt-BR', N'Participação em conteúdos'),
(N'relatorioParticipacoesTreinamentosCursosTitulo', N'pt-BR', N'Participações e horas em treinamentos {0}'),
(N'investimentoEmTreinamentos', N'pt-BR', N'Investimento em treinamentos'),
(N'presenciais', N'pt-BR', N'Presenciais'),
(N'Online', N'pt-BR', N'On-line'),
(N'curso', N'pt-BR', N'Curso'),
(N'turma', N'pt-BR', N'Turma'),
(N'dataDeInicio', N'pt-BR', N'Data de início'),
(N'dataDeFim', N'pt-BR', N'Data de fim'),
(N'participantes', N'pt-BR', N'Participantes'),
(N'cargaHoraria', N'pt-BR', N'Carga horária'),
(N'despesas', N'pt-BR', N'Despesas'),
(N'moeda', N'pt-BR', N'Moeda'),
(N'custoPorParticipante', N'pt-BR', N'Custo por participante'),
(N'custoTotal', N'pt-BR', N'Custo total'),
(N'concluidos', N'pt-BR', N'Concluídos'),
(N'indicador', N'pt-BR', N'Indicador'),
(N'valor', N'pt-BR', N'Valor'),
(N'turmas', N'pt-BR', N'Turmas'),
(N'participacoes', N'pt-BR', N'Participações'),
(N'horasDeTreinamento', N'pt-BR', N'Horas de treinamento'),
(N'investimento', N'pt-BR', N'Investimento'),
(N'satisfacaoMedia', N'pt-BR', N'Satisfação média'),
(N'cursos', N'pt-BR', N'Cursos'),
(N'inscricoes', N'pt-BR', N'Inscrições'),
(N'conclusoes', N'pt-BR', N'Conclusões'),
(N'tipo', N'pt-BR', N'Tipo'),
(N'treinamento', N'pt-BR', N'Treinamento'),
(N'horas', N'pt-BR', N'Horas'),
(N'nome', N'pt-BR', N'Nome'),
(N'matricula', N'pt-BR', N'Matrícula'),
(N'horasPresenciais', N'pt-BR', N'Horas presenciais'),
(N'horasOnLine', N'pt-BR', N'Horas on-line'),
(N'totalDeHoras', N'pt-BR', N'Total de horas')
GO

-- Coin imports. A user's coin account, its movements (Valor > 0 a credit, < 0 a debit) and the
-- user's current balance.
CREATE TABLE UsuarioConta (
    Id          INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuario   INT NOT NULL UNIQUE,
    DataCriacao DATETIME NOT NULL
)
GO

CREATE TABLE UsuarioContaMovimentacao (
    Id             INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuarioConta INT NOT NULL,
    Valor          DECIMAL(18,2) NOT NULL,
    Descricao      NVARCHAR(500) NULL,
    Data           DATETIME NOT NULL
)
GO

CREATE TABLE UsuarioSaldo (
    Id              INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuario       INT NOT NULL UNIQUE,
    Saldo           DECIMAL(18,2) NOT NULL,
    DataAtualizacao DATETIME NULL
)
GO

-- RelatorioPlanoTreinamento, RelatorioPublicoAlvo, RelatorioVinculoConteudos.
-- A target audience (PublicoAlvo: Nome, Status 0 Inativo / 1 Ativo) is defined by rules, each a field and a
-- value: the mandatory ones (Obrigatoria 1) must all hold, of the combined ones (Obrigatoria 0) any one may.
CREATE TABLE RegraDePublicoAlvo (
    Id            INT IDENTITY(1,1) PRIMARY KEY,
    IdPublicoAlvo INT NOT NULL,
    Obrigatoria   BIT NOT NULL DEFAULT 1,
    Campo         NVARCHAR(200) NOT NULL,
    Valor         NVARCHAR(500) NULL
)
GO

-- A content (Conteudo) linked to an online course or to an in-person course (one of the two ids is set).
CREATE TABLE VinculoCursoConteudo (
    Id                INT IDENTITY(1,1) PRIMARY KEY,
    IdConteudo        INT NOT NULL,
    IdCursoOnline     INT NULL,
    IdCursoPresencial INT NULL,
    DataVinculo       DATETIME NULL
)
GO

-- The texts these reports read (pt-BR).
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'relatorioEmitidoEm', N'pt-BR', N'Relatório emitido em' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'relatorioEmitidoEm' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'sim', N'pt-BR', N'Sim' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'sim' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'nao', N'pt-BR', N'Não' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'nao' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'Concluido', N'pt-BR', N'Concluído' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'Concluido' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'reprovado', N'pt-BR', N'Reprovado' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'reprovado' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'dispensado', N'pt-BR', N'Dispensado' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'dispensado' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'emAndamento', N'pt-BR', N'Em andamento' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'emAndamento' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'aIniciar', N'pt-BR', N'A iniciar' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'aIniciar' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'Pendente', N'pt-BR', N'Pendente' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'Pendente' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'naoInscrito', N'pt-BR', N'Não inscrito' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'naoInscrito' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'cursoOnline', N'pt-BR', N'Curso online' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'cursoOnline' AND Culture = N'pt-BR')
GO
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) SELECT N'cursoPresencial', N'pt-BR', N'Curso presencial' WHERE NOT EXISTS (SELECT 1 FROM GlobalizationResources WHERE ResourceName = N'cursoPresencial' AND Culture = N'pt-BR')
GO

-- Portfolio PDF (RelatorioPortfolioPdf). The user's curriculum (when it last changed)
-- and its internal professional history: the companies and, in each, the positions held (DataFim NULL:
-- the current one). Courses, trails, contents and extracurricular courses come from the tables above.
CREATE TABLE Curriculo (
    Id            INT IDENTITY(1,1) PRIMARY KEY,
    IdUsuario     INT NOT NULL,
    DataAlteracao DATETIME NULL
)
GO

CREATE TABLE PortifolioHistoricoProfissionalEmpresa (
    Id          INT IDENTITY(1,1) PRIMARY KEY,
    IdCurriculo INT NOT NULL,
    Nome        NVARCHAR(200) NULL
)
GO

CREATE TABLE PortifolioHistoricoProfissionalCargo (
    Id                                       INT IDENTITY(1,1) PRIMARY KEY,
    IdPortifolioHistoricoProfissionalEmpresa INT NOT NULL,
    Cargo                                    NVARCHAR(200) NULL,
    NivelCargo                               NVARCHAR(200) NULL,
    Departamento                             NVARCHAR(200) NULL,
    Gestor                                   NVARCHAR(200) NULL,
    NivelSalarial                            NVARCHAR(100) NULL,
    DataInicio                               DATETIME NULL,
    DataFim                                  DATETIME NULL
)
GO

-- Texts of the portfolio's statuses and kinds (course statuses by CursoUsuarioStatus name).
INSERT INTO GlobalizationResources (ResourceName, Culture, ResourceValue) VALUES
(N'Inscrito', N'pt-BR', N'Inscrito'), (N'NaoIniciado', N'pt-BR', N'Não iniciado'), (N'AIniciar', N'pt-BR', N'A iniciar'),
(N'Agendado', N'pt-BR', N'Agendado'), (N'EmAndamento', N'pt-BR', N'Em andamento'), (N'PreenchendoPre', N'pt-BR', N'Preenchendo pré-avaliação'),
(N'PreTeste', N'pt-BR', N'Pré-teste'), (N'Aprovado', N'pt-BR', N'Aprovado'), (N'Finalizado', N'pt-BR', N'Finalizado'),
(N'Reprovado', N'pt-BR', N'Reprovado'), (N'Faltou', N'pt-BR', N'Faltou'), (N'Ausente', N'pt-BR', N'Ausente'),
(N'trilha', N'pt-BR', N'Trilha'), (N'trilhaMandatoria', N'pt-BR', N'Trilha obrigatória')
GO

-- In-person course, schedule, attendance and budget-profile imports.
-- A session (agenda) of an in-person class, on a date; its learners (AlunoAgenda) with their status
-- there (AgendaUsuarioStatus: 0 attended, 1 absent, 2 dispensed; NULL: not held yet).
CREATE TABLE Agenda (
    Id                INT IDENTITY(1,1) PRIMARY KEY,
    IdTurmaPresencial INT NOT NULL,
    Titulo            NVARCHAR(500) NULL,
    Data              DATETIME NOT NULL
)
GO

CREATE TABLE AlunoAgenda (
    Id        INT IDENTITY(1,1) PRIMARY KEY,
    IdAgenda  INT NOT NULL,
    IdUsuario INT NOT NULL,
    Status    INT NULL,
    UNIQUE (IdAgenda, IdUsuario)
)
GO

-- A budget plan and its profiles (one amount per profile name).
CREATE TABLE PlanoOrcamento (
    Id   INT IDENTITY(1,1) PRIMARY KEY,
    Nome NVARCHAR(200) NOT NULL
)
GO

CREATE TABLE PerfilOrcamento (
    Id               INT IDENTITY(1,1) PRIMARY KEY,
    IdPlanoOrcamento INT NOT NULL,
    Nome             NVARCHAR(200) NOT NULL,
    Valor            DECIMAL(18,2) NOT NULL,
    UNIQUE (IdPlanoOrcamento, Nome)
)
GO
