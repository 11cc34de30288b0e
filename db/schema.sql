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
    NomeTema NVARCHAR(100) NULL
)
GO

CREATE TABLE Posicao (
    Id          INT IDENTITY(1,1) PRIMARY KEY,
    IdEmpresa   INT NULL,
    IdPosicaoPai INT NULL,
    IdUsuario   INT NULL
)
GO

CREATE TABLE Usuario (
    Id        INT IDENTITY(1,1) PRIMARY KEY,
    Nome      NVARCHAR(200) NULL,
    Login     NVARCHAR(100) NOT NULL,
    Email     NVARCHAR(200) NULL,
    Matricula NVARCHAR(50) NULL,
    Status    INT NOT NULL,
    IdPosicao INT NULL
)
GO

-- Texts of the interface by resource name and culture; each report issue adds the rows of its keys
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
