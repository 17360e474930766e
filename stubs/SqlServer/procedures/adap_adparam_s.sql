-- SQL Server's stand-in: the batch's parameters.
SELECT parametro, valor FROM adparam ORDER BY parametro;
