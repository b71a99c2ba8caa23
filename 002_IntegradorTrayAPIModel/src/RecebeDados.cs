using CAD_MSSQL;
using System;
using System.Collections.Generic;
using System.Data;
using CSB;
using Integrador_TrayAPI.Model.Configuracao;

namespace Integrador_TrayAPI.Model
{
    public class RecebeDados
    {
        private String _API_HOST;
		private int _DIV;
		private string _LIST_PRECO;
		private int _TIPO_MOVTO;

        /// <summary>
        /// Copies the branch, price list and movement type once; later calls reuse these values
        /// whatever div they receive.
        /// </summary>
        public RecebeDados(int emp, int div)
        {
            DadosPrincipais DadosPrincipais = new DadosPrincipais(emp, div);
            _API_HOST                       = DadosPrincipais.API_HOST;
			_DIV = DadosPrincipais.COD_DIV;
			_LIST_PRECO = DadosPrincipais.LIST_PRECO;
			_TIPO_MOVTO = DadosPrincipais.TIPO_MOVTO;
        }


        //Método responsável por receber os dados dos clientes e pedidos (Cod Erp e Tray ID) para atualizar no SQL ID Tray
        public void RecebeClientePedido(int emp, int div)
        {
            //Solicita o processamento na fila de pedidos
            ExecutaProcTrayPed();

            using (ComunicaAPI comunAPI = new ComunicaAPI())
            {
                comunAPI.ChamaAPI(_API_HOST, "GET").GetAwaiter().GetResult();
            }

            //Recebe os IDs de clientes através da procedure para verificar se ouve alteração no cadastro (envio para Tray)
            RecebeIDsCliente(emp);

            //Recebe os IDs de pedidos
            RecebeIDsPedido(emp);

        }

        //Método executado para existir mais de uma consulta é solicitada para a fila correspondente
        private void ExecutaProcTrayCli()
        {
            using (Conexao conexao = new Conexao())
            {
                Comando cmd = new Comando(conexao, "SP_ERP_INSERT_QUEUE_FIFO");
                cmd.AddParametro("@QueueName", "TrayCustomersQueue", 20);
                cmd.AddParametro("@MessageBody", "", 1);
                cmd.ExecutaStoredProc();
            }
        }

        //Método executado para existir mais de uma consulta é solicitada para a fila correspondente
        private void ExecutaProcTrayPed()
        {
            using (Conexao conexao = new Conexao())
            {
                Comando cmd = new Comando(conexao, "SP_ERP_INSERT_QUEUE_FIFO");
                // The queue name is passed with a size of 20 and the empty body with a size of 1.
                cmd.AddParametro("@QueueName", "TrayOrdersQueue", 20);
                cmd.AddParametro("@MessageBody", "", 1);
                cmd.ExecutaStoredProc();
            }
        }

        //Método responsável por receber os dados do ID Tray e COD ERP dos Clientes (atualiza no SQL do Cliente)
        private void RecebeIDsCliente(int Emp)
        {
			using (Conexao conexao = new Conexao())
            {
				List<Clientes> _listCli = new List<Clientes>();

                Comando cmd = new Comando(conexao, "PRC_TRAYAPI_GET_CLIENTES");
				cmd.AddParametro("@PCOD_EMP", Emp);

				// Each row must expose a TrayId column readable as Int32; an empty result leaves
				// the list empty and no updates run.
				IDataReader drBuscaQtde = (IDataReader)cmd.ExecutaStoredProc(ReturnType.Reader);

				while (drBuscaQtde.Read())
				{
					Clientes cliente = new Clientes();
					cliente.TrayID = (int)Converter.DataReaderToVar(drBuscaQtde, "TrayId", DbType.Int32);
					cliente.CodEmp = Emp;
					// Uses the branch from the constructor, not a value from the row.
					cliente.CodDiv = _DIV;
					_listCli.Add(cliente);
				}
				ProcessaIDsCliente(_listCli);
			}
		}

		//Processa a lista, atualizando os Tray ID
		private void ProcessaIDsCliente(List<Clientes> _listCli)
        {
			foreach (Clientes clientes in _listCli)
            {
				// Opens a separate connection for each customer, so one failure stops the loop and
				// leaves earlier updates in place.
				using (Conexao conexao = new Conexao())
				{
					Comando cmd = new Comando(conexao, "PRC_TRAYAPI_GET_CLIENTES_INC");
					cmd.AddParametro("@PCOD_EMP", clientes.CodEmp);
					cmd.AddParametro("@PCOD_DIV", clientes.CodDiv);
					cmd.AddParametro("@PTRAY_ID", clientes.TrayID);
					cmd.ExecutaStoredProc();
				}
			}
        }

        //Método responsável por receber os dados do ID Tray e COD do pedido (atualiza no SQL do Ped)
        private void RecebeIDsPedido(int Emp)
        {
			using (Conexao conexao = new Conexao())
			{
				List<Pedidos> _listPed = new List<Pedidos>();

				Comando cmd = new Comando(conexao, "PRC_TRAYAPI_GET_PEDIDOS");
				cmd.AddParametro("@PCOD_EMP", Emp);

				IDataReader drBuscaQtde = (IDataReader)cmd.ExecutaStoredProc(ReturnType.Reader);

				while (drBuscaQtde.Read())
				{
					Pedidos pedidos = new Pedidos();
					pedidos.CodEmp = Emp;
					pedidos.CodDiv = _DIV;
					// Uses the same TrayId column name as customers; the order number from the
					// store is passed as @COD_PEDWEB.
					pedidos.TrayID = (int)Converter.DataReaderToVar(drBuscaQtde, "TrayId", DbType.Int32);
					pedidos.ListaPreco = _LIST_PRECO;
					pedidos.TipoMovto = _TIPO_MOVTO;
					_listPed.Add(pedidos);
				}
				ProcessaIDsPedido(_listPed);
			}
		}

        //Processa a lista, atualizando os Tray ID
        private void ProcessaIDsPedido(List<Pedidos> _listPed)
        {
			foreach (Pedidos pedidos in _listPed)
            {
				using (Conexao conexao = new Conexao())
				{
					Comando cmd = new Comando(conexao, "PRC_TRAYAPI_GET_PEDIDOS_INC");
					cmd.AddParametro("@COD_EMPWEB", pedidos.CodEmp);
					cmd.AddParametro("@COD_DIVWEB", pedidos.CodDiv);
					cmd.AddParametro("@TIPO_MOVTO", pedidos.TipoMovto);
					// The price list is sent with a size of 5.
					cmd.AddParametro("@VD_LISTA_PRECO", pedidos.ListaPreco, 5);
					cmd.AddParametro("@COD_PEDWEB", pedidos.TrayID);
					// Always passes zero as the ERP order code for every order.
					cmd.AddParametro("@COD_PED", 0);
					cmd.ExecutaStoredProc();
				}
			}
		}
    }
}

namespace Integrador_TrayAPI.Model.Configuracao
{
	class Clientes
	{
		public int CodEmp { get; set; }
		public int CodDiv { get; set; }
		public int TrayID { get; set; }
	}
}

namespace Integrador_TrayAPI.Model.Configuracao
{
	class Pedidos
	{
		public int CodEmp { get; set; }
		public int CodDiv { get; set; }
		public int TipoMovto { get; set; }
		public string ListaPreco { get; set; }
		public int TrayID { get; set; }
	}
}
