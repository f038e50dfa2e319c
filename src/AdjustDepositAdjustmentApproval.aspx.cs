using log4net;

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Business;

using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
    /// <summary>
    /// This holds the view of one of Adjust Deposit applet.
    /// </summary>
    public class AdjustDepositAdjustmentApproval : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.Label lblDescription;
        protected Welririx.UI.Web.Controls.GroupArea GroupArea1;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLComments;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

        /// <summary>
        /// The page holds no logic of its own; the approval applet fills lblDescription and handles
        /// Submit, so these fields only give the applet controls to find.
        /// </summary>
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
        /// AdjustDepositAdjustmentApproval constructor.        
        /// </summary>        
        public AdjustDepositAdjustmentApproval()
        {
        }
    }
}
