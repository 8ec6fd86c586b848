/*
 * Two plain data holders: a user record and a customer account record with name, email, creation
 * date and approve/reject flags. In the user record, setting Pwd immediately overwrites Salt with
 * the result of Utils.EncryptString on the new password. A Salt value assigned before Pwd is
 * therefore lost, while one assigned after it is kept.
 */
using System;

namespace TorlaTra.DataObjects
{
    public class UserDOType
    {
        private string pwd;
        private string salt;

        public string UserID { get; set; }
        public bool IsAdmin { get; set; }

        public string Pwd {
            get
            {
                return pwd;
            }
            set
            {
                pwd = value;
                // Recomputed on every assignment, so the stored Salt always follows the latest Pwd
                // unless Salt is set again afterwards.
                salt = GetEncryptedPassword();
            }
        }

        public string Salt { 
            get
            {
                return salt;
            }
            set
            {
                salt = value;
            }
        }
        

        internal string GetEncryptedPassword()
        {
            return TorlaTra.Public.Utils.EncryptString(pwd);
        }

        /// <summary>
        /// A public field, not a property, stamped with local time when the object is constructed.
        /// </summary>
        public System.DateTime CreationTime = DateTime.Now;
    }

    internal class AccountDOType
    {
        public Int64 CustomerId { get; set; }
        public bool Approve { get; set; }
        public bool Reject { get; set; }
        public String FirstName { get; set; }
        public String MiddleInitial { get; set; }
        public String LastName { get; set; }
        public String EmailAddress { get; set; }
        public System.DateTime DateCreated { get; set; }
    }
}
