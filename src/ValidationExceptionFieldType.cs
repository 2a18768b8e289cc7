namespace garlaVia
{
    /// <summary>
    /// The field that a ValidationException asks the customer to correct.
    /// </summary>
    public enum ValidationExceptionFieldType
    {
        Nome,
        Telefone,
        Email,
        CpfCnpj,
        Senha,
        Data
    }
}
