using System.Web.Services.Protocols;

namespace WelmeLia
{
    /// <summary>
    /// Header of the SEFAZ web-service messages; ClientProxyFactory sets cUF and versaoDados and
    /// hands it to the client's nfeCabecMsgValue.
    /// </summary>
    public partial class nfeCabecMsg : SoapHeader
    {
        public string cUF { get; set; }

        public string versaoDados { get; set; }
    }
}
