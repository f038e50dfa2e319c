using log4net;

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.Billing
{
	/// <summary>
	///		Summary description for AdjustDepositBlank.
	/// </summary>
	public class AdjustDepositBlank : System.Web.UI.UserControl
	{
		/// <summary>
		/// Empty placeholder control whose only content is a group area.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupArea gaBlank;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}

		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so that Page_Load is wired first.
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
	}
}
