using System.Configuration;
using System.Diagnostics;

namespace WelmeLia.Properties
{
    /// <summary>
    /// The web-service URL of each client. The defaults are the services' addresses; the host
    /// program's configuration file (applicationSettings, WelmeLia.Properties.Settings) overrides them.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated()]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfe-homologacao.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao4.asmx")]
        public string WelmeLia_HNF_RS_Autorizacao_NFeAutorizacao4
        {
            get { return ((string)(this["WelmeLia_HNF_RS_Autorizacao_NFeAutorizacao4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfe-homologacao.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta4.asmx")]
        public string WelmeLia_HNF_RS_Consulta_NFeConsultaProtocolo4
        {
            get { return ((string)(this["WelmeLia_HNF_RS_Consulta_NFeConsultaProtocolo4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfe-homologacao.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao4.asmx")]
        public string WelmeLia_HNF_RS_Inutilizacao_NFeInutilizacao4
        {
            get { return ((string)(this["WelmeLia_HNF_RS_Inutilizacao_NFeInutilizacao4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfe-homologacao.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx")]
        public string WelmeLia_HNF_RS_RecepcaoEvento_NFeRecepcaoEvento4
        {
            get { return ((string)(this["WelmeLia_HNF_RS_RecepcaoEvento_NFeRecepcaoEvento4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfe.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao4.asmx")]
        public string WelmeLia_PNF_RS_Autorizacao_NFeAutorizacao4
        {
            get { return ((string)(this["WelmeLia_PNF_RS_Autorizacao_NFeAutorizacao4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfe.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta4.asmx")]
        public string WelmeLia_PNF_RS_Consulta_NFeConsultaProtocolo4
        {
            get { return ((string)(this["WelmeLia_PNF_RS_Consulta_NFeConsultaProtocolo4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfe.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao4.asmx")]
        public string WelmeLia_PNF_RS_Inutilizacao_NFeInutilizacao4
        {
            get { return ((string)(this["WelmeLia_PNF_RS_Inutilizacao_NFeInutilizacao4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfe.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx")]
        public string WelmeLia_PNF_RS_RecepcaoEvento_NFeRecepcaoEvento4
        {
            get { return ((string)(this["WelmeLia_PNF_RS_RecepcaoEvento_NFeRecepcaoEvento4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://cad.sefazrs.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro4.asmx")]
        public string WelmeLia_PNF_RS_Cadastro_CadConsultaCadastro4
        {
            get { return ((string)(this["WelmeLia_PNF_RS_Cadastro_CadConsultaCadastro4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfce-homologacao.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao4.asmx")]
        public string WelmeLia_HNC_RS_Autorizacao_NFeAutorizacao4
        {
            get { return ((string)(this["WelmeLia_HNC_RS_Autorizacao_NFeAutorizacao4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfce-homologacao.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta4.asmx")]
        public string WelmeLia_HNC_RS_Consulta_NFeConsultaProtocolo4
        {
            get { return ((string)(this["WelmeLia_HNC_RS_Consulta_NFeConsultaProtocolo4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfce-homologacao.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao4.asmx")]
        public string WelmeLia_HNC_RS_Inutilizacao_NFeInutilizacao4
        {
            get { return ((string)(this["WelmeLia_HNC_RS_Inutilizacao_NFeInutilizacao4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfce-homologacao.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx")]
        public string WelmeLia_HNC_RS_RecepcaoEvento_NFeRecepcaoEvento4
        {
            get { return ((string)(this["WelmeLia_HNC_RS_RecepcaoEvento_NFeRecepcaoEvento4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfce.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao4.asmx")]
        public string WelmeLia_PNC_RS_Autorizacao_NFeAutorizacao4
        {
            get { return ((string)(this["WelmeLia_PNC_RS_Autorizacao_NFeAutorizacao4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfce.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta4.asmx")]
        public string WelmeLia_PNC_RS_Consulta_NFeConsultaProtocolo4
        {
            get { return ((string)(this["WelmeLia_PNC_RS_Consulta_NFeConsultaProtocolo4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfce.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao4.asmx")]
        public string WelmeLia_PNC_RS_Inutilizacao_NFeInutilizacao4
        {
            get { return ((string)(this["WelmeLia_PNC_RS_Inutilizacao_NFeInutilizacao4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://nfce.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx")]
        public string WelmeLia_PNC_RS_RecepcaoEvento_NFeRecepcaoEvento4
        {
            get { return ((string)(this["WelmeLia_PNC_RS_RecepcaoEvento_NFeRecepcaoEvento4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://hom1.nfe.fazenda.gov.br/NFeRecepcaoEvento4/NFeRecepcaoEvento4.asmx")]
        public string WelmeLia_HNF_AN_RecepcaoEvento_NFeRecepcaoEvento4
        {
            get { return ((string)(this["WelmeLia_HNF_AN_RecepcaoEvento_NFeRecepcaoEvento4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://www.nfe.fazenda.gov.br/NFeRecepcaoEvento4/NFeRecepcaoEvento4.asmx")]
        public string WelmeLia_PNF_AN_RecepcaoEvento_NFeRecepcaoEvento4
        {
            get { return ((string)(this["WelmeLia_PNF_AN_RecepcaoEvento_NFeRecepcaoEvento4"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://hom1.nfe.fazenda.gov.br/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx")]
        public string WelmeLia_HAN_Distribuicao_NFeDistribuicaoDFe
        {
            get { return ((string)(this["WelmeLia_HAN_Distribuicao_NFeDistribuicaoDFe"])); }
        }

        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://www1.nfe.fazenda.gov.br/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx")]
        public string WelmeLia_PAN_Distribuicao_NFeDistribuicaoDFe
        {
            get { return ((string)(this["WelmeLia_PAN_Distribuicao_NFeDistribuicaoDFe"])); }
        }
    }
}
