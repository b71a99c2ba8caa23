/*
 * Parses one fixed-width "01" header line into trimmed string fields. The fields lie end to end
 * from offset 0 to 272. Each property setter records its own name in _Flag before storing the
 * value. If slicing fails, the error message therefore names the last field stored before the
 * failure. All values, including dates and CNPJs, stay as raw text. The order type, buyer order
 * number and both CNPJs are copied into every later record of the same group by ExecutaLeituraArq.
 */
using System;

namespace BrireZa.Sistema.NeoGrid
{
    public class Reg01Cabecalho
    {
        private string _TIPO_REGISTRO;
        /// <summary>
        /// The parsing constructor fills none of the fields from _CAPTURA_DT_HR onward, so they
        /// stay null unless they are set through their properties.
        /// </summary>
        private string _FUNCAO_MENS,
            _TIPO_PEDIDO,
            _NUMPED_COMPRADOR,
            _NUMPED_SISTEMA_EMISSAO,
            _DTHR_EMISSAO_PED,
            _DTHR_INI_ENTREGA,
            _DTHR_FIM_ENTREGA,
            _NUM_CONTRATO,
            _LISTA_PRECO,
            _EAN_LOCALIZA_FORNECEDOR,
            _EAN_LOCALIZA_COMPRADOR,
            _EAN_LOCALIZA_COBFATURA,
            _EAN_LOCALIZA_ENTREGA,
            _CNPJ_FORNECEDOR,
            _CNPJ_COMPRADOR,
            _CNPJ_LOCAL_COBFATURA,
            _CNPJ_LOCAL_ENTREGA,
            _TIPO_COD_TRANSPORTADORA,
            _COD_TRANSPORTADORA,
            _NOME_TRANSPORTADORA,
            _CONDICAO_ENTREGA,
            _CAPTURA_NOME_ARQ,
            _CAPTURA_DT_HR,
            _ATUALIZA_NOME_ARQ,
            _ATUALIZA_DT_HR,
            _INTEGRADO_UP;

        /// <summary>
        /// Each setter sets _Flag first. The value on the right is computed before the setter runs,
        /// so a Substring failure leaves _Flag at the previous field.
        /// </summary>
        public string TIPO_REGISTRO { get { return _TIPO_REGISTRO; } set { _Flag = "TIPO_REGISTRO"; _TIPO_REGISTRO = value; } }
        public string FUNCAO_MENS { get { return _FUNCAO_MENS; } set { _Flag = "FUNCAO_MENS"; _FUNCAO_MENS = value; } }
        public string TIPO_PEDIDO { get { return _TIPO_PEDIDO; } set { _Flag = "TIPO_PEDIDO"; _TIPO_PEDIDO = value; } }
        public string NUMPED_COMPRADOR { get { return _NUMPED_COMPRADOR; } set { _Flag = "NUMPED_COMPRADOR"; _NUMPED_COMPRADOR = value; } }
        public string NUMPED_SISTEMA_EMISSAO { get { return _NUMPED_SISTEMA_EMISSAO; } set { _Flag = "NUMPED_SISTEMA_EMISSAO"; _NUMPED_SISTEMA_EMISSAO = value; } }
        public string DTHR_EMISSAO_PED { get { return _DTHR_EMISSAO_PED; } set { _Flag = "DTHR_EMISSAO_PED"; _DTHR_EMISSAO_PED = value; } }
        public string DTHR_INI_ENTREGA { get { return _DTHR_INI_ENTREGA; } set { _Flag = "DTHR_INI_ENTREGA"; _DTHR_INI_ENTREGA = value; } }
        public string DTHR_FIM_ENTREGA { get { return _DTHR_FIM_ENTREGA; } set { _Flag = "DTHR_FIM_ENTREGA"; _DTHR_FIM_ENTREGA = value; } }
        public string NUM_CONTRATO { get { return _NUM_CONTRATO; } set { _Flag = "NUM_CONTRATO"; _NUM_CONTRATO = value; } }
        public string LISTA_PRECO { get { return _LISTA_PRECO; } set { _Flag = "LISTA_PRECO"; _LISTA_PRECO = value; } }
        public string EAN_LOCALIZA_FORNECEDOR { get { return _EAN_LOCALIZA_FORNECEDOR; } set { _Flag = "EAN_LOCALIZA_FORNECEDOR"; _EAN_LOCALIZA_FORNECEDOR = value; } }
        public string EAN_LOCALIZA_COMPRADOR { get { return _EAN_LOCALIZA_COMPRADOR; } set { _Flag = "EAN_LOCALIZA_COMPRADOR"; _EAN_LOCALIZA_COMPRADOR = value; } }
        public string EAN_LOCALIZA_COBFATURA { get { return _EAN_LOCALIZA_COBFATURA; } set { _Flag = "EAN_LOCALIZA_COBFATURA"; _EAN_LOCALIZA_COBFATURA = value; } }
        public string EAN_LOCALIZA_ENTREGA { get { return _EAN_LOCALIZA_ENTREGA; } set { _Flag = "EAN_LOCALIZA_ENTREGA"; _EAN_LOCALIZA_ENTREGA = value; } }
        public string CNPJ_FORNECEDOR { get { return _CNPJ_FORNECEDOR; } set { _Flag = "CNPJ_FORNECEDOR"; _CNPJ_FORNECEDOR = value; } }
        public string CNPJ_COMPRADOR { get { return _CNPJ_COMPRADOR; } set { _Flag = "CNPJ_COMPRADOR"; _CNPJ_COMPRADOR = value; } }
        public string CNPJ_LOCAL_COBFATURA { get { return _CNPJ_LOCAL_COBFATURA; } set { _Flag = "CNPJ_LOCAL_COBFATURA"; _CNPJ_LOCAL_COBFATURA = value; } }
        public string CNPJ_LOCAL_ENTREGA { get { return _CNPJ_LOCAL_ENTREGA; } set { _Flag = "CNPJ_LOCAL_ENTREGA"; _CNPJ_LOCAL_ENTREGA = value; } }
        public string TIPO_COD_TRANSPORTADORA { get { return _TIPO_COD_TRANSPORTADORA; } set { _Flag = "TIPO_COD_TRANSPORTADORA"; _TIPO_COD_TRANSPORTADORA = value; } }
        public string COD_TRANSPORTADORA { get { return _COD_TRANSPORTADORA; } set { _Flag = "COD_TRANSPORTADORA"; _COD_TRANSPORTADORA = value; } }
        public string NOME_TRANSPORTADORA { get { return _NOME_TRANSPORTADORA; } set { _Flag = "NOME_TRANSPORTADORA"; _NOME_TRANSPORTADORA = value; } }
        public string CONDICAO_ENTREGA { get { return _CONDICAO_ENTREGA; } set { _Flag = "CONDICAO_ENTREGA"; _CONDICAO_ENTREGA = value; } }
        public string CAPTURA_NOME_ARQ { get { return _CAPTURA_NOME_ARQ; } set { _Flag = "CAPTURA_NOME_ARQ"; _CAPTURA_NOME_ARQ = value; } }
        public string CAPTURA_DT_HR { get { return _CAPTURA_DT_HR; } set { _Flag = "CAPTURA_DT_HR"; _CAPTURA_DT_HR = value; } }
        public string ATUALIZA_NOME_ARQ { get { return _ATUALIZA_NOME_ARQ; } set { _Flag = "ATUALIZA_NOME_ARQ"; _ATUALIZA_NOME_ARQ = value; } }
        public string ATUALIZA_DT_HR { get { return _ATUALIZA_DT_HR; } set { _Flag = "ATUALIZA_DT_HR"; _ATUALIZA_DT_HR = value; } }
        public string INTEGRADO_UP { get { return _INTEGRADO_UP; } set { _Flag = "INTEGRADO_UP"; _INTEGRADO_UP = value; } }

