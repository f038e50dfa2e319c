using log4net;

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.Billing
{
	/// <summary>
	/// This holds the view of one of Adjust Deposit applet.
	/// </summary>
	public class AdjustDepositMain : Welririx.UI.Web.Controls.Page
    {
		/// <summary>
		/// Fields of the main adjustment view; the page has no logic, so they are filled and read
		/// by the applet behind it.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebAdjustedBy;
		protected Welririx.UI.Web.Controls.EditBox ebAdjustmentDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebTransaction;
		protected Welririx.UI.Web.Controls.EditBox ebReason;
		protected Welririx.UI.Web.Controls.GroupArea GroupArea1;
		protected Welririx.UI.Web.Controls.NavigationBar navBar;
		protected Welririx.UI.Web.Controls.EditBox ebAdjustmentDesc;
		protected Welririx.UI.Web.Controls.EditBox ebReasonDesc;
		protected Welririx.UI.Web.Controls.EditBox ebAccountNumber;
		protected Welririx.UI.Web.Controls.EditBox ebAdjustedByName;
		protected Welririx.UI.Web.Controls.EditBox ebAdjustmentType;
		/// <summary>
		/// The comments link and container host the comment entry alongside the adjustment fields.
		/// </summary>
		protected Welririx.UI.Web.Controls.TextTemplate ttCommentsLink;
		protected Welririx.UI.Web.Controls.UserControlContainer uccComments;
		protected Welririx.UI.Web.Controls.GroupArea GroupArea2;

		protected void Page_Load(object sender, EventArgs e)
		{
			
		}

		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so that Page_Load is wired before the
			// base init chain continues.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// AdjustDepositMain constructor.
		/// </summary>
		public AdjustDepositMain()
		{
		}
	}
}
