using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services;
using System.Xml.Serialization;

namespace WelmeLia.PAN.Distribuicao {
  [GeneratedCodeAttribute("System.Web.Services", "4.7.2558.0")]
  public delegate void nfeDistDFeInteresseCompletedEventHandler(object sender, nfeDistDFeInteresseCompletedEventArgs e);
}
