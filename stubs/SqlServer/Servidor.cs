// SQL Server's stand-in: listens on 127.0.0.1 and speaks the part of TDS 7.4 that
// Microsoft.Data.SqlClient uses for the batch's jobs (PRELOGIN without encryption, LOGIN7, RPC
// calls of stored procedures and SQL batches), answering from BaseDeDatos.
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    public class Servidor : IDisposable
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xd0, 0x00, 0x34 };
        private const int TamanoPaquete = 4096;

        private readonly TcpListener _listener;
        /// <summary>
        /// Every client shares this one database and its one connection, so session-scoped state is
        /// shared and calls run one at a time, unlike SQL Server's separate sessions.
        /// </summary>
        private readonly BaseDeDatos _baseDeDatos = new BaseDeDatos();

        public int Puerto { get; }

        private Servidor(int pPuerto)
        {
            _listener = new TcpListener(IPAddress.Loopback, pPuerto);
            _listener.Start();
            Puerto = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _ = AceptarClientes();
        }

        /// <summary>
        /// Starts listening on the port (0 takes a free one) with a fresh database; the script, if
        /// given, runs on it first.
        /// </summary>
        public static Servidor Iniciar(int pPuerto, string pScriptDatos = null)
        {
            var oServidor = new Servidor(pPuerto);
            if (pScriptDatos != null)
                oServidor._baseDeDatos.Ejecutar(File.ReadAllText(pScriptDatos), new Dictionary<string, object>());
            return oServidor;
        }

        private async Task AceptarClientes()
        {
            try
            {
                while (true)
                {
                    TcpClient cliente = await _listener.AcceptTcpClientAsync();
                    _ = AtenderCliente(cliente);
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
            {
            }
        }

        private async Task AtenderCliente(TcpClient pCliente)
        {
            using (pCliente)
            {
                NetworkStream stream = pCliente.GetStream();
                try
                {
                    while (true)
                    {
                        (byte tipo, byte[] datos) = await LeerMensaje(stream);
                        byte[] respuesta = tipo switch
                        {
                            0x12 => RespuestaPrelogin(),
                            0x10 => RespuestaLogin(datos),
                            0x03 => RespuestaRpc(datos),
                            0x01 => RespuestaLote(datos),
                            _ => null,
                        };
                        if (respuesta != null)
                            await EnviarMensaje(stream, respuesta);
                    }
                }
                catch (Exception ex) when (ex is EndOfStreamException || ex is IOException || ex is ObjectDisposedException)
                {
                }
            }
        }

        private static async Task<(byte, byte[])> LeerMensaje(Stream pStream)
        {
            var oDatos = new MemoryStream();
            var cabecera = new byte[8];
            do
            {
                await pStream.ReadExactlyAsync(cabecera);
                var cuerpo = new byte[((cabecera[2] << 8) | cabecera[3]) - 8];
                await pStream.ReadExactlyAsync(cuerpo);
                oDatos.Write(cuerpo);
            } while ((cabecera[1] & 0x01) == 0);
            return (cabecera[0], oDatos.ToArray());
        }

        private static async Task EnviarMensaje(Stream pStream, byte[] pDatos)
        {
            int posicion = 0;
            byte numero = 1;
            do
            {
                int largo = Math.Min(TamanoPaquete - 8, pDatos.Length - posicion);
                bool ultimo = posicion + largo >= pDatos.Length;
                byte[] cabecera = { 0x04, (byte)(ultimo ? 1 : 0), (byte)((largo + 8) >> 8), (byte)(largo + 8), 0, 0, numero++, 0 };
                await pStream.WriteAsync(cabecera);
                await pStream.WriteAsync(pDatos.AsMemory(posicion, largo));
                posicion += largo;
            } while (posicion < pDatos.Length);
        }

        private static byte[] RespuestaPrelogin()
        {
            // VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS, then their data.
            var w = new Escritor();
            byte[][] opciones = { new byte[] { 0x10, 0, 0x03, 0xe8, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int posicion = opciones.Length * 5 + 1;
            for (int i = 0; i < opciones.Length; i++)
            {
                w.Byte((byte)i).Byte((byte)(posicion >> 8)).Byte((byte)posicion).Byte(0).Byte((byte)opciones[i].Length);
                posicion += opciones[i].Length;
            }
            w.Byte(0xff);
            foreach (byte[] opcion in opciones)
                w.Bytes(opcion);
            return w.ToArray();
        }

        private static byte[] RespuestaLogin(byte[] pLogin)
        {
            // Only the database name is read from LOGIN7; user and password are never checked and
            // any name is accepted, where SQL Server rejects bad credentials or an unknown
            // database.
            string sBase = Encoding.Unicode.GetString(pLogin, BitConverter.ToUInt16(pLogin, 68), BitConverter.ToUInt16(pLogin, 70) * 2);
            var w = new Escritor();
            w.EnvChange(1, Escritor.BVarchar(sBase), Escritor.BVarchar(sBase));
            w.EnvChange(7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[] { 0 });
            byte[] loginAck = new Escritor().Byte(1).Bytes(new byte[] { 0x74, 0, 0, 0x04 }).BVarcharDe("Microsoft SQL Server").Bytes(new byte[] { 0x10, 0, 0x03, 0xe8 }).ToArray();
            w.Byte(0xad).UInt16(loginAck.Length).Bytes(loginAck);
            // The packet size is always set to TamanoPaquete, whatever the login asked for, where
            // SQL Server uses the size the client requests.
            w.EnvChange(4, Escritor.BVarchar(TamanoPaquete.ToString()), Escritor.BVarchar("8000"));
            w.Done(0xfd, 0, 0, 0);
            return w.ToArray();
        }

        private byte[] RespuestaLote(byte[] pDatos)
        {
            string sTexto = Encoding.Unicode.GetString(pDatos, BitConverter.ToInt32(pDatos, 0), pDatos.Length - BitConverter.ToInt32(pDatos, 0));
            var w = new Escritor();
            try
            {
                // The batch text is run by SQLite, so T-SQL that SQLite does not understand fails
                // here though SQL Server would run it.
                Resultado oResultado = _baseDeDatos.Ejecutar(sTexto, new Dictionary<string, object>());
                foreach (Tabla oTabla in oResultado.Tablas)
                    w.Tabla(oTabla, 0xfd, 0x11);
                w.Done(0xfd, 0x10, 0xc1, oResultado.FilasAfectadas);
            }
            catch (Exception ex)
            {
                // Every failure is sent with the same fixed error number and severity and the
                // exception's message as text, unlike SQL Server, which sends each error's own
                // number.
                w = new Escritor().Error(ex.Message).Done(0xfd, 0x02, 0, 0);
            }
            return w.ToArray();
        }

        private byte[] RespuestaRpc(byte[] pDatos)
        {
            var w = new Escritor();
            try
            {
                var r = new Lector(pDatos, BitConverter.ToInt32(pDatos, 0));
                string sProcedimiento = r.Unicode(r.UInt16());
                r.UInt16();
                var lstParametros = new List<(string Nombre, bool Salida, byte[] TipoInfo, object Valor)>();
                while (!r.Fin)
                {
                    string sNombre = r.Unicode(r.Byte());
                    byte estado = r.Byte();
                    (byte[] tipoInfo, object valor) = r.Valor();
                    lstParametros.Add((sNombre, (estado & 0x01) != 0, tipoInfo, valor));
                }
                var oValores = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var p in lstParametros)
                    oValores[p.Nombre] = p.Valor;
                Resultado oResultado = _baseDeDatos.EjecutarProcedimiento(sProcedimiento, oValores);
                foreach (Tabla oTabla in oResultado.Tablas)
                    w.Tabla(oTabla, 0xff, 0x10);
                w.Byte(0x79).Int32(int.Parse(oResultado.Salidas.GetValueOrDefault("@RETURN_VALUE")?.ToString() ?? "0"));
                for (int i = 0; i < lstParametros.Count; i++)
                {
                    var p = lstParametros[i];
                    if (!p.Salida)
                        continue;
                    object valor = oResultado.Salidas.TryGetValue(p.Nombre, out object salida) ? salida : p.Valor;
                    w.Byte(0xac).UInt16(i).BVarcharDe(p.Nombre).Byte(1).Int32(0).UInt16(1).Bytes(p.TipoInfo).Valor(p.TipoInfo, valor);
                }
                w.Done(0xfe, 0, 0xe0, 0);
            }
            catch (Exception ex)
            {
                w = new Escritor().Error(ex.Message).Done(0xfe, 0x02, 0xe0, 0);
            }
            return w.ToArray();
        }

        public void Dispose()
        {
            _listener.Stop();
            _baseDeDatos.Dispose();
        }

        /// <summary>
        /// Reads the little-endian fields of a request.
        /// </summary>
        private class Lector
        {
            private readonly byte[] _datos;
            private int _posicion;

            public Lector(byte[] pDatos, int pPosicion)
            {
                _datos = pDatos;
                _posicion = pPosicion;
            }

            public bool Fin => _posicion >= _datos.Length;
            public byte Byte() => _datos[_posicion++];
            public int UInt16() => Byte() | (Byte() << 8);
            public int Int32() => UInt16() | (UInt16() << 16);
            public byte[] Bytes(int pLargo)
            {
                byte[] bytes = _datos.AsSpan(_posicion, pLargo).ToArray();
                _posicion += pLargo;
                return bytes;
            }
            public string Unicode(int pCaracteres) => Encoding.Unicode.GetString(Bytes(pCaracteres * 2));

            /// <summary>
            /// Reads a parameter's TYPE_INFO and value: NVARCHAR (also PLP), INTN, DECIMALN/NUMERICN,
            /// DATETIMN and FLTN.
            /// </summary>
            public (byte[], object) Valor()
            {
                int inicio = _posicion;
                byte tipo = Byte();
                switch (tipo)
                {
                    case 0xe7:
                        int maximo = UInt16();
                        Bytes(5);
                        byte[] tipoTexto = _datos[inicio.._posicion];
                        if (maximo != 0xffff)
                        {
                            int largo = UInt16();
                            return (tipoTexto, largo == 0xffff ? null : Encoding.Unicode.GetString(Bytes(largo)));
                        }
                        if (BitConverter.ToUInt64(Bytes(8)) == ulong.MaxValue)
                            return (tipoTexto, null);
                        var texto = new MemoryStream();
                        for (int trozo = Int32(); trozo != 0; trozo = Int32())
                            texto.Write(Bytes(trozo));
                        return (tipoTexto, Encoding.Unicode.GetString(texto.ToArray()));
                    case 0x6c:
                    case 0x6a:
                        Bytes(2);
                        byte escala = Byte();
                        byte[] tipoDecimal = _datos[inicio.._posicion];
                        int largoDecimal = Byte();
                        if (largoDecimal == 0)
                            return (tipoDecimal, null);
                        bool positivo = Byte() == 1;
                        decimal numero = (decimal)new BigInteger(Bytes(largoDecimal - 1), isUnsigned: true) / (decimal)BigInteger.Pow(10, escala);
                        return (tipoDecimal, positivo ? numero : -numero);
                    case 0x26:
                    case 0x6f:
                    case 0x6d:
                        Byte();
                        byte[] tipoFijo = _datos[inicio.._posicion];
                        byte[] valor = Bytes(Byte());
                        return (tipoFijo, valor.Length == 0 ? null : (tipo, valor.Length) switch
                        {
                            (0x26, 1) => valor[0],
                            (0x26, 2) => BitConverter.ToInt16(valor),
                            (0x26, 4) => BitConverter.ToInt32(valor),
                            (0x26, _) => BitConverter.ToInt64(valor),
                            (0x6d, 4) => BitConverter.ToSingle(valor),
                            (0x6d, _) => BitConverter.ToDouble(valor),
                            _ => new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(valor)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(valor, 4) * 10 / 3.0)),
                        });
                    default:
                        // Parameters of other TDS types, such as bit or varbinary, make the whole
                        // call fail here, while SQL Server accepts them.
                        throw new NotSupportedException($"TDS type 0x{tipo:x2} is not supported.");
                }
            }
        }

        /// <summary>
        /// Writes the little-endian tokens of an answer.
        /// </summary>
        private class Escritor
        {
            private readonly MemoryStream _datos = new MemoryStream();

            public byte[] ToArray() => _datos.ToArray();
            public Escritor Byte(byte pValor) { _datos.WriteByte(pValor); return this; }
            public Escritor Bytes(byte[] pValor) { _datos.Write(pValor); return this; }
            public Escritor UInt16(int pValor) => Bytes(BitConverter.GetBytes((ushort)pValor));
            public Escritor Int32(int pValor) => Bytes(BitConverter.GetBytes(pValor));
            public Escritor BVarcharDe(string pTexto) => Bytes(BVarchar(pTexto));
            public Escritor UsVarchar(string pTexto) => UInt16(pTexto.Length).Bytes(Encoding.Unicode.GetBytes(pTexto));
            public static byte[] BVarchar(string pTexto) => new byte[] { (byte)pTexto.Length }.Concat(Encoding.Unicode.GetBytes(pTexto)).ToArray();

            public Escritor EnvChange(byte pTipo, byte[] pNuevo, byte[] pViejo) =>
                Byte(0xe3).UInt16(1 + pNuevo.Length + pViejo.Length).Byte(pTipo).Bytes(pNuevo).Bytes(pViejo);

            public Escritor Done(byte pToken, int pEstado, int pComando, long pFilas) =>
                Byte(pToken).UInt16(pEstado).UInt16(pComando).Bytes(BitConverter.GetBytes(pFilas));

            public Escritor Error(string pMensaje)
            {
                byte[] cuerpo = new Escritor().Int32(50000).Byte(1).Byte(16).UsVarchar(pMensaje).BVarcharDe("").BVarcharDe("").Int32(1).ToArray();
                return Byte(0xaa).UInt16(cuerpo.Length).Bytes(cuerpo);
            }

            /// <summary>
            /// A result set as NVARCHAR columns, then a DONE-kind token with its row count.
            /// </summary>
            public Escritor Tabla(Tabla pTabla, byte pTokenDone, int pEstadoDone)
            {
                byte[] tipo = new byte[] { 0xe7, 0x40, 0x1f }.Concat(Collation).ToArray();
                Byte(0x81).UInt16(pTabla.Columnas.Count);
                foreach (string sColumna in pTabla.Columnas)
                    Int32(0).UInt16(1).Bytes(tipo).BVarcharDe(sColumna);
                foreach (string[] fila in pTabla.Filas)
                {
                    Byte(0xd1);
                    foreach (string sValor in fila)
                        Valor(tipo, sValor);
                }
                return Done(pTokenDone, pEstadoDone, 0xc1, pTabla.Filas.Count);
            }

            /// <summary>
            /// A value in the parameter's own TYPE_INFO; text from the database is converted first.
            /// </summary>
            public Escritor Valor(byte[] pTipoInfo, object pValor)
            {
                var cultura = System.Globalization.CultureInfo.InvariantCulture;
                switch (pTipoInfo[0])
                {
                    case 0xe7:
                        if (pValor == null)
                            return UInt16(0xffff);
                        string sTexto = Convert.ToString(pValor, cultura);
                        sTexto = sTexto.Substring(0, Math.Min(sTexto.Length, (pTipoInfo[1] | (pTipoInfo[2] << 8)) / 2));
                        return UInt16(sTexto.Length * 2).Bytes(Encoding.Unicode.GetBytes(sTexto));
                    case 0x6c:
                    case 0x6a:
                        if (pValor == null)
                            return Byte(0);
                        decimal numero = Convert.ToDecimal(pValor, cultura);
                        byte[] magnitud = new byte[pTipoInfo[1] - 1];
                        ((BigInteger)(Math.Abs(numero) * (decimal)BigInteger.Pow(10, pTipoInfo[3]))).TryWriteBytes(magnitud, out _, isUnsigned: true);
                        return Byte(pTipoInfo[1]).Byte((byte)(numero < 0 ? 0 : 1)).Bytes(magnitud);
                    default:
                        if (pValor == null)
                            return Byte(0);
                        Byte(pTipoInfo[1]);
                        return (pTipoInfo[0], pTipoInfo[1]) switch
                        {
                            (0x26, 1) => Byte(Convert.ToByte(pValor, cultura)),
                            (0x26, 2) => Bytes(BitConverter.GetBytes(Convert.ToInt16(pValor, cultura))),
                            (0x26, 4) => Int32(Convert.ToInt32(pValor, cultura)),
                            (0x26, _) => Bytes(BitConverter.GetBytes(Convert.ToInt64(pValor, cultura))),
                            (0x6d, 4) => Bytes(BitConverter.GetBytes(Convert.ToSingle(pValor, cultura))),
                            (0x6d, _) => Bytes(BitConverter.GetBytes(Convert.ToDouble(pValor, cultura))),
                            _ => Fecha(Convert.ToDateTime(pValor, cultura)),
                        };
                }
            }

            private Escritor Fecha(DateTime pFecha)
            {
                TimeSpan desde = pFecha - new DateTime(1900, 1, 1);
                return Int32(desde.Days).Int32((int)Math.Round(desde.Subtract(TimeSpan.FromDays(desde.Days)).TotalMilliseconds * 0.3));
            }
        }
    }
}
