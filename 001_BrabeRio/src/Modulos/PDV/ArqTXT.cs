using System;
using CAD_MSSQL;
using BrireZa.Servico;
using System.Data;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace BrabeRio.Modulos.PDV
{
    /// <summary>
    /// Builds the fixed-width data file for each checkout register from several record types, one
    /// text block per type.
    /// </summary>
    public class ArqTXT
    {
        //regras
        //Regra1: criar linha dinamicamente com base no field schema pois se houver alteração de campos auto reflete no layout do arquivo
        //Regra2: prefixo de registro vamos tentar dinamizar na medida do possível
               
        public static string LinhaArqTxtPDV(string pPrefixo, IDataReader pDataReader, out string pMsg)
        {
            DataTable dtSchema;
            StringBuilder LinhaTXT = new StringBuilder();
            
            pMsg = "";

            // Each row read becomes one line of the block. With no rows an empty string is returned.
            while (pDataReader.Read())
            {
                dtSchema = pDataReader.GetSchemaTable();
                if (LinhaTXT.Length > 0)
                    LinhaTXT.AppendLine();
                
                try
                {
                    //Coloca prefixo no inicio da linha
                    LinhaTXT.Append(pPrefixo.PadRight(4, ' '));
                
                    foreach (DataRow dtRow in dtSchema.Rows)
                    {                        
                        #region Decimal Data Type

                        if (dtRow["DataTypeName"].ToString() == "decimal")
                        {
                            LinhaTXT.Append(pDataReader[dtRow["ColumnName"].ToString()].ToString().PadRight(int.Parse(dtRow["NumericPrecision"].ToString()) + 1 + 1, ' '));
                        }
                        #endregion Decimal Data Type

                        #region Int Data Type

                        else if (dtRow["DataTypeName"].ToString() == "int")
                        {
                            // A null int is written as "0" so the field keeps its width.
                            if (!string.IsNullOrEmpty(pDataReader[dtRow["ColumnName"].ToString()].ToString()))
                                LinhaTXT.Append(pDataReader[dtRow["ColumnName"].ToString()].ToString().PadRight(int.Parse(dtRow["NumericPrecision"].ToString()) + 1, ' '));
                            else
                                LinhaTXT.Append((0).ToString().PadRight(int.Parse(dtRow["NumericPrecision"].ToString()) + 1, ' '));
                        }
                        
                        #endregion Int Data Type
                        
                        else
                        {
                            //Verifica o tamanho do campo na Base de Dados - campo var char                                            
                            LinhaTXT.Append(pDataReader[dtRow["ColumnName"].ToString()].ToString().PadRight(int.Parse(dtRow["ColumnSize"].ToString()) + 1, ' '));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The message expects COD_USUARIO and NOME columns; if the reader lacks them,
                    // this throws out of the catch.
                    pMsg += "Erro ao gerar registro para Usuário do Caixa " + pDataReader["COD_USUARIO"].ToString()+ " - " + pDataReader["NOME"].ToString().Trim() + ". Msg. Orig.: " + ex.Message;
                }
            }           

            return LinhaTXT.ToString();
        }

        public class Escrever
        {
            /// <summary>
            /// Record types are written in the order they are added to the list. Messages from each
            /// step are joined into sMsg. Any exception returns false with sMsg left empty.
            /// </summary>
            public bool Executar(int pCOD_EMP, int pCOD_CAIXA, string pPATH_CAIXA, string pNOME_ARQ, out string sMsg)
            {
                string xMsg = "";
                string sMsgT = "";
                sMsg = "";                

                IList<string> ListaAqrT = new List<string>();
                
                try
                {
                    ListaAqrT.Add(Produto.Executar(pCOD_EMP, pCOD_CAIXA, out sMsgT));
                    xMsg += sMsgT;

                    ListaAqrT.Add(Promocao.Executar(pCOD_EMP, pCOD_CAIXA, out sMsgT));
                    xMsg += sMsgT;

                    ListaAqrT.Add(Kit.Executar(pCOD_EMP, out sMsgT));
                    xMsg += sMsgT;

                    ListaAqrT.Add(Vendedor.Executar(pCOD_EMP, pCOD_CAIXA, out sMsgT));
                    xMsg += sMsgT;

                    ListaAqrT.Add(FormaPagamento.Executar(pCOD_EMP, pCOD_CAIXA, out sMsgT));
                    xMsg += sMsgT;

                    ListaAqrT.Add(UsuariosCaixa.Executar(pCOD_EMP, pCOD_CAIXA, out sMsgT));
                    xMsg += sMsgT;

                    ListaAqrT.Add(ControleSangria.Executar(pCOD_EMP, pCOD_CAIXA, out sMsgT));
                    xMsg += sMsgT;

                    ListaAqrT.Add(KitPromocional.Executar(pCOD_EMP, pCOD_CAIXA, out sMsgT));
                    xMsg += sMsgT;
                        
                    ListaAqrT.Add(ParamCaixa.Executar(pCOD_EMP, pCOD_CAIXA, out sMsgT));
                    xMsg += sMsgT;

                    //é necessario que o automatico crie a pasta antes de executar a rotina abaixo e que a job esteja parametrizada para compartilhar
                    //ou usar localhost, na necessidade avaliar inserir o comando de compartilhar na rotina!
                    GeraArquivoTXT(pCOD_CAIXA.ToString(), pPATH_CAIXA, pNOME_ARQ, ListaAqrT, out sMsgT);
                    xMsg += sMsgT;

                    sMsg = xMsg;
                    return true;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }

            /// <summary>
            /// An empty or null block is skipped, so a record type with no data leaves no blank
            /// line. Errors go to sMsg and are not thrown.
            /// </summary>
            private static void GeraArquivoTXT(string CAIXA, string diretorio, string arquivo, IList<string> conteudos, out string sMsg)
            {
                sMsg = "";                
                try
                {                    
                    //GeraArquivoTXT pois na primeira vez criará
                    using (FileStream fs = new FileStream(string.Format(@"{0}\{1}", diretorio, arquivo), FileMode.Create))
                    using (StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding("ISO-8859-1")))
                    {
                        foreach (string conteudo in conteudos)
                        {
                            //Salva a linha se ela não for vazia
                            if (!string.IsNullOrEmpty(conteudo))
                                sw.WriteLine(conteudo);
                        }                       
                    }
                }
                catch (Exception ex)
                {                    
                    sMsg = "Erro ao gerar arquivo para o caixa " + CAIXA + ". Msg. Orig.: " + ex.Message;
                }
            }
        }
    }
}
