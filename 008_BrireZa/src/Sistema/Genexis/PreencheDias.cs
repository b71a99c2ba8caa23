/*
 * Builds a calendar of the current month as a list of 31 Dia entries, one for each day number from
 * 1 to 31. For each day that exists in the month, Dia calls a stored procedure for the weekday
 * name, turns it into a Portuguese name and marks whether the day falls in an even or odd week of
 * the year. Days past the month's length are marked invalid and do not touch the database. The
 * constructor then numbers the weeks of the month, starting a new week at each Sunday. Any error
 * is raised again as a new Exception with its message added.
 */
using System;
using System.Collections.Generic;
using CAD_MSSQL;
using System.Data;
using System.Globalization;

namespace BrireZa.Sistema.Genexis
{
    public class PreencheDias
    {
        #region Atributos

        /// <summary>
        /// After a successful construction this list always has 31 entries, and the entry at index
        /// i-1 is day i.
        /// </summary>
        public List<Dia> _Dias;

        public PreencheDias()
        {
            String erroMetodo = "";
            try
            {
                //trata primeiro o mês
                string Mes = DateTime.Now.ToString("MM");
                string Ano = DateTime.Now.ToString("yyyy");

                _Dias = new List<Dia>();

                //Ajusta a data atual.
                DateTime _data = DateTime.Now;
                // The day count is passed to Dia as a string, and Dia converts it back to compare
                // it with each day number.
                String DiasMes = DateTime.DaysInMonth(_data.Year, _data.Month).ToString(); //Retorna a quantidade de Dias do mês atual.

                //Aqui preenche os dias da semana para todos os dias do mes
                int Qtd = 31;
                int DiaSemMes = 1; //seta a semana do mes iniciando no 1

                // Week numbering: if day 1 is a Wednesday, days 1 to 4 are week 1 and Sunday the
                // 5th starts week 2. If day 1 is a Sunday, it stays in week 1 and Sunday the 8th
                // starts week 2. Invalid days keep the last number.
                for (int i = 1; i <= Qtd; i++)
                {
                    Dia newDia = new Dia(i, DiasMes, Mes, Ano);

                    if (i == 1 && newDia.DIA_SEMANA == "DOMINGO")
                        newDia.DIA_SEMANA_MES = DiaSemMes;
                    else
                    {
                        if (newDia.DIA_SEMANA == "DOMINGO")
                            DiaSemMes++;

                        newDia.DIA_SEMANA_MES = DiaSemMes;
                    }


                    _Dias.Add(newDia);
                }
            }
            catch (Exception ex)
            {
                // The error is passed on to the caller, so no plan is built from a partial month.
                erroMetodo += "Erro ao processar dados do mês! Msg. Orig.:" + ex.Message;
                throw new Exception(erroMetodo);
            }
        }
        #endregion Atributos

        #region Classes

        /// <summary>
        /// Holds one day of the month. Its constructor either fills it from the database or marks
        /// it as a day that does not exist.
        /// </summary>
        public class Dia
        {
            private int _DIA;
            private string _DIA_SEMANA;
            private int _SEMANA_PAR_IMPAR;
            private string _VISITA;
            private string _DIA_VALIDO;
            private int _DIA_SEMANA_MES;

            public int DIA
            {
                get { return _DIA; }
                set { _DIA = value; }
            }

            public string DIA_SEMANA
            {
                get { return _DIA_SEMANA; }
                set { _DIA_SEMANA = value; }
            }

            public int SEMANA_PAR_IMPAR
            {
                get { return _SEMANA_PAR_IMPAR; }
                set { _SEMANA_PAR_IMPAR = value; }
            }

            public string VISITA
            {
                get { return _VISITA; }
                set { _VISITA = value; }
            }

            public string DIA_VALIDO
            {
                get { return _DIA_VALIDO; }
                set { _DIA_VALIDO = value; }
            }

