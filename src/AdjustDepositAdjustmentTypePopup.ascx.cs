using log4net;

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.Billing
{
	/// <summary>
	///		Search view for the Adjust Deposit adjustment types.
	/// </summary>
	public class AdjustDepositAdjustmentTypePopup : System.Web.UI.UserControl
	{
		/// <summary>
		/// Controls of the adjustment type search popup; the popup applet reads ckEffectiveOnly and
		/// ddDesignation by name when searching.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebCode;
		protected Welririx.UI.Web.Controls.Grid grAdjTypes;
		protected Welririx.UI.Web.Controls.GridColumn gcIsTaxable;
		protected Welririx.UI.Web.Controls.DropDownBox ddDesignation;
		protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
		protected Welririx.UI.Web.Controls.GridColumn gcPayOrder;
		protected Welririx.UI.Web.Controls.GridColumn gcLineItemSetupKey;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;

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

		/// <summary>
		/// AdjustDepositAdjustmentTypePopup constructor.
		/// </summary>
		public AdjustDepositAdjustmentTypePopup()
		{
		}
	}
}
