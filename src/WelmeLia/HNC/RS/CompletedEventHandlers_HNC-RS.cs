using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services;
using System.Xml.Serialization;

namespace WelmeLia.HNC.RS.Inutilizacao {
  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeInutilizacaoNFCompletedEventHandler(object sender, nfeInutilizacaoNFCompletedEventArgs e);
}

namespace WelmeLia.HNC.RS.RecepcaoEvento {
  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeRecepcaoEventoCompletedEventHandler(object sender, nfeRecepcaoEventoCompletedEventArgs e);
}

namespace WelmeLia.HNC.RS.RetAutorizacao {
  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeRetAutorizacaoLoteCompletedEventHandler(object sender, nfeRetAutorizacaoLoteCompletedEventArgs e);
}

namespace WelmeLia.HNC.RS.Status {
  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeStatusServicoNFCompletedEventHandler(object sender, nfeStatusServicoNFCompletedEventArgs e);
}
