-- SQL Server's stand-in: generates the recorded debt position of a date, one row per CUIT.
INSERT INTO adoutput_bcracont (fecha_proceso, cuit, deuda, nom_arch, login)
SELECT date(@D_16_FechaProceso), cuit, SUM(importe), @S_30_nom_arch, @S_16_Login
FROM addeuda_contabilizada WHERE fecha = date(@D_16_FechaProceso) GROUP BY cuit;
SELECT changes() || ' registros generados en ' || @S_30_nom_arch AS "@S_2000_Mensaje_Proceso";
