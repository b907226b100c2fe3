using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace WelmeLia.HAN.Distribuicao
{
    [GeneratedCode("System.Web.Services", "4.7.2558.0")]
    public delegate void nfeDistDFeInteresseCompletedEventHandler(object sender, nfeDistDFeInteresseCompletedEventArgs e);
    
    
}
