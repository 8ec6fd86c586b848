/*
 * Two plain data holders. TableRelationFieldDOType carries one numbered column pairing of a
 * relation, keyed by a relation GUID string and a sequence number. EmailConfig wraps SMTP settings
 * behind internal properties with no checks; the port is kept as text, and converting it to a
 * number is left to the caller.
 */
namespace TorlaTra.DataObjects
{
    public class TableRelationFieldDOType
    {
        public string RelationGuid {get; set;}
        public int Sno { get; set; }
        public string TarColumnName { get; set; }
        public string SrcColumnName { get; set; }
        public string TarColumnValue { get; set; }
    }

    class EmailConfig
    {
        private string smtpServerName = null;
    /// <summary>
    /// Kept as text; ContactUsUserControl.SetEmailConfig turns it into an int and ignores text that
    /// is not a number.
    /// </summary>
    private string smtpServerPort = null;
    private string smtpUserName = null;
    private string smtpPassword = null;
    private bool useSSL = false;
    private string smtpFrom = null;
    /// <summary>
    /// This default recipient is not read when ContactUsUserControl sends mail, because that
    /// control sets the recipient itself.
    /// </summary>
    private string smtpTo = "support@dbtool.example";

    internal string ServerName
    {
      get { return this.smtpServerName; }
      set { this.smtpServerName = value; }
    }
    internal string ServerPort
    {
      get { return this.smtpServerPort; }
      set { this.smtpServerPort = value; }
    }
    internal string UserName
    {
      get { return this.smtpUserName; }
      set { this.smtpUserName = value; }
    }
    internal string Password
    {
      get { return this.smtpPassword; }
      set { this.smtpPassword = value; }
    }
    internal bool UseSSL
    {
      get { return this.useSSL; }
      set { this.useSSL = value; }
    }
    internal string From
    {
      get { return this.smtpFrom; }
      set { this.smtpFrom = value; }
    }
    internal string To
    {
      get { return this.smtpTo; }
      set { this.smtpTo = value; }
    }
  }
}
