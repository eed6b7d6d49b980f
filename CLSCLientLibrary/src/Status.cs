namespace CLSCLientLibrary
{
    /// <summary>
    /// Status of a log sent to CLS.
    /// </summary>
    public enum Status
    {
        Failed = 0,
        Succeeded = 1
    }
}
