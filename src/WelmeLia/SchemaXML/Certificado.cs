using System;
using System.Security.Cryptography.X509Certificates;

namespace WelmeLia.SchemaXML
{
    /// <summary>
    /// Busca do certificado digital (A1) no repositório MY do usuário atual.
    /// </summary>
    public class Certificado
    {
        /// <summary>
        /// Certificado válido (com chave privada, dentro da validade) cujo Subject contém o nome
        /// (sem diferenciar maiúsculas), ou null quando não há nenhum. Com o nome vazio, oferece a
        /// caixa de diálogo de seleção (sob Mono ela lança NotImplementedException, que os
        /// chamadores tratam como cancelamento).
        /// </summary>
        public static X509Certificate2 BuscaNome(string nome)
        {
            bool cancelado;
            return BuscaNome(nome, out cancelado);
        }

        /// <summary>
        /// Como BuscaNome(nome); cancelado é true quando nada foi escolhido na caixa de diálogo.
        /// </summary>
        public static X509Certificate2 BuscaNome(string nome, out bool cancelado)
        {
            cancelado = false;
            X509Certificate2Collection validos = new X509Certificate2Collection();
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                DateTime agora = DateTime.Now;
                foreach (X509Certificate2 cert in store.Certificates)
                {
                    if (cert.HasPrivateKey && cert.NotBefore <= agora && agora <= cert.NotAfter)
                        validos.Add(cert);
                }
            }
            finally
            {
                store.Close();
            }

            if (string.IsNullOrEmpty(nome))
            {
                X509Certificate2Collection escolhidos = X509Certificate2UI.SelectFromCollection(
                    validos,
                    "Certificado Digital",
                    "Selecione o certificado digital",
                    X509SelectionFlag.SingleSelection);
                if (escolhidos == null || escolhidos.Count == 0)
                {
                    cancelado = true;
                    return null;
                }
                return escolhidos[0];
            }

            // O nome igual ao Subject inteiro tem preferência; senão, o primeiro que o contém.
            foreach (X509Certificate2 cert in validos)
            {
                if (string.Equals(cert.Subject, nome, StringComparison.OrdinalIgnoreCase))
                    return cert;
            }
            foreach (X509Certificate2 cert in validos)
            {
                if (cert.Subject.IndexOf(nome, StringComparison.OrdinalIgnoreCase) >= 0)
                    return cert;
            }
            return null;
        }
    }
}
