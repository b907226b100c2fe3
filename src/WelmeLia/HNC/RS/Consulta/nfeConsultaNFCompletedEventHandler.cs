using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace WelmeLia.HNC.RS.Consulta
{
    [GeneratedCode("System.Web.Services", "4.6.1087.0")]
    public delegate void nfeConsultaNFCompletedEventHandler(object sender, nfeConsultaNFCompletedEventArgs e);
    
    
}
