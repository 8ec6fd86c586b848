using System.Windows;
using System.Windows.Controls;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
	/// <summary>
	/// Dialog for verifying a customer's email address
	/// </summary>
	public class VerifyEmailAddressDLG : BaseDialog
	{
		/// <summary>
		/// The dialog's content is a VerifyEmailAddressUserControl built for this customer.
		/// </summary>
		public VerifyEmailAddressDLG(RenneLorWebServices.CustomerDOType customerDO)
			: base(new VerifyEmailAddressUserControl(customerDO))
		{
			HelpLinkID = NonUIConstants.HELP_ID_DLG_VERIFY_EMAIL_ADDRESS;
		}
	}
}
