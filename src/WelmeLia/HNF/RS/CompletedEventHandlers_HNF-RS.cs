using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services;
using System.Xml.Serialization;

namespace WelmeLia.HNF.RS.Autorizacao {
  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeAutorizacaoLoteCompletedEventHandler(object sender, nfeAutorizacaoLoteCompletedEventArgs e);

  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeAutorizacaoLoteZipCompletedEventHandler(object sender, nfeAutorizacaoLoteZipCompletedEventArgs e);
}

namespace WelmeLia.HNF.RS.Consulta {
  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeConsultaNFCompletedEventHandler(object sender, nfeConsultaNFCompletedEventArgs e);
}

namespace WelmeLia.HNF.RS.Inutilizacao {
  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeInutilizacaoNFCompletedEventHandler(object sender, nfeInutilizacaoNFCompletedEventArgs e);
}

namespace WelmeLia.HNF.RS.RecepcaoEvento {
  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeRecepcaoEventoCompletedEventHandler(object sender, nfeRecepcaoEventoCompletedEventArgs e);
}

namespace WelmeLia.HNF.RS.RetAutorizacao {
  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeRetAutorizacaoLoteCompletedEventHandler(object sender, nfeRetAutorizacaoLoteCompletedEventArgs e);
}

namespace WelmeLia.HNF.RS.Status {
  [GeneratedCodeAttribute("System.Web.Services", "4.6.1087.0")]
  public delegate void nfeStatusServicoNFCompletedEventHandler(object sender, nfeStatusServicoNFCompletedEventArgs e);
}
