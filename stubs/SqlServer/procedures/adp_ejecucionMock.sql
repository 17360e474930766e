-- SQL Server's stand-in: records a mock run.
INSERT INTO adejecucion_mock (fecha) VALUES (datetime('now'));
