using System;
using System.Diagnostics;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace WelmeLia.PNF.SVRS.Status
{
    [GeneratedCode("System.Web.Services", "4.6.1087.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class nfeStatusServicoNFCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal nfeStatusServicoNFCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public System.Xml.XmlNode Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return ((System.Xml.XmlNode)(this.results[0]));
            }
        }
    }
    
    
}
