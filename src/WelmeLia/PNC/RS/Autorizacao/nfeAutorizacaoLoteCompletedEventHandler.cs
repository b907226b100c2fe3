using System.Xml.Serialization;
using System.Xml.Schema;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Security.Cryptography.X509Certificates;

namespace WelmeLia.PNC.RS.Autorizacao {
  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeAutorizacaoLoteCompletedEventHandler(object sender, nfeAutorizacaoLoteCompletedEventArgs e);

  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeAutorizacaoLoteZipCompletedEventHandler(object sender, nfeAutorizacaoLoteZipCompletedEventArgs e);
}
