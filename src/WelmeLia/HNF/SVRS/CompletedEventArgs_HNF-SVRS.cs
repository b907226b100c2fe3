using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace WelmeLia.HNF.SVRS.Autorizacao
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

namespace WelmeLia.HNF.SVRS.Consulta
{
    [GeneratedCode("System.Web.Services", "4.6.1087.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class nfeConsultaNFCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal nfeConsultaNFCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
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

namespace WelmeLia.HNF.SVRS.Inutilizacao
{
    [GeneratedCode("System.Web.Services", "4.6.1087.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class nfeInutilizacaoNFCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal nfeInutilizacaoNFCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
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

namespace WelmeLia.HNF.SVRS.RecepcaoEvento
{
    [GeneratedCode("System.Web.Services", "4.6.1087.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class nfeRecepcaoEventoCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal nfeRecepcaoEventoCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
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

namespace WelmeLia.HNF.SVRS.RetAutorizacao
{
    [GeneratedCode("System.Web.Services", "4.6.1087.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class nfeRetAutorizacaoLoteCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal nfeRetAutorizacaoLoteCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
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

namespace WelmeLia.HNF.SVRS.Status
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
