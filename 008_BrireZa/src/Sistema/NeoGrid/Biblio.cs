/*
 * Reads order files from a configured directory and turns each into groups of parsed records, one
 * group per header line. ExecutaLeituraDir finds the files and opens each one. ExecutaLeituraArq
 * reads the lines, starts a new group at every "01" line, and files each detail line under a key
 * made from its record type and a running counter. It then hands the numbered groups to
 * NeoGridPedido.ProcessaLeituraArq and renames the file to ".CAP". ValidadorPedidoNeoGrid and
 * RetornaDecimalNeoGrid are helpers for checking an order and for decoding implied-decimal
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using CAD_MSSQL;
using CSB;
using BrireZa.Servico;

namespace BrireZa.Sistema.NeoGrid
{
    public class Biblio
    {
        /// <summary>
        /// Gives the running number of a record within a run of the same type. It restarts at 1
        /// whenever the type differs from the previous line's type and otherwise adds one. For the
        /// sequence 01, 02, 02, 03, 04, 04 it returns 1, 2, 1, 1, 2 for the detail lines.
        /// </summary>
        public static int RetornaContMultRegistros(string RegAtual, string RegAnt, int VarCont)
        {
            if (RegAnt != RegAtual)
                VarCont = 1;
            else
                VarCont++;


            return VarCont;
        }

        /// <summary>
        /// Turns a zero-padded digit string with Precisao implied decimals into a decimal. For
        /// example, "00012345" with Precisao 2 trims to "12345", needs no padding, and gets a comma
        /// at 5 - 2 = 3, giving "123,45". That string is then parsed under the current culture.
        /// </summary>
        public static decimal RetornaDecimalNeoGrid(string toDecimal, int Precisao)
        {
            decimal decimaltmp;

            decimaltmp = 0;
            try
            {
                toDecimal = toDecimal.TrimStart('0');
                // A string made only of zeros, or an empty one, trims to nothing and is parsed as
                // "0".
                if (toDecimal == "")
                    toDecimal = "0";
                else
                {
                    // Zeros put back up to one integer digit, so "7" with Precisao 2 gives "0,07".
                    toDecimal = toDecimal.PadLeft(Precisao + 1, '0');
                    toDecimal = toDecimal.Insert(toDecimal.Length - Precisao, ",");
                }

                return decimaltmp = decimal.Parse(toDecimal);
            }
            catch (Exception)
            {
                // Any failure returns 0, so a malformed field cannot be told apart from a true
                // zero. This includes a null input failing in TrimStart and a string the parser
                // rejects.
                decimaltmp = 0;
                return decimaltmp;
            }
        }
        /// <summary>
        /// Runs every check instead of stopping at the first failure. Each problem appends one
        /// sentence to sMsg, and the method returns false if any check failed. sMsg stays empty
        /// only when all checks pass. Order fields are read by column position (1, 4 and 5), and
        /// item fields by positions 12, 13 and 15 of the first table in Itens.
        /// </summary>
        public static Boolean ValidadorPedidoNeoGrid(int ID_JOB, DataRow Ped, DataSet Itens, int COD_CLI, int CPG, int COD_FIL, int TIPO_MOVTO, string COD_LSTPRC, NeoGridConfig conf, out string sMsg)
        {
            Boolean bRet = true;

            sMsg = "";

            // A zero client, payment term, branch or movement type, or an empty price list, counts
            // as "not found".
            if (COD_CLI == 0)
            {
                sMsg = sMsg + "Cliente CNPJ " + Ped[5].ToString() + " não encontrado/cadastrado no DraveLio! ";
                bRet = false;
            }

            if (CPG == 0)
            {
                sMsg = sMsg + "Condição de Pagamento do Cliente " + Ped[5].ToString() + " não encontrada/cadastrada no DraveLio! ";
                bRet = false;
            }

            if (COD_FIL == 0)
            {
                sMsg = sMsg + "Filial " + Ped[4].ToString() + " não encontrada/cadastrada no DraveLio! ";
                bRet = false;
            }

            if (TIPO_MOVTO == 0)
            {
                sMsg = sMsg + "Tipo de Movimento para Tipo de Pedido " + Ped[4].ToString() + " não configurado no DraveLio! ";
                bRet = false;
            }
            else
            {
                // The movement type is loaded only when it is nonzero, because a zero has already
                // been reported. An inactive type ("N") fails the order as well.
                TipoMovimento tm = new TipoMovimento(conf.COD_EMP, TIPO_MOVTO);
                if (tm.ATIVO == "N")
                {
                    sMsg = sMsg + "Tipo de Movimento " + tm.COD_TIPO_OP.ToString() + "-" + tm.DESCRICAO + " está inativo no DraveLio! ";
                    bRet = false;
                }
            }

            if (COD_LSTPRC == "")
            {
                sMsg = sMsg + "Lista de Preço do pedido de Venda " + Ped[1].ToString() + " não encontrada/cadastrada no DraveLio! ";
                bRet = false;
            }


            foreach (DataRow Item in Itens.Tables[0].Rows)
            {

                // A product code of "0" from the EAN lookup means the product is not registered.
                if (Produtos.GetCodProdutoUpEAN(conf.COD_EMP, ID_JOB, Item[12].ToString()) == "0")
                {
                    sMsg = sMsg + "Produto " + Item[12].ToString() + "-" + Item[13].ToString() + " não encontrado/cadastrado no DraveLio! ";
                    bRet = false;
                }
                // An empty code from RetornaCodUnid means the unit is unknown or has no target
                // unit configured.
                if (NeoGridConfig.RetornaCodUnid(ID_JOB, conf.COD_EMP, Item[15].ToString(), conf) == "")
                {
                    sMsg = sMsg + "Configuração da Unidade de Medida " + Item[15].ToString() + " não encontrada/cadastrada no DraveLio! ";
                    bRet = false;
                }
            }
            return bRet;
        }
        /// <summary>
        /// Scans PATH_LEITURA_ARQ and processes each matching file on its own. A failure on one
        /// file is logged and the loop goes on to the next file. A missing directory is not logged
        /// here; it is thrown to the caller.
        /// </summary>
        public static void ExecutaLeituraDir(int COD_EMP, int ID_JOB, NeoGridConfig configNG)
        {
            if (Directory.Exists(configNG.PATH_LEITURA_ARQ))
            {

                try
                {
                    // The search pattern is PDR_BUSCA_ARQ and PDR_BUSCA_ARQ_EXTENSAO joined with
                    // no separator.
                    var dir = Directory.EnumerateFiles(configNG.PATH_LEITURA_ARQ, configNG.PDR_BUSCA_ARQ + configNG.PDR_BUSCA_ARQ_EXTENSAO);
                    if (dir.Count() > 0)
                    {
                        foreach (string d in dir)
                        {
                            try
                            {
                                StreamReader ArqNeoGrid = new StreamReader(d);
                                ExecutaLeituraArq(COD_EMP, ID_JOB, ArqNeoGrid, d, configNG);
                            }
                            catch (Exception ex)
                            {
                                // Such an error entry has type "E", a duration of "0" and no
                                // ID_PDA. The file keeps its name because the rename happens only
                                // on success, so the next scan finds it again.
                                JobLog Log = new JobLog();
                                Log.ID_JOB = ID_JOB;
                                Log.ID_PDA = null;
                                Log.TEMPO_DURACAO = "0";
                                Log.TEXTO_LOG = "Erro: Não foi possível ler/abrir arquivo " + d + " para processar integração Pedido NeoGrid. Msg. Orig.: " + ex.Message;
                                Log.TIPO = "E";
                                Log.Inserir();
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    JobLog Log = new JobLog();
                    Log.ID_JOB = ID_JOB;
                    Log.ID_PDA = null;
                    Log.TEMPO_DURACAO = "0";
                    Log.TEXTO_LOG = "Erro: no processo de busca de arquivos no diretório configurado para captura de arquivos de pedido neogrid. Msg. Orig.: " + ex.Message;
                    Log.TIPO = "E";
                    Log.Inserir();
                }
            }
            else
            {
                throw new Exception("Erro: Diretório informado na configuração de Integração NeoGrid não existe!");
            }

        }
        /// <summary>
        /// Groups the lines under their header and keys each group by a count starting at 1. Inside
        /// a group, the header is keyed "01", the summary "09", and each 02/03/04 line its type
        /// plus "_" plus the formatted counter. The 02/03/04 records also receive the current
        /// header's order type, order number and both CNPJs. The reader is closed on both success
        /// and failure.
        /// </summary>
        public static void ExecutaLeituraArq(int COD_EMP, int ID_JOB, StreamReader ArqNeoGrid, string NomeArq, NeoGridConfig configNG)
        {
            string linha;
            string anterior = "";
            int cont = 0;
            int contSec = 0;
            Dictionary<int, Dictionary<string, object>> PedNeoGrid = new Dictionary<int, Dictionary<string, object>>();
            Dictionary<string, object> GrupoReg = new Dictionary<string, object>();

            Reg01Cabecalho Reg01 = null;
            Reg02Pagamento Reg02 = null;
            Reg03DescEncargos Reg03 = null;
            Reg04Item Reg04 = null;
            Reg09Sumario Reg09 = null;
            bool bErro = false;

            try
            {
                while ((linha = ArqNeoGrid.ReadLine()) != null)
                {
                    // A line shorter than two characters makes Substring throw, and that rejects
                    // the whole file. Lines with any other prefix are skipped.
                    if (linha.Substring(0, 2) == "01")
                    {
                        // A new header closes the group being built, so each group holds exactly
                        // one "01" entry.
                        if (GrupoReg.Count > 0)
                        {
                            cont++;
                            PedNeoGrid.Add(cont, GrupoReg);
                            GrupoReg = new Dictionary<string, object>();
                        }
                        Reg01 = new Reg01Cabecalho(NomeArq, linha);
                        GrupoReg.Add("01", Reg01);
                        anterior = "01";
                    }
                    else if (linha.Substring(0, 2) == "02")
                    {
                        // contSec is shared by the 02, 03 and 04 types. A type that comes back
                        // after another type restarts at 1, repeating a key such as "04_00001".
                        // Dictionary.Add then throws, so records of one type must be contiguous
                        // within a group. A detail line before any header fails on the null Reg01.
                        contSec = Biblio.RetornaContMultRegistros("02", anterior, contSec);
                        Reg02 = new Reg02Pagamento(contSec, Reg01.TIPO_PEDIDO, Reg01.NUMPED_COMPRADOR, Reg01.CNPJ_FORNECEDOR, Reg01.CNPJ_COMPRADOR, linha);
                        GrupoReg.Add("02_" + Formatar.StrZero(contSec.ToString(),5), Reg02);
                        anterior = "02";
                    }
                    else if (linha.Substring(0, 2) == "03")
                    {
                        contSec = Biblio.RetornaContMultRegistros("03", anterior, contSec);
                        Reg03 = new Reg03DescEncargos(Reg01.TIPO_PEDIDO, Reg01.NUMPED_COMPRADOR, Reg01.CNPJ_FORNECEDOR, Reg01.CNPJ_COMPRADOR, linha);
                        GrupoReg.Add("03_" + Formatar.StrZero(contSec.ToString(), 5), Reg03);
                        anterior = "03";
                    }
                    else if (linha.Substring(0, 2) == "04")
                    {
                        contSec = Biblio.RetornaContMultRegistros("04", anterior, contSec);
                        Reg04 = new Reg04Item(Reg01.TIPO_PEDIDO, Reg01.NUMPED_COMPRADOR, Reg01.CNPJ_FORNECEDOR, Reg01.CNPJ_COMPRADOR, linha);
                        GrupoReg.Add("04_" + Formatar.StrZero(contSec.ToString(), 5), Reg04);
                        anterior = "04";
                    }
                    else if (linha.Substring(0, 2) == "09")
                    {
                        // Only one summary per group is possible, because a second "09" repeats
                        // the key and throws.
                        Reg09 = new Reg09Sumario(Reg01.TIPO_PEDIDO, Reg01.NUMPED_COMPRADOR, Reg01.CNPJ_FORNECEDOR, Reg01.CNPJ_COMPRADOR, linha);
                        GrupoReg.Add("09", Reg09);
                        anterior = "09";
                    }
                }
                // The last group is added here because no later header flushes it. A file with no
                // header still yields one empty group under key 1.
                if (PedNeoGrid.Count == 0 || GrupoReg.Count > 0)
                {
                    cont++;
                    PedNeoGrid.Add(cont, GrupoReg);
                }
               
                NeoGridPedido.ProcessaLeituraArq(COD_EMP, ID_JOB, NomeArq, PedNeoGrid, configNG, out bErro);

                // The reader is closed first, so the file is no longer held open when it is
                // renamed. The ".CAP" extension keeps it out of later scans as long as the
                // configured pattern does not match that extension.
                ArqNeoGrid.Close();
                System.IO.File.Move(NomeArq, Path.ChangeExtension(NomeArq, ".CAP") );

            }
            catch (Exception ex)
            {
                // Any error is wrapped with the file name, and the file is left unrenamed.
                ArqNeoGrid.Close();
                throw new Exception("Não foi possível executar leitura no arquivo " + NomeArq + ". Msg. Orig.:" + ex.Message);
            }
        }


    }
}
