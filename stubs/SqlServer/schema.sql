-- SQL Server's stand-in: the tables that the batch's stored procedures read and write.
CREATE TABLE adpasosbatch (codprg TEXT, codpaso_bat TEXT, descpaso_bat TEXT, secuencia INTEGER, se_ejecuta INTEGER,
    accion_fallo INTEGER, se_detiene INTEGER, tipo_accion INTEGER, nombre_sp TEXT, sp_prevalidacion TEXT,
    se_ejecuta_task INTEGER, disponible INTEGER);
CREATE TABLE adpasosbatch_procesos_param (codpaso_bat TEXT, secuencia INTEGER, nombre_param TEXT, valor_param TEXT,
    tipo_valor INTEGER, direccion INTEGER);
CREATE TABLE adprox_sec_ejec (codprg TEXT PRIMARY KEY, prox_nro_arch INTEGER, desc_paso TEXT, fecha_modif TEXT,
    login_modif TEXT, term_modif TEXT);
CREATE TABLE adsecuencia_ejec (codpaso_bat TEXT, terminal TEXT, fecha TEXT);
CREATE TABLE adstatus_batch (codprg TEXT, codpaso_bat TEXT, descpaso_bat TEXT, nropaso_bat INTEGER, horainic_bat TEXT,
    horafin_bat TEXT, login_bat TEXT, status_bat TEXT, term_bat TEXT, observaciones TEXT, PRIMARY KEY (codprg, codpaso_bat));
CREATE TABLE adlog_sp (storedproc TEXT, texto TEXT, tab INTEGER, fecha TEXT);
CREATE TABLE adpermisos (codprg TEXT, login TEXT, cod_permiso TEXT);
CREATE TABLE adadministradoras (cod_adm INTEGER PRIMARY KEY, descripcion TEXT, dir_output_mainframe TEXT);
CREATE TABLE adparam (parametro TEXT PRIMARY KEY, valor TEXT);
CREATE TABLE addesarrollo_tasacero (nro_cuenta TEXT, cuota INTEGER, importe NUMERIC);
CREATE TABLE adtipos_prod_recargable (cod_adm INTEGER, cod_prod INTEGER, descripcion TEXT);
CREATE TABLE adtarjetas_recargables_visa (cod_adm INTEGER, fecha_proc TEXT, cod_orisol INTEGER, nro_tarjeta TEXT, saldo NUMERIC);
CREATE TABLE adtarjetas_recargables_cabal (cod_adm INTEGER, fecha_proc TEXT, cod_orisol INTEGER, nro_tarjeta TEXT, saldo NUMERIC);
CREATE TABLE adtarjetas_recargables_tuya (cod_adm INTEGER, fecha_proc TEXT, cod_orisol INTEGER, nro_tarjeta TEXT, saldo NUMERIC);
CREATE TABLE adarchivos_cronograma (administradora TEXT, entidad TEXT, archivo TEXT, cartera TEXT, periodicidad TEXT,
    fecha_desde TEXT, fecha_hasta TEXT, procesado INTEGER);
CREATE TABLE adinventario_pasivo_visa (fecha_proc TEXT, orden INTEGER, cod_conciliacion INTEGER, cod_evevi INTEGER, importe NUMERIC);
CREATE TABLE adrendicion_nacion_cabal_cab (fecha_proc TEXT, fecha1 TEXT, fecha2 TEXT, fecha3 TEXT, monto TEXT);
CREATE TABLE adrendicion_nacion_cabal (fecha_proc TEXT, localidad TEXT, monto1 NUMERIC, monto2 NUMERIC, monto3 NUMERIC,
    monto4 NUMERIC, cantidad INTEGER);
CREATE TABLE adrendicion_totales_cabal (fecha_proc TEXT, fecha1 TEXT, fecha2 TEXT, fecha3 TEXT, monto1 NUMERIC, monto2 NUMERIC,
    monto3 NUMERIC, monto4 NUMERIC, monto5 NUMERIC, monto6 NUMERIC, monto7 NUMERIC, monto8 NUMERIC, monto9 NUMERIC,
    monto10 NUMERIC, monto11 NUMERIC);
CREATE TABLE adcobranzas_core (fecha TEXT, nro_cuenta TEXT, importe NUMERIC);
CREATE TABLE adcobr_in_as400_tmp (fecha TEXT, nro_cuenta TEXT, importe NUMERIC, login_modif TEXT, fecha_modif TEXT, term_modif TEXT);
CREATE TABLE adcobranzas (fecha TEXT, nro_cuenta TEXT, importe NUMERIC, cod_adm INTEGER, nom_arch TEXT, login TEXT);
CREATE TABLE addeuda_contabilizada (fecha TEXT, cuit TEXT, importe NUMERIC);
CREATE TABLE adoutput_bcracont (fecha_proceso TEXT, cuit TEXT, deuda NUMERIC, nom_arch TEXT, login TEXT);
CREATE TABLE admonedas_adm (cod_adm INTEGER, cod_mon INTEGER, codmon_adm INTEGER);
CREATE TABLE adcotizaciones_bcra (cod_mon INTEGER, fecha_cot TEXT, comprador_cot NUMERIC, vendedor_cot NUMERIC, login_modif TEXT,
    fecha_modif TEXT, term_modif TEXT, PRIMARY KEY (cod_mon, fecha_cot));
CREATE TABLE adcotizaciones (cod_mon INTEGER, fecha_cot TEXT, comprador_cot NUMERIC, vendedor_cot NUMERIC, login_modif TEXT,
    fecha_modif TEXT, term_modif TEXT, PRIMARY KEY (cod_mon, fecha_cot));
CREATE TABLE adctasorden_fechas (tipo_fecha INTEGER PRIMARY KEY, fecha_desde TEXT);
CREATE TABLE adferiados (fecha TEXT PRIMARY KEY);
CREATE TABLE adejecucion_mock (fecha TEXT);
