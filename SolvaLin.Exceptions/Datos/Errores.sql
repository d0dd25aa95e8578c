-- Esquema que usa DError.Insert: la tabla Errores y el procedimiento sp_Errores_Insert.
CREATE TABLE dbo.Errores
(
	IdError			INT IDENTITY(1, 1) NOT NULL PRIMARY KEY,
	Nivel			INT NOT NULL,
	NombreUsuario	NVARCHAR(50) NULL,
	Fecha			DATETIME NOT NULL,	-- UTC
	Vista			NVARCHAR(250) NULL,
	Clase			NVARCHAR(100) NULL,
	Metodo			NVARCHAR(100) NULL,
	Mensaje			NTEXT NULL,
	StackTrace		NTEXT NULL
)
GO

CREATE PROCEDURE dbo.sp_Errores_Insert
	@Nivel			INT,
	@NombreUsuario	NVARCHAR(50),
	@Fecha			DATETIME,
	@Vista			NVARCHAR(250),
	@Clase			NVARCHAR(100),
	@Metodo			NVARCHAR(100),
	@Mensaje		NTEXT,
	@StackTrace		NTEXT
AS
BEGIN
	SET NOCOUNT ON;
	INSERT INTO dbo.Errores (Nivel, NombreUsuario, Fecha, Vista, Clase, Metodo, Mensaje, StackTrace)
	VALUES (@Nivel, @NombreUsuario, @Fecha, @Vista, @Clase, @Metodo, @Mensaje, @StackTrace);
END
GO
