-- SQL Server's stand-in: a step's procedure parameters; the values {login} and {fecha} take the user and the
-- parameter date (today when none is sent).
SELECT codpaso_bat, secuencia, nombre_param,
       CASE valor_param WHEN '{login}' THEN @S_16_login
                        WHEN '{fecha}' THEN COALESCE(date(@Fecha_parametro), date('now'))
                        ELSE valor_param END,
       tipo_valor, direccion
FROM adpasosbatch_procesos_param
WHERE codpaso_bat = @codpaso_bat
ORDER BY secuencia;
