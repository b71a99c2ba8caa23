using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Integrador_TrayEComm.TrayECommWS {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")]
    public class Parcela_pedido {
        
        private string id_parcelaField;
        
        private string id_pedidoField;
        
        private string forma_pagamentoField;
        
        private System.DateTime data_vencimentoField;
        
        private string valorField;
        
        private System.DateTime data_pagamentoField;
        
        private System.DateTime data_confirmacaoField;
        
        private string valor_pagoField;
        
        private string local_pagamentoField;
        
        private string observacaoField;
        
        private string id_forma_pagamentoField;
        
        private string qt_parcelasField;
        
        private string statusField;
        
        [System.Xml.Serialization.SoapElementAttribute(DataType="integer")]
        public string id_parcela {
            get {
                return this.id_parcelaField;
            }
            set {
                this.id_parcelaField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(DataType="integer")]
        public string id_pedido {
            get {
                return this.id_pedidoField;
            }
            set {
                this.id_pedidoField = value;
            }
        }
        
        public string forma_pagamento {
            get {
                return this.forma_pagamentoField;
            }
            set {
                this.forma_pagamentoField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(DataType="date")]
        public System.DateTime data_vencimento {
            get {
                return this.data_vencimentoField;
            }
            set {
                this.data_vencimentoField = value;
            }
        }
        
        public string valor {
            get {
                return this.valorField;
            }
            set {
                this.valorField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(DataType="date")]
        public System.DateTime data_pagamento {
            get {
                return this.data_pagamentoField;
            }
            set {
                this.data_pagamentoField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(DataType="date")]
        public System.DateTime data_confirmacao {
            get {
                return this.data_confirmacaoField;
            }
            set {
                this.data_confirmacaoField = value;
            }
        }
        
        public string valor_pago {
            get {
                return this.valor_pagoField;
            }
            set {
                this.valor_pagoField = value;
            }
        }
        
        public string local_pagamento {
            get {
                return this.local_pagamentoField;
            }
            set {
                this.local_pagamentoField = value;
            }
        }
        
        public string observacao {
            get {
                return this.observacaoField;
            }
            set {
                this.observacaoField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(DataType="integer")]
        public string id_forma_pagamento {
            get {
                return this.id_forma_pagamentoField;
            }
            set {
                this.id_forma_pagamentoField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(DataType="integer")]
        public string qt_parcelas {
            get {
                return this.qt_parcelasField;
            }
            set {
                this.qt_parcelasField = value;
            }
        }
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
}
