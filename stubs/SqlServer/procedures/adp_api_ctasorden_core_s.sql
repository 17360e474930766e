-- SQL Server's stand-in: the memorandum accounts' start date of a date type.
SELECT fecha_desde AS FechaDesde FROM adctasorden_fechas WHERE tipo_fecha = @TipoFecha;
