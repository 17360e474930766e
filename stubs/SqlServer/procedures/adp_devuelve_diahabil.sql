-- SQL Server's stand-in: the business day @kn_num_dias business days from today (back when negative),
-- skipping weekends and adferiados.
WITH RECURSIVE dias (fecha, habiles) AS (
    SELECT date('now'), 0
    UNION ALL
    SELECT date(fecha, paso), habiles + (strftime('%w', date(fecha, paso)) NOT IN ('0', '6')
                                         AND date(fecha, paso) NOT IN (SELECT f.fecha FROM adferiados f))
    FROM dias, (SELECT CASE WHEN @kn_num_dias < 0 THEN '-1 day' ELSE '+1 day' END AS paso)
    WHERE habiles < abs(@kn_num_dias)
)
SELECT fecha FROM dias WHERE habiles = abs(@kn_num_dias);
