/*
 * Holds one user setting as four strings (user, setting, connection and value), with plain get/set
 * properties and no checks or logic of their own.
 */
namespace TorlaTra.DataObjects
{
    public class UserSettingsDOType
    {
        /************************************************/
        /*Fields                                        */ 
        /************************************************/
        private string userID;
        private string settingID;
        private string connectionGuid;
        private string value;
       
        /************************************************/
        /*Public Interface                              */
        /************************************************/
        public string UserID
        {
            set { userID = value; }
            get { return userID; }
        }
        
        public string SettingID
        {
            // The incoming string is passed through ToString(), so assigning null throws a
            // NullReferenceException here instead of storing null as the other setters do.
            set { settingID = value.ToString(); }
            get { return settingID; }
        }

        public string ConnectionGuid
        {
            set { connectionGuid = value; }
            get { return connectionGuid; }
        }

        public string Value
        {
            // The field shares its name with the setter keyword, so it must be qualified with
            // this; in the getter below, value can only mean the field.
            set { this.value = value; }
            get { return value; }
        }
    }
}
