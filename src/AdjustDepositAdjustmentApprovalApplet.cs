/*
 * Drives a modal window for submitting a deposit adjustment that needs approval. InitView copies
 * the caller's adjustment and its comments into the DepositAdjustmentApproval component that
 * SetDefaultValues registered in CompList, then opens the page as a modal window. On InitialLoad
 * the description label is built from that copied data, either from a localized advanced-approval
 * string or as a sentence naming the approval level found among the approval links for the line
 * item setup. OnAdjustmentApprovalSubmitClick submits the component and closes the window. Each
 * step adds into one Result, and later steps run only while it is still successful.
 */
using log4net;

using System;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;

using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Adjust Deposit Adjustment Approval applet.
	/// </summary>
	public class AdjustDepositAdjustmentApprovalApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Component Variables

		/// <summary>
		/// ID under which the approval component is stored in CompList and then fetched with
		/// GetByID by every method that uses it.
		/// </summary>
		private const string m_OBJ_DepositAdjustmentApproval = "DepositAdjustmentApproval";

		/// <summary>
		/// Type name passed to CompList.Add together with the ID when the component is registered.
		/// </summary>
		private const string m_MON_DepositAdjustmentApproval = "Welririx.Billing.DepositAdjustmentApproval";

		#endregion
		#region Result Codes Structure

		/// <summary>
		/// ResultCodesApplet struct for custom AdjustDepositAdjustmentApprovalApplet Result Codes.
		/// </summary>
		public struct ResultCodesApplet
		{
			/// <summary>
			/// Code attached to each error Result raised when a component lookup or creation
			/// returns null.
			/// </summary>
			public static long NULLComponent = 0;
			public static long NOTFOUNDControl = 1;
		}

		#endregion
		#region Private Properties

		/// <summary>
		/// Gets the UrlName.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				// Page that InitView opens as the modal window.
				return PagePath + "/AdjustDepositAdjustmentApproval.aspx";
			}
		}

		#endregion

		/// <summary>
		/// AdjustDepositAdjustmentApprovalApplet constructor.
		/// </summary>
		public AdjustDepositAdjustmentApprovalApplet():base()
		{
		}

		#region Public Methods

        protected override Result SetDefaultValues()
        {
            Result result;
            result = Result.Success;

            // The component is added only after the base defaults succeed, so a base failure
            // leaves CompList without it and every later lookup reports NULLComponent.
            result += base.SetDefaultValues();
            if (result.IsSuccess)
                base.CompList.Add(m_MON_DepositAdjustmentApproval,
                                  m_OBJ_DepositAdjustmentApproval);

            return result;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

        /// <summary>
        /// This method is called from the Adjust Deposit applet's OnAdjustDepositClick when the
        /// adjustment needs approval.
        /// </summary>
        /// <returns></returns>
		public Result InitView(IDepositAdjustment p_objDepositAdjustment)
		{
			Result result;
			result = Result.Success;
			// The "as" cast gives null both when the ID is missing and when the stored object does
			// not implement the interface, and either case goes to the error branch.
			IDepositAdjustmentApproval objDepositAdjustmentApproval = CompList.GetByID(m_OBJ_DepositAdjustmentApproval) as IDepositAdjustmentApproval;
		
			if (objDepositAdjustmentApproval != null)
			{
                // The comments are copied in a separate step after the adjustment itself, and only
                // if that first copy succeeded.
                result += objDepositAdjustmentApproval.DepositAdjustment.CopyFrom(p_objDepositAdjustment);
        
                if (result.IsSuccess)
                    result += objDepositAdjustmentApproval.DepositAdjustment.Comments.CopyFrom(p_objDepositAdjustment.Comments);
			
                // For advanced approval, the approval level comes from the submitting level of the
                // caller's advance-approval instance; otherwise ApprovalLevel is left as it is
                // here.
                if (result.IsSuccess && p_objDepositAdjustment.IsAdvancedApprovalRequired)
                    objDepositAdjustmentApproval.ApprovalLevel = p_objDepositAdjustment.GetAdvanceApprovalInstance().SubmittingLevel;
            }
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent,
					ResultSeverity.Error, "DepositAdjustmentApproval component is null in InitView().");
			}
		
            // The 630 by 396 modal window opens only when the component was found and every copy
            // succeeded, so a failure returns the error without showing the page.
            if (result.IsSuccess)
                result += OpenModalWindow(this.PageUrl, 630, 396, "Adjustment Approval Submission");
		
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result;
			result = Result.Success;
			result += base.InitialLoad();		

            if (result.IsSuccess)
            {
                // The label reads the data InitView copied into the component, so it is built when
                // the page first loads rather than inside InitView.
                result += SetDescriptionLabelText();
            }

			return result;
		}
        
        /// <summary>
        /// This method is called from AdjustDepositAdjustmentApproval page on Submit button.
        /// </summary>
        /// <returns></returns>
        public Result OnAdjustmentApprovalSubmitClick()
        { 
            Result result;
            result = Result.Success;
            IDepositAdjustmentApproval objDepositAdjustmentApproval = this.CompList.GetByID(m_OBJ_DepositAdjustmentApproval) as IDepositAdjustmentApproval;
			
            if (objDepositAdjustmentApproval != null)
                result += objDepositAdjustmentApproval.SubmitDepositAdjustmentApproval();
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent,
                                     ResultSeverity.Error, "DepositAdjustmentApproval component is null in OnAdjustmentApprovalSubmitClick().");
            }

            // CloseModalView(true) runs only after a successful submit; on any failure the window
            // stays open and the error Result is returned.
            if (result.IsSuccess)
                result += this.CloseModalView(true);

            return result;
        }
		#endregion

		#region Private Methods

		/// <summary>
		/// Sets the description label text to the appropriate message.
		/// 
		/// The result of calling this function will be that the initial label message is
		/// overwritten. The label will read "<blank> needs <approval level> approval.
		/// </summary>
		/// <returns></returns>
		private Result SetDescriptionLabelText()
		{
			Result result;
			result = Result.Success;
			IDepositAdjustmentApproval objDepositAdjustmentApproval = this.CompList.GetByID(m_OBJ_DepositAdjustmentApproval) as IDepositAdjustmentApproval;

			if (objDepositAdjustmentApproval != null)
			{
                // If the account is set up to require Advanced Approval
                if (objDepositAdjustmentApproval.DepositAdjustment.IsAdvancedApprovalRequired)
                    return this.GetAdvancedApprovalText(objDepositAdjustmentApproval.DepositAdjustment);
                

                // On the ordinary path the stored amount goes through the adjustment type's
                // SetAmountSign and is written back, so the component itself keeps the re-signed
                // amount; if SetAmountSign fails the stored amount is left unchanged and no text
                // is built.
                decimal dAmount = objDepositAdjustmentApproval.DepositAdjustment.Amount;

                if (result.IsSuccess)
                {
                    result += objDepositAdjustmentApproval.DepositAdjustment.AdjustmentTypeSetup.SetAmountSign(ref dAmount);
                    if (result.IsSuccess)
                        objDepositAdjustmentApproval.DepositAdjustment.Amount = dAmount;
                }
				if (result.IsSuccess)
				{
					System.Text.StringBuilder sbText = new System.Text.StringBuilder();
					sbText.Append("This");
					
					sbText.Append(" " + objDepositAdjustmentApproval.DepositAdjustment.Amount.ToString("C"));

					// The leading space stays even when no branch matches, so with no designation
					// and an amount of exactly zero the sentence gets a doubled space and no
					// balance word.
					string sBalanceType = " ";
					
					// A Credit or Debit designation on the type setup decides the word; only when
					// it is neither does the sign decide, a negative amount reading credit and a
					// positive one debit.
					if (objDepositAdjustmentApproval.DepositAdjustment.AdjustmentTypeSetup.Designation.Equals(AdjustmentDesignation.Credit))
					{
						sBalanceType += "credit";
					}
					else if (objDepositAdjustmentApproval.DepositAdjustment.AdjustmentTypeSetup.Designation.Equals(AdjustmentDesignation.Debit))
					{
						sBalanceType += "debit";
					}
					else if (objDepositAdjustmentApproval.DepositAdjustment.Amount < 0)
					{
						sBalanceType += "credit";
					}
					else if (objDepositAdjustmentApproval.DepositAdjustment.Amount > 0)
					{
						sBalanceType += "debit";
					}
					sbText.Append(sBalanceType);

					sbText.Append(" deposit adjustment of type");

					// Example: amount 25, Credit designation, code ABC, description Refund and
					// level name L2 give "This 25 credit deposit adjustment of type ABC - Refund
					// needs L2 approval.", with 25 shown in the current culture's currency format.
					sbText.Append(" " + objDepositAdjustmentApproval.DepositAdjustment.AdjustmentTypeSetup.Code);
					sbText.Append(" - " + objDepositAdjustmentApproval.DepositAdjustment.AdjustmentTypeSetup.Description);

					sbText.Append(" needs");

					string sPermittedApprovalLevel = NullDefault.StringDefault;

					// If the adjustment type is Advanced Approved, use the approval level of the adjustment
					if (objDepositAdjustmentApproval.DepositAdjustment.IsAdvancedApprovalRequired)
						sPermittedApprovalLevel = objDepositAdjustmentApproval.DepositAdjustment.ApprovalLevel.ApprovalLevelName; 
					else
						result += GetPermittedApprovalLevelName(objDepositAdjustmentApproval.DepositAdjustment.Amount, objDepositAdjustmentApproval.DepositAdjustment.AdjustmentTypeSetup.LineItemSetupKey, out sPermittedApprovalLevel);
				
					// If the approval-level lookup fails, the label keeps its initial text and the
					// failure is returned.
					if (result.IsSuccess)
					{
						sbText.Append(" " + sPermittedApprovalLevel);
						sbText.Append(" approval.");
				
						// The label is found by ID at run time; if it is not found the text is
						// dropped and the Result still reports success.
						Welririx.UI.Web.Controls.Label lblDescription = (Welririx.UI.Web.Controls.Label)this.FindControl("lblDescription");
						if (lblDescription != null)
						{
							lblDescription.Text = sbText.ToString();
						}
					}
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent,
					ResultSeverity.Error, "DepositAdjustmentApproval component is null in SetDescriptionLabelText().");
			}
			return result;
		}

		/// <summary>
		/// Display the appropriate message for Advanced Approved adjustments
		/// </summary>
		/// <param name="adjustment"></param>
		/// <returns></returns>
		private Result GetAdvancedApprovalText(Welririx.Billing.IDepositAdjustment adjustment)
		{
			Result result = Result.Success;
            string sRetVal = NullDefault.StringDefault;

			// Only an approval level key above 1 produces a message; otherwise the label is set to
			// NullDefault.StringDefault, replacing its initial text.
			if(adjustment.ApprovalLevel.ApprovalLevelKey > 1)
			{
				System.Text.StringBuilder sbText = new System.Text.StringBuilder();
				// The description is appended after a space only when it is non-empty, so a blank
				// description leaves the code alone.
				sbText.Append(adjustment.AdjustmentTypeSetup.Code);
				if(adjustment.AdjustmentTypeSetup.Description.Length > 0)
				{
					sbText.Append(" ");
					sbText.Append(adjustment.AdjustmentTypeSetup.Description);
				}

                String[] args = new String[2]{adjustment.Amount.ToString("C"),sbText.ToString()};
                // The localized AdvancedApprovalRequired string receives the currency-formatted
                // amount as its first argument and the code-plus-description text as its second.
                sRetVal = LoadLocalString("AdvancedApprovalRequired", args);		}

			Welririx.UI.Web.Controls.Label lblDescription = (Welririx.UI.Web.Controls.Label)this.FindControl("lblDescription");
			if(lblDescription != null)
			{
				lblDescription.Text = sRetVal;
			}
			// Result is never changed after being set to Success, so this method always returns
			// success, even when the label is not found.
			return result;
		}

		/// <summary>
		/// This gets the approval level name for this amount in the parameter.
		/// </summary>
		/// <param name="dAmount"></param>
		/// <param name="iLineItemSetupKey"></param>
		/// <param name="sApprovalLevelName"></param>
		/// <returns></returns>
		private Result GetPermittedApprovalLevelName(decimal dAmount, int iLineItemSetupKey, out string sApprovalLevelName)
		{
			Result result;
			result = Result.Success;
			sApprovalLevelName = NullDefault.StringDefault;
			// A new approval link collection is created for the current user on every call.
			Welririx.Billing.IApprovalLinkCollection col = this.NewComponent("Welririx.Billing.ApprovalLinkCollection", base.CurrentUser) as Welririx.Billing.IApprovalLinkCollection;

			if (col != null)
			{
				col.LineItemSetup = iLineItemSetupKey;
				// Sorting by Amount in ascending order is what lets the loop below stop at the
				// first qualifying link.
				result += col.SetOrderBy("Amount", OrderByDirection.Ascending);
				if(result.IsSuccess)
					result += col.Load();
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent,
					ResultSeverity.Error, "ApprovalCollection is null in GetPermittedApprovalLevelName");
			}

			if (result.IsSuccess)
			{
                // Picks the first link whose Amount is at least the absolute adjustment amount,
                // which is the smallest threshold covering it. Example: thresholds 100, 500 and
                // 1000 with an amount of -250 compare against 250, skip 100, and return the level
                // name of the 500 link. If no threshold covers the amount, the name stays
                // NullDefault.StringDefault while the Result is still success.
                foreach (IApprovalLink objApprovalLink in col)
                {
					if (objApprovalLink.Amount >= Math.Abs(dAmount))
					{
						sApprovalLevelName = objApprovalLink.ApprovalLevel.Name;
						break;
					}
				}
			}
			return result;
		}
		#endregion
	}
}
