namespace WelmeLia.SchemaXML
{
    /// <summary>
    /// Resultado de AssinaturaDigital.Assinar.
    /// </summary>
    public enum Situacoes
    {
        /// <summary>XML assinado.</summary>
        Ok,
        /// <summary>XML mal formado, ou sem a tag a assinar (ou sem o seu atributo Id).</summary>
        XMLInvalido,
        /// <summary>Falha ao calcular a assinatura com o certificado.</summary>
        FalhaAssinatura
    }
}
