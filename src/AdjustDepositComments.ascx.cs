using log4net;

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.Billing
{
    /// <summary>
    ///		Summary description for AdjustDepositComments.
    /// </summary>
    public class AdjustDepositComments : System.Web.UI.UserControl
    {
        /// <summary>
        /// Comment controls for the adjustment; the Page_Load handler is empty, so the control adds
        /// no behaviour of its own.
        /// </summary>
        protected Welririx.UI.Web.Controls.HTMLComments Htmlcomments1;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLComments;

        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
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
