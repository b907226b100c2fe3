using System.Xml.Serialization;
using System.Xml.Schema;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Security.Cryptography.X509Certificates;

namespace WelmeLia.HNF.AN.RecepcaoEvento {
  [GeneratedCodeAttribute("System.Web.Services", "4.7.2558.0")]
  public delegate void nfeRecepcaoEventoNFCompletedEventHandler(object sender, nfeRecepcaoEventoNFCompletedEventArgs e);
}
