-- SQL Server's stand-in: inserts or updates a step's row in the status table; a missing start time keeps the
-- one recorded.
INSERT INTO adstatus_batch (codprg, codpaso_bat, descpaso_bat, nropaso_bat, horainic_bat, horafin_bat, login_bat,
    status_bat, term_bat, observaciones)
VALUES (@s_8_codprg, @S_100_codpaso_bat, @s_100_descpaso_bat, @n_3_nropaso_bat, @d_16_horainic_bat, @d_16_horafin_bat,
    @s_16_login_bat, @s_30_status_bat, @s_15_term_bat, @S_4000_observaciones)
ON CONFLICT (codprg, codpaso_bat) DO UPDATE SET descpaso_bat = excluded.descpaso_bat, nropaso_bat = excluded.nropaso_bat,
    horainic_bat = COALESCE(excluded.horainic_bat, horainic_bat), horafin_bat = excluded.horafin_bat,
    login_bat = excluded.login_bat, status_bat = excluded.status_bat, term_bat = excluded.term_bat,
    observaciones = excluded.observaciones;
