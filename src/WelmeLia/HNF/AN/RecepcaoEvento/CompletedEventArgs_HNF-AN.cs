using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace WelmeLia.HNF.AN.RecepcaoEvento
{
    [GeneratedCode("System.Web.Services", "4.7.2558.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class nfeRecepcaoEventoNFCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal nfeRecepcaoEventoNFCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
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
