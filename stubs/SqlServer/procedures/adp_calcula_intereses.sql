-- SQL Server's stand-in: a step procedure of the example's data (data.sql): a month's interest on
-- @N_15_capital at the yearly rate @N_5_tasa.
SELECT round(@N_15_capital * @N_5_tasa / 1200.0) AS "@N_15_interes",
       'Interes mensual de ' || @N_15_capital || ' al ' || @N_5_tasa || '% anual' AS "@S_200_mensaje";
