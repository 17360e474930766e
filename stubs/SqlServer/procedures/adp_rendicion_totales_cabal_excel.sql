-- SQL Server's stand-in: the total Cabal settlement of a date; @N_1_operacion 1 is the header.
SELECT fecha1 AS FECHA1, fecha2 AS FECHA2, fecha3 AS FECHA3, monto1 AS MONTO1, monto2 AS MONTO2, monto3 AS MONTO3,
       monto4 AS MONTO4, monto5 AS MONTO5, monto6 AS MONTO6, monto7 AS MONTO7, monto8 AS MONTO8, monto9 AS MONTO9,
       monto10 AS MONTO10, monto11 AS MONTO11
FROM adrendicion_totales_cabal WHERE @N_1_operacion = 1 AND fecha_proc = date(@D_16_fecha_proc);
