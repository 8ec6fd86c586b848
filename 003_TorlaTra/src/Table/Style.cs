namespace TorlaTra.Table
{
    /// <summary>
    /// The look shared by all cells of a Row (Row.Style). Nothing sets or reads one yet, so it holds
    /// no members.
    /// </summary>
    sealed class Style
    {
    }
}
