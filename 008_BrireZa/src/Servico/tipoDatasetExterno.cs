namespace BrireZa.Servico
{
    /// <summary>
    /// Tipo de dataset externo (coluna TIPO_DATASETEXTERNO) de um processo de carga ou integração.
    /// 1, 2 e 4 são os da ProcessoCarga; 3, 5 e 6 são os fixados em PedInterno e UpB2BPedidoMestres.
    /// </summary>
    public enum tipoDatasetExterno
    {
        SQL = 1,
        SAP = 2,
        Ecommerce = 3,
        SAPB1 = 4,
        B2B_UP = 5,
        Woocomerce = 6,
        Tray_API = 7,
        IntegradorFranquias = 8,
        Fenrevan = 9,
        IfoodShop = 10,
        ZaldaLor = 11,
        IfoodMercado = 12,
        Galneno = 13
    }
}
