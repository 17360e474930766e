-- SQL Server's stand-in: the example's data, loaded when the stand-in is started by hand: program
-- BADE0001's steps and their parameters, and the users operador (permitted) and consulta (not).
INSERT INTO adpermisos (codprg, login, cod_permiso) VALUES ('BADE0001', 'operador', '9'), ('BADE0001', 'consulta', '1');
INSERT INTO adpasosbatch (codprg, codpaso_bat, descpaso_bat, secuencia, se_ejecuta, accion_fallo, se_detiene, tipo_accion,
    nombre_sp, sp_prevalidacion, se_ejecuta_task, disponible)
VALUES ('BADE0001', 'INTERESES', 'Calcula los intereses del mes', 1, 1, 1, 1, 1, 'adp_calcula_intereses', '', 0, 1),
       ('BADE0001', 'CIERRE', 'Cierra el dia', 2, 1, 1, 1, 1, 'adp_cierra_dia', '', 0, 1),
       ('BADE0001', 'DEPURA', 'Depura historicos (no se ejecuta)', 3, 0, 2, 0, 1, 'adp_depura_historicos', '', 0, 0);
INSERT INTO adpasosbatch_procesos_param (codpaso_bat, secuencia, nombre_param, valor_param, tipo_valor, direccion)
VALUES ('INTERESES', 1, '@N_15_capital', '150000', 1, 1),
       ('INTERESES', 2, '@N_5_tasa', '36', 1, 1),
       ('INTERESES', 3, '@N_15_interes', NULL, 2, 2),
       ('INTERESES', 4, '@S_200_mensaje', NULL, 2, 2),
       ('CIERRE', 1, '@S_16_usuario', '{login}', 1, 1),
       ('CIERRE', 2, '@D_16_fecha', '{fecha}', 1, 1),
       ('CIERRE', 3, '@S_200_mensaje', NULL, 2, 2);
