using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace WelmeLia.PNC.RS.Autorizacao
{
    [GeneratedCode("System.Web.Services", "4.6.1087.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class nfeAutorizacaoLoteCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal nfeAutorizacaoLoteCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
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

    [GeneratedCode("System.Web.Services", "4.6.1087.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class nfeAutorizacaoLoteZipCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal nfeAutorizacaoLoteZipCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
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
