-- SQL Server's stand-in: the Visa liability inventory of a processing date.
SELECT orden AS Orden, cod_conciliacion, cod_evevi, importe AS Importe FROM adinventario_pasivo_visa
WHERE fecha_proc = date(@d_16_Fecha_Proc)
ORDER BY orden;
