-- SQL Server's stand-in: the steps of program @codpaso_bat from sequence @avance on, in sequence order.
SELECT codpaso_bat, descpaso_bat, secuencia, se_ejecuta, accion_fallo, se_detiene, tipo_accion, nombre_sp,
       sp_prevalidacion, se_ejecuta_task, disponible
FROM adpasosbatch
WHERE codprg = @codpaso_bat AND secuencia >= COALESCE(NULLIF(@avance, ''), 0)
ORDER BY secuencia;
