namespace TorlaTra.DbManager
{
    /// <summary>
    /// What Dms does with a target table: CopyMode when the table exists,
    /// CopyModeIfTableDoesNotExist (CreateTableOnly or CreateAndAppend) when it does not.
    /// </summary>
    internal enum CopyModeEnum
    {
        DoNothing,
        Append,
        Truncate,
        DropAndRecreate,
        CreateTableOnly,
        CreateAndAppend,
    }
}
