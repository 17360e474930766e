-- SQL Server's stand-in: the scheduled files not yet processed whose period holds the date.
SELECT administradora, entidad, archivo, cartera, periodicidad, fecha_desde, fecha_hasta FROM adarchivos_cronograma
WHERE procesado = 0 AND date(@D_16_fecha_proceso) BETWEEN fecha_desde AND fecha_hasta
ORDER BY administradora, archivo;
