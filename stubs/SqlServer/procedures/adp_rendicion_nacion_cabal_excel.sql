-- SQL Server's stand-in: the Nacion Cabal settlement of a date: @operacion 1 the header, 2 the
-- detail by locality, 3 the totals of the detail.
SELECT fecha1 AS FECHA1, fecha2 AS FECHA2, fecha3 AS FECHA3, monto AS MONTO, NULL AS LOCALIDAD, NULL AS MONTO1,
       NULL AS MONTO2, NULL AS MONTO3, NULL AS MONTO4, NULL AS CANTIDAD
FROM adrendicion_nacion_cabal_cab WHERE @operacion = 1 AND fecha_proc = date(@D_16_fecha_proc)
UNION ALL
SELECT NULL, NULL, NULL, NULL, localidad, monto1, monto2, monto3, monto4, cantidad
FROM adrendicion_nacion_cabal WHERE @operacion = 2 AND fecha_proc = date(@D_16_fecha_proc)
UNION ALL
SELECT NULL, NULL, NULL, NULL, NULL, SUM(monto1), SUM(monto2), SUM(monto3), SUM(monto4), SUM(cantidad)
FROM adrendicion_nacion_cabal WHERE @operacion = 3 AND fecha_proc = date(@D_16_fecha_proc) HAVING COUNT(*) > 0
ORDER BY LOCALIDAD;
