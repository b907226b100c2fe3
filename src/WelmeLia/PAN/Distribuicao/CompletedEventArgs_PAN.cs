using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace WelmeLia.PAN.Distribuicao
{
    [GeneratedCode("System.Web.Services", "4.7.2558.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class nfeDistDFeInteresseCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal nfeDistDFeInteresseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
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