        /// <summary>
        /// The name of the last property assigned. It is used only to say which field was reached
        /// when parsing fails.
        /// </summary>
        string _Flag = "";

        /// <summary>
        /// Leaves every field null, for filling through the properties.
        /// </summary>
        public Reg01Cabecalho()
        {

        }
        /// <summary>
        /// The line must be at least 272 characters long. Each field starts where the previous one
        /// ends: 0+2, 2+3, 5+3, 8+20, and so on up to 269+3 = 272. A 250-character line fails on
        /// NOME_TRANSPORTADORA, because 239 + 30 = 269 &gt; 250, and the message names
        /// COD_TRANSPORTADORA.
        /// </summary>
        public Reg01Cabecalho(string NomeArq, string LinhaReg)
        {
            
            try
            {
                // Trim turns a field of spaces into "". This matters for TIPO_PEDIDO, which
                // RetornaCodTipoMovto compares exactly against "000"–"006".
                TIPO_REGISTRO = LinhaReg.Substring(0, 2).Trim();
                FUNCAO_MENS = LinhaReg.Substring(2, 3).Trim();
                TIPO_PEDIDO = LinhaReg.Substring(5, 3).Trim();
                NUMPED_COMPRADOR = LinhaReg.Substring(8, 20).Trim();
                NUMPED_SISTEMA_EMISSAO = LinhaReg.Substring(28, 20).Trim();
                DTHR_EMISSAO_PED = LinhaReg.Substring(48, 12).Trim();
                DTHR_INI_ENTREGA = LinhaReg.Substring(60, 12).Trim();
                DTHR_FIM_ENTREGA = LinhaReg.Substring(72, 12).Trim();
                NUM_CONTRATO = LinhaReg.Substring(84, 15).Trim();
                LISTA_PRECO = LinhaReg.Substring(99, 15).Trim();
                EAN_LOCALIZA_FORNECEDOR = LinhaReg.Substring(114, 13).Trim();
                EAN_LOCALIZA_COMPRADOR = LinhaReg.Substring(127, 13).Trim();
                EAN_LOCALIZA_COBFATURA = LinhaReg.Substring(140, 13).Trim();
                EAN_LOCALIZA_ENTREGA = LinhaReg.Substring(153, 13).Trim();
                CNPJ_FORNECEDOR = LinhaReg.Substring(166, 14).Trim();
                CNPJ_COMPRADOR = LinhaReg.Substring(180, 14).Trim();
                CNPJ_LOCAL_COBFATURA = LinhaReg.Substring(194, 14).Trim();
                CNPJ_LOCAL_ENTREGA = LinhaReg.Substring(208, 14).Trim();
                TIPO_COD_TRANSPORTADORA = LinhaReg.Substring(222, 3).Trim();
                COD_TRANSPORTADORA = LinhaReg.Substring(225, 14).Trim();
                NOME_TRANSPORTADORA = LinhaReg.Substring(239, 30).Trim();
                CONDICAO_ENTREGA = LinhaReg.Substring(269, 3).Trim();
                // Stores the path string exactly as the caller passed it. ExecutaLeituraDir passes
                // the path returned by the directory enumeration.
                CAPTURA_NOME_ARQ = NomeArq;
            }
            catch (Exception ex)
            {
                // Wraps any failure in an exception that names the record type and the last field
                // assigned. Because of that, ExecutaLeituraArq rejects the whole file.
                throw new Exception("Erro: leitura do registro 01 - Cabeçalho falhou. Msg. Orig.(" + _Flag + "): " + ex.Message);
            }
        }
    }
}