            public int DIA_SEMANA_MES
            {
                get { return _DIA_SEMANA_MES; }
                set { _DIA_SEMANA_MES = value; }
            }
            //Método para alimentar as caracteristicas do Dia
            public Dia(int Cont, string QtdDias, string sMes, string sAno)
            {
                String erroMetodo = "";
                try
                {
                    //Validar se o valor do dia do mês existe,acima do dia 28 
                    //que seja válido
                    if (Cont <= Convert.ToInt32(QtdDias))
                    {
                        //Chama a procedure que irá trazer os detalhes do dia desejado.
                        using (Conexao _Conn = new Conexao())
                        {
                            // The procedure's rows give the weekday name in NOME, and the last row
                            // read wins. With no rows the name stays "", so DIA_SEMANA ends up
                            // empty.
                            Comando _Cmd = new Comando(_Conn, "SP_ERP_CONS_DIA_MES_ANO_DANONE");

                            _Cmd.AddParametro("@PDIA", Cont);
                            _Cmd.AddParametro("@PMES", Convert.ToInt32(sMes));
                            _Cmd.AddParametro("@PANO", Convert.ToInt32(sAno));

                            DataSet _Ds = (DataSet)_Cmd.ExecutaStoredProc(CSB.ReturnType.DataSet);

                            int _SEMANA_PAR_IMPAR;
                            string sDia = "";
                            string soDia = "";
                            string _NomeDia = "";

                            DateTime _data;
                            CultureInfo _ciBrasil = new CultureInfo("PT-BR");
                            int _semanaAno;
                            int _numeroSemana;

                            foreach (DataRow _Row in _Ds.Tables[0].Rows)
                            {
                                _NomeDia = _Row["NOME"].ToString();
                            }

                            // Only the seven English day names are mapped. Any other value leaves
                            // DIA_SEMANA empty, and the week count in PreencheDias only looks for
                            // "DOMINGO".
                            if (_NomeDia == "Monday")
                                sDia = "SEGUNDA-FEIRA";
                            else if (_NomeDia == "Tuesday")
                                sDia = "TERÇA-FEIRA";
                            else if (_NomeDia == "Wednesday")
                                sDia = "QUARTA-FEIRA";
                            else if (_NomeDia == "Thursday")
                                sDia = "QUINTA-FEIRA";
                            else if (_NomeDia == "Friday")
                                sDia = "SEXTA-FEIRA";
                            else if (_NomeDia == "Saturday")
                                sDia = "SÁBADO";
                            else if (_NomeDia == "Sunday")
                                sDia = "DOMINGO";

                            // The date is rebuilt as a dd/MM/yyyy string from today's month and
                            // year, not from sMes and sAno. It is parsed with the pt-BR culture.
                            if (Cont < 10)
                                soDia = "0" + Cont.ToString();
                            else
                                soDia = Convert.ToString(Cont);

                            _data = Convert.ToDateTime(soDia + "/" + DateTime.Now.ToString("MM") + "/" +
                                DateTime.Now.ToString("yyyy"), _ciBrasil);

                            // Weeks start on Sunday and the first week of the year is the first
                            // one with at least four days in the year, so days in early January
                            // can fall in week 52 or 53. An even week gives 0 and an odd week
                            // gives 1, so week 14 gives 0.
                            _semanaAno = _ciBrasil.Calendar.GetWeekOfYear(_data, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Sunday);

                            _numeroSemana = _semanaAno;

                            // o número é divisível por 2
                            if (_numeroSemana % 2 == 0)
                                _SEMANA_PAR_IMPAR = 0; // Semana PAR
                            else
                                _SEMANA_PAR_IMPAR = 1; // Semana IMPAR


                            this.DIA = Cont;
                            this.DIA_SEMANA = sDia;
                            this.SEMANA_PAR_IMPAR = _SEMANA_PAR_IMPAR;
                            // Every valid day starts with VISITA "N" and DIA_VALIDO "S".
                            this.VISITA = "N";
                            this.DIA_VALIDO = "S";
                        }
                    }
                    else
                    {
                        // Reached for day numbers past the month's length, such as 30 and 31 in
                        // February. No database call is made for these days.
                        this.DIA = Cont;
                        this.DIA_SEMANA = "";
                        this.SEMANA_PAR_IMPAR = 0;
                        this.VISITA = "N";
                        this.DIA_VALIDO = "N";
                    }
                }
                catch (Exception ex)
                {
                    // The error is passed on, so a day is never left with default values.
                    erroMetodo += "Erro ao alimentar dados correspondente ao mês! Msg. Orig.:" + ex.Message;
                    throw new Exception(erroMetodo);
                }
            }
                
        }
        #endregion Classes

    }
}
