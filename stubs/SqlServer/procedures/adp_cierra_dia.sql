-- SQL Server's stand-in: a step procedure of the example's data (data.sql): closes the day @D_16_fecha
-- for @S_16_usuario, in the procedure log.
INSERT INTO adlog_sp (storedproc, texto, tab, fecha)
VALUES ('adp_cierra_dia', 'Cierre del ' || date(@D_16_fecha) || ' por ' || @S_16_usuario, NULL, datetime('now'));
SELECT 'Dia ' || date(@D_16_fecha) || ' cerrado por ' || @S_16_usuario AS "@S_200_mensaje";
