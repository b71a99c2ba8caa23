using System;
using NFe_Util_2G;
using System.Data;
using System.Linq;
using CAD_MSSQL;

namespace BrabeRio.Modulos.NFe
{
    /// <summary>
    /// Helpers for building the electronic invoice: service selection, time-zone offsets, date
    /// rules and XML tag reading.
    /// </summary>
    public class Biblio
    {
        /// <summary>
        /// Maps a state code to the shared web-service code it uses; any other input, SVC codes
        /// included, is returned unchanged.
        /// </summary>
        public static string RetornaSiglaWS(string UF_EMISSAO)
        {
            //SVAN: MA, PA.
            string[] sStates_RSWS = { "MA", "PA" };

            //SVRS: AC, AL, AP, DF, ES, PB, PI, RJ, RN, RO, RR, SC, SE, TO.
            string[] sStates_SVRSWS = { "AC", "AL", "AP", "DF", "ES", "PB", "PI", "RJ", "RN", "RO", "RR", "SC", "SE", "TO" };

            if (sStates_RSWS.Contains(UF_EMISSAO))
                return "SVAN";

            if (sStates_SVRSWS.Contains(UF_EMISSAO))
                return "SVRS";

            return UF_EMISSAO;

        }


        /// <summary>
        /// Checks length only (8, 12, 13 or 14 characters), not the check digit; a null input
        /// throws.
        /// </summary>
        public static bool ValidaCodBarraGTIN(string COD_BARRAS)
        {
            if (COD_BARRAS.Length != 8 && COD_BARRAS.Length != 12 && COD_BARRAS.Length != 13 && COD_BARRAS.Length != 14)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Any error, including a connection failure, makes this return false, so it cannot be told
        /// apart from "no".
        /// </summary>
        public static bool VerifGeracaoICMSUFDest(int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF, int pNF_ITEM, int pCOD_PROD)
        {
            try
            {
                string sSql = "PRC_NFE_VERIF_GER_ICMSUFDEST";
                using (Conexao conn = new Conexao())
                {
                    Comando sql = new Comando(conn, sSql);
                    sql.AddParametro("@PCOD_EMP", pCOD_EMP);
                    sql.AddParametro("@PCOD_DIV", pCOD_DIV);
                    sql.AddParametro("@PNUM_NF", pNUM_NF);
                    sql.AddParametro("@PSERIE_NF", pSERIE_NF,3);
                    sql.AddParametro("@PNF_ITEM", pNF_ITEM);
                    sql.AddParametro("@PCOD_PROD", pCOD_PROD);

                    IDataReader dr = (IDataReader)sql.ExecutaStoredProc(CSB.ReturnType.IDataReader);
                    if (dr.Read())
                    {
                        if((string)CSB.Converter.DataReaderToVar(dr, "vBCUFDest", DbType.String) == "S")
                            return true;
                        else
                            return false;
                    }
                    else
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }
                
        /// <summary>
        /// Retorna a string referente ao UTC da UF menos 4 horas ou menos 3 horras de horario de verao para cada Estado de acordo com seu numero UF
        /// </summary>
        /// <param name="UF">Código da UF com 2 digitos</param>
        public static string GetUTC(string UF, DateTime dataHora)
        {
            // Lists are wrapped in dots and IndexOf > 0 is used, so a match at position 0 is
            // impossible and substrings such as "C.A" cannot match across entries.
            string StatesUTC1 = ".AC.AM.RR.RO.MT.MS.";
            string StatesUTC2 = ".AP.PA.MA.PI.TO.GO.CE.RN.PB.PE.AL.SE.BA.MG.ES.RJ.SP.PR.SC.RS.DF.";
            Boolean HorarioDeVerao = false;
            string UTC = "";

            // Codes "90", "91" and an empty code are treated as DF.
            if (UF == "90" || UF == "91" || UF == "")
                UF = "DF";

            HorarioDeVerao = IsHorarioDeVerao(UF, dataHora);

            // Example: "SP" is not in the first list and is in the second, giving -03:00, or
            // -02:00 in daylight time; an unknown code falls back to -03:00.
            if (StatesUTC1.IndexOf(UF) > 0)
            {
                UTC = "-04:00";

                if (HorarioDeVerao)
                    UTC = "-03:00";
            }
            else
            {
                if (StatesUTC2.IndexOf(UF) > 0)
                {
                    UTC = "-03:00";
                    if (IsHorarioDeVerao(UF, dataHora))
                        UTC = "-02:00";
                }
                else
                    UTC = "-03:00";
            }

            return UTC;
        }

        public static Boolean IsHorarioDeVerao(string UF, DateTime dataHora)
        {
            //REGIOES QUE TEM O HORARIO DE VERAO 
            string StatesHV = ".MT.MS.GO.MG.ES.RJ.SP.PR.SC.RS.DF.";

            //Obtendo dados da Data e Hora para interpretação
            int Dia = int.Parse(dataHora.ToString("dd"));
            int Mes = int.Parse(dataHora.ToString("MM"));
            int Ano = int.Parse(dataHora.ToString("yyyy"));

            int AnoParaInicio = Ano + 0;
            int AnoParaFIM = Ano + 0;

            // A season crosses the new year: for January to September the start is taken from the
            // previous October; from October the end is taken from the next February.
            if (Mes < 10)
                AnoParaInicio = Ano - 1;
            else
                AnoParaFIM = Ano + 1;

            //Define o retorno da função
            Boolean Retorno = false;

            //Obtem as datas de horario de verao do ano atual 
            if (GetInicioDoHorarioDeVerao(AnoParaInicio) <= dataHora && GetFimDoHorarioDeVerao(AnoParaFIM) >= dataHora && StatesHV.IndexOf(UF) > 0)
                Retorno = true;

            return Retorno;

        }

        public static DateTime GetInicioDoHorarioDeVerao(int ano)
        {
            return Biblio.GetTerceiroDomingoDoMes(ano, 10);
        }

        /// <summary>
        /// The loop always finds a Sunday within days 1 to 7, so the 1999 placeholder is never
        /// returned; adding 14 days gives the third Sunday.
        /// </summary>
        public static DateTime GetTerceiroDomingoDoMes(int ano, int mes)
        {
            int count;
            DateTime dt = Convert.ToDateTime("1999-01-01");

            //Encontrarei o primeiro domingo
            for (count = 1; count <= 7; count++)
            {
                dt = new DateTime(ano, mes, count);
                if (dt.DayOfWeek == DayOfWeek.Sunday)
                {
                    //Acréscimo de 14 dias para encontrar a terceria domingada
                    dt = new DateTime(ano, mes, count + 14);
                    break;
                }
            }

            return dt;
        }

        public static DateTime GetFimDoHorarioDeVerao(int ano)
        {
            System.DateTime dtMenosDoisDiasCarnaval = GetDataDoCarnaval(ano).AddDays(-2);
            System.DateTime dtFimDoHorarioDeVerao = GetTerceiroDomingoDoMes(ano, 2);

            // When the third Sunday of February falls two days before the carnival date, the end
            // moves one week later.
            if (dtMenosDoisDiasCarnaval == dtFimDoHorarioDeVerao) return dtFimDoHorarioDeVerao.AddDays(7);

            return dtFimDoHorarioDeVerao;
        }

        public static DateTime GetDataDoCarnaval(int ano)
        {

            return Biblio.GetDataDaPascoa(ano).AddDays(-47);

        }

        /// <summary>
        /// A fixed-constant Easter formula with A = 24 and B = 5; example: 2019 gives C=5, D=3,
        /// E=3, F=29, G=4, so April 24.
        /// </summary>
        public static DateTime GetDataDaPascoa(int ano)
        {

            // Regras para obter o domingo de páscoa para o ano em questão. 

            int A = 24;

            int B = 5;

            int C = ano % 19;

            int D = ano % 4;

            int E = ano % 7;

            int F = (19 * C + A) % 30;

            int G = (2 * D + 4 * E + 6 * F + B) % 7;

            int G1, G2;

            if (F + G > 9)
            {

                G1 = F + G - 9;

                G2 = 4;
            }
            else
            {

                G1 = F + G + 22;

                G2 = 3;
            }

            return new DateTime(ano, G2, G1);

        }

        /// <summary>
        /// Groups service return codes into contingency reasons; codes 107 and below, and gaps such
        /// as 5018 to 5100, get the unspecified message.
        /// </summary>
        public static string MotivoContingencia(int icStat)
        {
            /*
                5001	Falha na comunicação
                5002	Ocorreu uma falha desconhecida
                5006	Permissão negada na construção do socket
                5007	Endereço já em uso
                5008	Falha ao tentar conectar
                5009	Falha ao tentar escrever no stream
                5010	Falha ao tentar ler no stream
                5011	Falha de timeout na conexao com o WS
                5012	Falha no processo de validacao do certificado SSL do WS 

                5101	Falha no leitor do XML
                5102	Falha de parâmetros passados no construtor do NFe_XMLClasses
                5103	Falha ao gravar o XML de retorno no XMLTexto.xml para tratamento
                5104	Falha na biblioteca de tratamento do XML com a SEFAZ, contacte o desenvolvedor
                5105	Falha por erro no driver de conexão SSL

                5201	Falha ao recuperar a URL do WS-Endereço
                5202	Falha ao ler o WS-Endereço.xml, contate o desenvolvedor
                5203	Falha parâmetro CUF sem valor, contate o desenvovedor
                5204	Falha parâmetro CodVal sem valor, contate o desenvolvedor
                5205	Falha parâmetro Ambiente sem valor, contate o desenvolvedor
                5206	Falha parâmetro UF sem valor, contate o desenvolvedor
                5207	Falha parâmetro Servico sem valor, contate o desenvovedor
                5208	Falha parâmetro UrlWS sem valor, contate o desenvolvedor 
                5209	Chave sem Endereco Exemplo: https://contingencia.nfe.fazenda.sp.gov.br/ws/nferecepcao2.asmx
                5210	Falha parâmetro cUFWSaux sem valor, contate o desenvolvedor

                106	    Versao do XML incorreta
                108	    WS fora de operacao
                113	    SVC em processo de desativação - Inoperante
                114	    SVC - Desabilitado
                999	    Rejeicao: Erro nao catalogado */

            if (icStat >= 5001 && icStat <= 5017)
                return "Falha na tentativa de consumir o WS (problema de conexão/rede)";
            else if (icStat >= 5101 && icStat <= 5105)
                return "Falha no tratamento do XML de resposta do WS (problema na resposta do WS)";
            else if (icStat >= 5201 && icStat <= 5206)
                return "Falha na recuperação da URL do WS desejado (problema no arquivo de configuração da URL)";
            else if (icStat >= 5207 && icStat <= 5210)
                return "Falha no tratamento dos pârametros da chamada da DLL";

            else if (icStat >= 108 && icStat <= 999)
                return "Falha por Rejeição de tentativa de consumir o WS"; //web service fora de operacao ou versão do XML incorreta
            else
                return "Falha não especificada, tente novamente";

        }


        /// <summary>
        /// Takes the text between the first opening tag and the first closing tag; a missing tag
        /// makes the indexes invalid and Substring throws.
        /// </summary>
        public static string ObtemValueTagXML(string sXML, string NomeTag)
        {
            int pos0 = sXML.IndexOf("<" + NomeTag + ">") + ("<" + NomeTag + ">").Length;
            int tam = (sXML.IndexOf("</" + NomeTag + ">") - pos0);
            return sXML.Substring(pos0, tam);
        }



    }
}
