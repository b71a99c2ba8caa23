/*
 * Exposes five operations of the handhelds' SOAP service as blocking methods. Each one passes its
 * arguments to Invoke as an object array in the order the operation expects, then casts the
 * returned object array back to the declared types. Only the parameter lists, the attributes and
 * the Invoke names tie each method to the service, so a change to any of them breaks the call.
 */
namespace BrireZa.wspdamobile {
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    // Client proxy of the handhelds' web service (ASMX, document/literal, http://tempuri.org/).
    // Only the operations the connector calls; the Url is set by the callers (PDAS_CONFIG).
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name = "WSPDAMobileSoap", Namespace = "http://tempuri.org/")]
    public partial class WSPDAMobile : SoapHttpClientProtocol {

        [SoapDocumentMethodAttribute("http://tempuri.org/GetXMLCaptura", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetXMLCaptura(string idcliente, string pasta, string tipo, [XmlArrayItemAttribute(DataType = "base64Binary")] out byte[][] mensagem, out string[] nomesarquivos) {
            // Invoke returns the response parts by position. Element 0 is the operation's result,
            // and the out parameters follow in declaration order, so 1 is mensagem and 2 is
            // nomesarquivos.
            object[] results = this.Invoke("GetXMLCaptura", new object[] { idcliente, pasta, tipo });
            // mensagem is an array of byte arrays, and each inner array travels as base64 because
            // of the XmlArrayItem attribute on the parameter.
            mensagem = (byte[][])results[1];
            nomesarquivos = (string[])results[2];
            return (string)results[0];
        }

        /// <summary>
        /// The argument order differs between operations. Here nomearquivo comes before pasta,
        /// while the Put operations take pasta first, so callers must follow each signature
        /// exactly.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/RenameFilesFreeFromPDA", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string RenameFilesFreeFromPDA(string idcliente, string nomearquivo, string pasta, string novonome) {
            return (string)this.Invoke("RenameFilesFreeFromPDA", new object[] { idcliente, nomearquivo, pasta, novonome })[0];
        }

        /// <summary>
        /// arquivo is sent as base64 because of its XmlElement data type. Here the file bytes come
        /// before the file name.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/PutXMLFilesFromMonitor", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string PutXMLFilesFromMonitor(string idcliente, string pasta, [XmlElementAttribute(DataType = "base64Binary")] byte[] arquivo, string nomearquivo) {
            return (string)this.Invoke("PutXMLFilesFromMonitor", new object[] { idcliente, pasta, arquivo, nomearquivo })[0];
        }

        [SoapDocumentMethodAttribute("http://tempuri.org/CopyXMLFilesFromMonitor", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string CopyXMLFilesFromMonitor(string idcliente, string nomearquivo, string pasta, string nomearquivoweb) {
            return (string)this.Invoke("CopyXMLFilesFromMonitor", new object[] { idcliente, nomearquivo, pasta, nomearquivoweb })[0];
        }

        /// <summary>
        /// This operation puts nomearquivo before arquivo, the reverse of PutXMLFilesFromMonitor,
        /// and the object array keeps that order.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/PutXMLFilesFreeFromPDA", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string PutXMLFilesFreeFromPDA(string idcliente, string pasta, string nomearquivo, [XmlElementAttribute(DataType = "base64Binary")] byte[] arquivo) {
            return (string)this.Invoke("PutXMLFilesFreeFromPDA", new object[] { idcliente, pasta, nomearquivo, arquivo })[0];
        }
    }
}
