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
