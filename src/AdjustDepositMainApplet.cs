/*
 * Runs a modal deposit-adjustment page for one account, built around a single deposit adjustment
 * component. SetDefaultValues creates that component and stores it in CompList under a fixed name,
 * and the handlers below fetch it again by that name, so it holds all state shared between them.
 * InitView sets the account key on it before opening the modal page, and SetControlsOnLoad, run
 * from InitialLoad, loads the account by that key and fills in the adjusting employee. Change and
 * popup handlers fill the bill type, adjustment type, amount, reason, priority and adjusted-by
 * values. OnAdjustDepositClick then runs a chain of checks and either saves the adjustment, opens
 * the approval applet or shows a message. Problems are reported by adding error Results, not by
 * throwing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Core.ServerApplication;
using System.Collections;

namespace Welririx.Billing
{
    /// <summary>
    /// Summary description for AdjustDepositMainApplet.
    /// </summary>
    public class AdjustDepositMainApplet : ChildVisualApplet
    {
        #region Private Members

        // Component Names
        private const string m_DepositAdjustment = "DepositAdjustment";
        // Component Monikers
        private const string m_DepositAdjustmentMoniker = "Welririx.Billing.DepositAdjustment";
        /// <summary>
        /// Passed to NewComponent in OnAdjustDepositClick to check the amount against approval-link
        /// limits. This check is used only when the adjustment has no advanced-approval instance.
        /// </summary>
        private const string m_ApprovalLinksMoniker = "Welririx.Billing.ApprovalLinkCollection";
        /// <summary>
        /// Passed to NewComponent in OnAdjustmentTypeChange to look up an active DAJ line item
        /// setup by its typed code.
        /// </summary>
        private const string m_LineItemSetups = "Welririx.Billing.LineItemSetupCollection";
        /// <summary>
        /// Passed to NewComponent in ValidateBillType to load the active bill types that match the
        /// typed bill type.
        /// </summary>
        private const string m_BILLTYPESMoniker = "Welririx.Billing.BillTypeCollection";
        private const string m_BILLTYPELINEITEMSETUPSMoniker = "Welririx.Billing.BillTypeLineItemSetupCollection";

        // Applet Monikers
        private const string m_AdjustDepositAdjustmentTypePopupApplet = "Welririx.Billing.AdjustDepositAdjustmentTypePopupApplet";
        /// <summary>
        /// Child applet that OnAdjustDepositClick opens with the component itself as its argument
        /// when an adjustment needs approval. Its close callback, OnAdjustmentApprovalPopupClose,
        /// only closes this modal view.
        /// </summary>
        private const string m_AdjustDepositAdjustmentApprovalApplet = "Welririx.Billing.AdjustDepositAdjustmentApprovalApplet";
        /// <summary>
        /// Search popup opened by OnAdjustmentTypePopupSelect. It is limited to the DAJ setups
        /// linked to the chosen bill type, and the chosen row returns through
        /// OnAdjustmentTypePopupClose.
        /// </summary>
        private const string m_LINEITEMSEARCHApplet = "Welririx.Billing.LineItemSearchApplet";
        /// <summary>
        /// Lookup popup opened by OnBillTypePopupSelect. The row the user picks comes back through
        /// OnBillTypePopupClose.
        /// </summary>
        private const string m_BILLTYPESEARCHApplet = "Welririx.Billing.TransactionLookupBillTypePopupApplet";
        
        // Controls Id's
        private const string m_AdjustedByEditBox = "ebAdjustedBy";
        /// <summary>
        /// The server fills this name box with CmdSetControlValue in SetControlsOnLoad and
        /// OnAdjustedByChange. Nothing on the component is bound to it directly.
        /// </summary>
        private const string m_AdjustedByNameEditBox = "ebAdjustedByName";
        /// <summary>
        /// Receives the InvalidAdjustment and InvalidAdjustmentType validation messages.
        /// </summary>
        private const string m_AdjustmentTypeEditBox = "ebAdjustmentType";
        /// <summary>
        /// The reason and priority handlers read the code boxes through GetDecoratedName. They
        /// write the description boxes through either SetControlValue with the decorated name or
        /// SetControlValueContaining with the bare ID.
        /// </summary>
        private const string REASON_EDITBOX = "ebReason";
        private const string REASON_DESC_EDITBOX = "ebReasonDesc";
        private const string PRIORITY_EDITBOX = "ebPriority";
        private const string PRIORITY_DESC_EDITBOX = "ebPriorityDesc";
        /// <summary>
        /// Receives the InvalidBillType and NoDepositAdjustmentTypeSetupAssociated messages.
        /// </summary>
        private const string m_BILLTYPEEditBox = "ebBillType";
        private const string m_BILLTYPEDESCRIPTIONEditBox = "ebBillTypeDescription";
        #endregion Private Members

        /// <summary>
        /// The modal page that InitView opens, resolved under the base class PagePath.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return PagePath + "/AdjustDepositMain.aspx";
            }
        }

        #region Constructor
        /// <summary>
        /// Default Constructor
        /// </summary>
        public AdjustDepositMainApplet()
        {

        }
        #endregion Constructor


        #region Protected Methods
        /// <summary>
        /// Creates the deposit adjustment component and adds it to the component list.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            // The base defaults run first, and the adjustment component is created only if they
            // succeed.
            Result result = Result.Success;
            result += base.SetDefaultValues();

            if (result.IsSuccess)
            {
                // If NewComponent returns null or something that is not an IDepositAdjustment,
                // nothing is added and no error is returned here. Each later handler then reports
                // a NULLComponent result when its lookup by name finds nothing.
                IDepositAdjustment objDepositAdjustment = NewComponent(m_DepositAdjustmentMoniker, CurrentUser) as IDepositAdjustment;

                if (objDepositAdjustment != null)
                {
                    // Registers the component under the name that every later CompList.GetByID
                    // call in this class uses.
                    CompList.Add(objDepositAdjustment, m_DepositAdjustment);
                }
            }
            return result;
        }

        /// <summary>
        /// Adds no cleanup of its own and defers entirely to the base class.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        } // CleanUpStateSettings
        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// method for showing adjust deposit model window upon user request
        /// </summary>
        public Result InitView(int iAccountKey)
        {
            Result result = Result.Success;
            // If the user lacks the DepositAdjust right, no window opens and the method still
            // returns Success, so the caller sees no error.
            if (CurrentUser.HasAccess("DepositAdjust"))
            {
                IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

                if (objDepositAdjustment != null)
                {
                    // SetControlsOnLoad later loads the account by this key, so it must be set
                    // before the page loads.
                    objDepositAdjustment.Account.AccountKey = iAccountKey;
                }
                else
                {
                    // When the component is missing, this error makes the IsSuccess check below
                    // skip opening the window.
                    result += new Result(
                        this,
                        ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error,
                        "Adjustment component is null in SetControlsOnLoad"
                        );
                }

                if (result.IsSuccess)
                {
                    // Opens the page with sizes 650 and 558 and the title Deposit Adjustment. This
                    // happens only when the right was granted and the component was found.
                    result += OpenModalWindow(PageUrl, 650, 558, "Deposit Adjustment");
                }
            }
            return result;
        }

        /// <summary>
        /// Applet's initial load.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            // SetControlsOnLoad runs only after the base initial load succeeds, so a base failure
            // leaves the fields unset.
            result += base.InitialLoad();

            if (result.IsSuccess)
            {
                result += SetControlsOnLoad();
            }

            return result;
        }

        /// <summary>
        /// Adjust Deposit
        /// </summary>
        public Result OnAdjustDepositClick()
        {
            // This is the save path, with a check at each level. Page controls must validate
            // first. The chosen adjustment type must be one of the bill type's line item setups,
            // and its key must be above 1. A credit must fit within the deposit demand. Only after
            // all of these does approval handling decide between direct posting, approval or a
            // message.
            Result result = Result.Success;
            // If page validation fails, none of the branches below run and the method returns
            // Success.
            if (ValidatePageControls())
            {
                IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

                if (objDepositAdjustment != null)
                {
                    bool isLineItemAssociated = NullDefault.BoolDefault;
                    // Reloads the bill type by key and searches its line item setups for the key
                    // of the selected adjustment type. The flag stays false on any failure.
                    result += ValidateBillTypeLineItemSetupAssociation(objDepositAdjustment, out isLineItemAssociated);
                    if (result.IsSuccess)
                    {
                        if (isLineItemAssociated)
                        {
                            // A key of 1 or below counts as no usable adjustment type. Such keys
                            // end here with InvalidAdjustmentType on the adjustment type box.
                            if (objDepositAdjustment.AdjustmentTypeSetup.LineItemSetupKey > 1)
                            {
                                // Validate if the amount has exceeded the deposit amount.
                                bool isAdjustmentAmountValid = NullDefault.BoolDefault;
                                // Only credits can fail this check; a debit always passes, as
                                // ValidateAdjustmentAmount shows.
                                result += ValidateAdjustmentAmount(objDepositAdjustment, out isAdjustmentAmountValid);
                                if (result.IsSuccess)
                                {
                                    if (isAdjustmentAmountValid)
                                    {
                                        bool isApprovalRequired = NullDefault.BoolDefault;
                                        // Created for every save that reaches this point, but only
                                        // the branch without an advanced-approval instance reads
                                        // it.
                                        IApprovalLinkCollection ApprovalLinkCol  = NewComponent(m_ApprovalLinksMoniker, CurrentUser) as IApprovalLinkCollection;
                                        // If the component provides an advanced-approval instance,
                                        // that instance alone decides the outcome. The
                                        // approval-link limit check below is then skipped.
                                        IAdvancedApproval advanceApproval = objDepositAdjustment.GetAdvanceApprovalInstance();
                                        if (advanceApproval != null)
                                        {
                                            // Submit(true) must succeed before either branch runs.
                                            // The branch is then chosen from
                                            // TargetLevel.ApprovalLevelKey, which is read after
                                            // Submit.
                                            result += advanceApproval.Submit(true);
                                            // Example: a target level key of 2 sends the
                                            // adjustment to the approval applet, while a key of 1
                                            // or below adds it directly through Add.
                                            if (result.IsSuccess && objDepositAdjustment.TargetLevel.ApprovalLevelKey > 1)
                                            {
                                                result = result + CallChildApplet(m_AdjustDepositAdjustmentApprovalApplet, OnAdjustmentApprovalPopupClose, objDepositAdjustment);
                                            }
                                            else if (result.IsSuccess)
                                            {
                                                // The modal closes only if Add succeeds; otherwise
                                                // the page stays open and the error result is
                                                // returned.
                                                result += advanceApproval.Add();
                                                if(result.IsSuccess)
                                                {
                                                    result += CloseModalView(true);
                                                }
                                                
                                            }
                                        }
                                        else
                                        {
                                            // If the collection could not be created, an error
                                            // result is added. The IsSuccess check below then
                                            // stops the path, and isApprovalRequired keeps its
                                            // default value.
                                            if (ApprovalLinkCol != null)
                                            {
                                                // Scopes the limit check to the adjustment type's
                                                // line item setup.
                                                ApprovalLinkCol.LineItemSetup = objDepositAdjustment.AdjustmentTypeSetup.LineItemSetupKey;
                                                // Passes the signed Amount, so a debit reaches
                                                // CheckMaxAmount as a negative value. The flag is
                                                // set through the ref argument.
                                                result += ApprovalLinkCol.CheckMaxAmount(objDepositAdjustment.Amount, ref isApprovalRequired);
                                            }
                                            else
                                            {
                                                result += new Result(
                                                    this,
                                                    ResultCodesApplet.NULLComponent,
                                                    ResultSeverity.Error,
                                                    "ApprovalLinkCollection is null in OnAdjustDepositClick"
                                                );
                                            }
                                            if (result.IsSuccess)
                                            {
                                                // If CheckMaxAmount leaves the flag false, nothing
                                                // is saved and the InvalidAmount message box is
                                                // shown instead.
                                                if (isApprovalRequired)
                                                {
                                                    bool isAdjustmentTypeApproved = NullDefault.BoolDefault;
                                                    // The adjustment type's own approval check decides
                                                    // whether this user can post the amount directly,
                                                    // also through a ref flag.
                                                    result += objDepositAdjustment.AdjustmentTypeSetup.CheckForApproval(objDepositAdjustment.Amount, ref isAdjustmentTypeApproved);
                                                    if (result.IsSuccess)
                                                    {
                                                        if (isAdjustmentTypeApproved)
                                                        {
                                                            // Saves the approved adjustment and applies the
                                                            // related credit in one component call. The modal
                                                            // closes only if that call succeeds.
                                                            result += objDepositAdjustment.AddApprovedAdjustmentAndApplyNecessaryCredit();
                                                            if (result.IsSuccess)
                                                            {
                                                                result += CloseModalView(true);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            //post approval event
                                                            result = result + CallChildApplet(m_AdjustDepositAdjustmentApprovalApplet, OnAdjustmentApprovalPopupClose, objDepositAdjustment);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Passing NullDefault.StringDefault as the control
                                                    // ID makes DisplayMessage open a message box instead
                                                    // of setting a field validation message.
                                                    result += DisplayMessage("InvalidAmount",NullDefault.StringDefault);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Reached when the adjustment type is linked to the bill type but
                                // its key is 1 or below.
                                result += DisplayMessage("InvalidAdjustmentType", m_AdjustmentTypeEditBox);
                            }
                        }
                        else
                        {
                            // Reached when the selected adjustment type is not among the bill
                            // type's line item setups.
                            result += DisplayMessage("InvalidAdjustment", m_AdjustmentTypeEditBox);
                        }
                    }
                }
                else
                {
                    // Reached only after page validation passed but the component could not be
                    // found.
                    result += new Result(
                        this,
                        ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error,
                        "DepositAdjustment component is null in OnAdjustDepositClick()."
                        );
                }
            }
            return result;
        }

        /// <summary>
        /// Callback for the approval applet. Whatever the applet returns in arrInfo is ignored, and
        /// the modal simply closes.
        /// </summary>
        public Result OnAdjustmentApprovalPopupClose(params object[] arrInfo)
        {
            Result objResult = Result.Success;
            // Passing true to CloseModalView here matches the direct-save branches of
            // OnAdjustDepositClick.
            objResult += this.CloseModalView(true);
            return objResult;
        }
        /// <summary>
        /// Clear Deposit Click
        /// </summary>
        public Result OnClearAdjustDepositClick()
        {
            // Resets the amount, then clears the adjustment type, reason, priority, comments and
            // bill type in that order, stopping at the first failure. Anything after a failed
            // Clear keeps its value. The account, adjusted-by employee and adjustment time are
            // never touched.
            Result result = Result.Success;

            IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

            if (objDepositAdjustment != null)
            {
                // Clearing the amount does not re-sign it; the sign is only set again when
                // CheckAmountSign runs later.
                objDepositAdjustment.Amount = NullDefault.DecimalDefault;
                result += objDepositAdjustment.AdjustmentTypeSetup.Clear();

                if (result.IsSuccess)
                {
                    result += objDepositAdjustment.Reason.Clear();
                }

                if (result.IsSuccess)
                {
                    result += objDepositAdjustment.Priority.Clear();
                }
                if (result.IsSuccess)
                {
                    result += objDepositAdjustment.Comments.Clear();
                }

                if (result.IsSuccess)
                {
                    result += objDepositAdjustment.BillType.Clear();
                }
            }
            else
            {
                result += new Result(
                    this,
                    ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error,
                    "DepositAdjustment component is null in OnClearAccountClick()."
                    );
            }

            return result;
        }

        /// <summary>
        /// Adjustment Type Popup Window select event handler
        /// </summary>
        public Result OnAdjustmentTypePopupSelect()
        {
            Result result = Result.Success;
            IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

            if (objDepositAdjustment != null)
            {
                // The adjustment type search is scoped by the bill type, so a key above 1 must
                // already be set, usually by the bill type popup or by OnBillTypeChange.
                if (objDepositAdjustment.BillType.BillTypeKey > 1)
                {
                    try
                    {
                        // Collects the keys of the bill type's line item setups whose type
                        // indicator is DAJ. The search popup is limited to these keys, so an empty
                        // list means there is nothing to choose from.
                        ArrayList objLineItemKeys = new ArrayList();
                        foreach (IBillTypeLineItemSetup objBillTypeLineItemSetup in objDepositAdjustment.BillType.BillTypeLineItemSetups)
                        {
                            if (objBillTypeLineItemSetup.LineItemSetup.TypeIndicator == LineItemSetupTypeIndicator.DAJ)
                            {
                                objLineItemKeys.Add(objBillTypeLineItemSetup.LineItemSetup.LineItemSetupKey);
                            }
                        }

                        if (objLineItemKeys.Count > 0)
                        {
                            // Passes the DAJ indicator, the current adjustment type code, the bill
                            // type's billing family and the allowed keys, with the flags as the
                            // search applet expects them. The selection returns through
                            // OnAdjustmentTypePopupClose.
                            result = result + CallChildApplet(m_LINEITEMSEARCHApplet, new EventDelegate(OnAdjustmentTypePopupClose), LineItemSetupTypeIndicator.DAJ, objDepositAdjustment.AdjustmentTypeSetup.Code, true, objDepositAdjustment.BillType.BillingFamily, objLineItemKeys, true);
                        }
                        else
                        {
                            // Shown when the bill type has no DAJ line item setups, so the user is
                            // told to pick another bill type.
                            result += DisplayMessage("NoDepositAdjustmentTypeSetupAssociated", m_BILLTYPEEditBox);
                        }
                    }
                    catch
                    {
                        // Any exception while walking the setups becomes a FAILEDOperation result
                        // instead of propagating out of the handler.
                        result += new Result(
                            this,
                            ResultCodesApplet.FAILEDOperation,
                            ResultSeverity.Error,
                            "Operation Failed to create ArrayList in OnAdjustmentTypePopupSelect()."
                        );
                    }
                }
                else
                {
                    result += DisplayMessage("InvalidBillType", m_BILLTYPEEditBox);
                }
            }
            else
            {
                result += new Result(
                    this,
                    ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error,
                    "DepositAdjustment component is nul in OnAdjustmentTypePopupSelect()."
                    );
            }

            return result;
        }

        /// <summary>
        /// Adjustment Type Popup Window Close event handler
        /// </summary>
        public Result OnAdjustmentTypePopupClose(params object[] arrInfo)
        {
            Result result = Result.Success;

            // A null or empty argument list returns Success without changing anything.
            if (arrInfo != null && arrInfo.Length > 0)
            {
                // A hard cast, so the first argument must be a GridState. The reason and priority
                // popups instead use as and a null check.
                GridState stateGrid = (GridState)arrInfo[0];

                // Only the first selected row is read, even if more rows were selected.
                if (stateGrid.SelectedRows.Count > 0)
                {
                    IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

                    if (objDepositAdjustment != null)
                    {
                        // The code, description and key are read by grid column name. The key is
                        // needed for the LoadByKey call below.
                        objDepositAdjustment.AdjustmentTypeSetup.Code = Converter.CastToString(stateGrid.SelectedRows[0].Cells["LineItemSetup.Code"].Value);
                        objDepositAdjustment.AdjustmentTypeSetup.Description = Converter.CastToString(stateGrid.SelectedRows[0].Cells["LineItemSetup.Description"].Value);
                        objDepositAdjustment.AdjustmentTypeSetup.LineItemSetupKey = Converter.CastToInt(stateGrid.SelectedRows[0].Cells["LineItemSetup.LineItemSetupKey"].Value);
                        // The rest of the picked setup, its designation among it, is loaded by key.
                        result += objDepositAdjustment.AdjustmentTypeSetup.LoadByKey();

                        // Re-signs the current amount to match the new type's designation. It runs
                        // whatever LoadByKey returned.
                        CheckAmountSign(objDepositAdjustment);
                    }
                    else
                    {
                        result += new Result(
                            this,
                            ResultCodesApplet.NULLComponent,
                            ResultSeverity.Error,
                            "DepositAdjustment component is nul in OnAdjustmentTypeChange()."
                            );
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// BillType Popup Window select event handler
        /// </summary>
        public Result OnBillTypePopupSelect()
        {
            Result result = Result.Success;
            IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

            if (objDepositAdjustment != null)
            {
                // Passes the current bill type code and true to the lookup applet. The choice
                // comes back through OnBillTypePopupClose.
                result = result + CallChildApplet(m_BILLTYPESEARCHApplet, new EventDelegate(OnBillTypePopupClose), objDepositAdjustment.BillType.BillType, true);
            }
            else
            {
                result += new Result(
                    this,
                    ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error,
                    "DepositAdjustment component is null in OnBillTypePopupSelect()."
                    );
            }

            return result;
        }

        /// <summary>
        /// BillType Popup Window Close event handler
        /// </summary>
        public Result OnBillTypePopupClose(params object[] p_GridState)
        {
            Result result = Result.Success;

            if (p_GridState != null && p_GridState.Length > 0)
            {
                // A hard cast, as in OnAdjustmentTypePopupClose. The first argument must be a
                // GridState.
                GridState stateGrid = (GridState)p_GridState[0];

                if (stateGrid.SelectedRows.Count > 0)
                {
                    IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

                    if (objDepositAdjustment != null)
                    {
                        // These cells are read with GetByInternalColumnID, whereas the adjustment
                        // type popup indexes cells by column name.
                        objDepositAdjustment.BillType.BillType = Converter.CastToString(stateGrid.SelectedRows[0].Cells.GetByInternalColumnID("BillType").Value);
                        objDepositAdjustment.BillType.Description = Converter.CastToString(stateGrid.SelectedRows[0].Cells.GetByInternalColumnID("Description").Value);
                        // Later steps depend on this key. OnAdjustmentTypePopupSelect and
                        // OnAdjustmentTypeChange both require it to be above 1.
                        objDepositAdjustment.BillType.BillTypeKey = Converter.CastToInt(stateGrid.SelectedRows[0].Cells.GetByInternalColumnID("BillTypeKey").Value);
                    }
                    else
                    {
                        result += new Result(
                            this,
                            ResultCodesApplet.NULLComponent,
                            ResultSeverity.Error,
                            "DepositAdjustment component is null in OnBillTypePopupClose()."
                            );
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Event Handler when bill type changes
        /// </summary>
        public Result OnBillTypeChange()
        {
            Result result = Result.Success;

            IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

            if (objDepositAdjustment != null)
            {
                bool isBillTypeValid = false;
                // ValidateBillType copies the first active match onto the component, or shows
                // InvalidBillType when nothing matches. An empty entry returns false with no
                // message.
                result += ValidateBillType(objDepositAdjustment, out isBillTypeValid);

                // On an invalid or empty entry the bill type is cleared so that no earlier key or
                // description remains. The typed text is then put back. Example: typing an unknown
                // code clears the key and description but leaves the typed code on the component.
                if (result.IsSuccess && !isBillTypeValid)
                {
                    string sNewBillType = objDepositAdjustment.BillType.BillType;

                    result += objDepositAdjustment.BillType.Clear();

                    if (result.IsSuccess)
                    {
                        objDepositAdjustment.BillType.BillType = sNewBillType;
                    }
                }
            }
            else
            {
                result += new Result(
                    this,
                    ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error,
                    "Adjustment component is nul in OnBillTypeChange()."
                    );
            }

            return result;
        }

        /// <summary>
        /// Event handler for adjusted by textbox.
        /// </summary>
        public Result OnAdjustedByChange()
        {
            Result result = Result.Success;
            IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

            if (objDepositAdjustment != null)
            {
                // Load resolves the typed employee ID. Success with no data means the ID is
                // unknown, and TooManyRows falls back to a popup search.
                result += objDepositAdjustment.AdjustedBy.Load();

                if (result.IsSuccess)
                {
                    if (!result.IsNoDataFound)
                    {
                        // Shows the loaded employee's name beside the ID.
                        result += Page.AddCommand(new CmdSetControlValue(m_AdjustedByNameEditBox, objDepositAdjustment.AdjustedBy.Name));
                    }
                    else
                    {
                        // For an unknown ID, the name box is emptied and InvalidEmployeeID is
                        // attached to the ID box.
                        result += Page.AddCommand(new CmdSetControlValue(m_AdjustedByNameEditBox, NullDefault.StringDefault));
                        result += DisplayMessage("InvalidEmployeeID", m_AdjustedByEditBox);
                    }
                }
                else if (result.Code == ResultCodes.TooManyRows)
                {
                    // Resetting to Success keeps the TooManyRows result from being reported to the
                    // user as an error.
                    result = Result.Success;
                    result += Page.AddCommand(new CmdSetControlValue(m_AdjustedByNameEditBox, NullDefault.StringDefault));
                    // Opens the system search on the adjusted-by employee ID path of the deposit
                    // adjustment component.
                    result += SystemPopupSearch(m_DepositAdjustmentMoniker, "DepositAdjustment.AdjustedBy.EmployeeID");
                }
            }
            else
            {
                result += new Result(
                    this,
                    ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error,
                    "DepositAdjustment component is nul in OnAdjustedByChange()."
                    );
            }

            return result;
        }

        /// <summary>
        /// Event handler when amount is changed
        /// </summary>
        public Result OnChangeAmount()
        {
            // Always returns Success; if the component is missing, the change is simply ignored.
            IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

            if (objDepositAdjustment != null)
            {
                CheckAmountSign(objDepositAdjustment);
            }

            return Result.Success;
        }

        /// <summary>
        /// Sets the amount's sign from the adjustment type's designation: Debit makes it negative
        /// and Credit makes it positive. Example: 25 becomes -25 for a debit, and -25 becomes 25
        /// for a credit. Any other designation leaves the amount as it is.
        /// </summary>
        private void CheckAmountSign(IDepositAdjustment adjustment)
        {
            if (adjustment.AdjustmentTypeSetup.Designation.Equals(AdjustmentDesignation.Debit))
            {
                adjustment.Amount = -Math.Abs(adjustment.Amount);
            }
            else if (adjustment.AdjustmentTypeSetup.Designation.Equals(AdjustmentDesignation.Credit))
            {
                adjustment.Amount = Math.Abs(adjustment.Amount);
            }
        }
        
        /// <summary>
        /// Event handler when Adjustment  type is changed
        /// </summary>
        public Result OnAdjustmentTypeChange()
        {
            Result result = Result.Success;

            IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

            if (objDepositAdjustment != null)
            {
                // Like the adjustment type popup, this lookup requires a bill type key above 1
                // first.
                if (objDepositAdjustment.BillType.BillTypeKey > 1)
                {
                    ILineItemSetupCollection objLineItemSetupCollection = NewComponent(m_LineItemSetups, CurrentUser) as ILineItemSetupCollection;

                    if (objLineItemSetupCollection != null)
                    {
                        // Looks up an ACTIVE line item setup with the DAJ indicator for the typed
                        // code.
                        result += objLineItemSetupCollection.GetLineItemSetup(objDepositAdjustment.AdjustmentTypeSetup.Code, "ACTIVE", LineItemSetupTypeIndicator.DAJ);
                    }
                    else
                    {
                        result += new Result(
                            this,
                            ResultCodesApplet.NULLComponent,
                            ResultSeverity.Error,
                            "LineItemSetupCollection component is nul in OnAdjustmentTypeChange()."
                            );
                    }

                    if (result.IsSuccess)
                    {
                        // The first match is copied onto the adjustment type, and the amount is
                        // then re-signed for its designation.
                        if (objLineItemSetupCollection.Count > 0)
                        {
                            result += objDepositAdjustment.AdjustmentTypeSetup.CopyFrom(objLineItemSetupCollection[0] as ILineItemSetup);
                            CheckAmountSign(objDepositAdjustment);
                        }
                        else
                        {
                            // With no match, the key and description are reset so that a
                            // previously matched setup does not remain. InvalidAdjustmentType is
                            // then shown.
                            objDepositAdjustment.AdjustmentTypeSetup.LineItemSetupKey = NullDefault.IntDefault;
                            objDepositAdjustment.AdjustmentTypeSetup.Description = NullDefault.StringDefault;

                            result += DisplayMessage("InvalidAdjustmentType", m_AdjustmentTypeEditBox);
                        }
                    }
                }
                else
                {
                    result += DisplayMessage("InvalidBillType", m_BILLTYPEEditBox);
                }
            }
            else
            {
                result += new Result(
                    this,
                    ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error,
                    "DepositAdjustment component is nul in OnAdjustmentTypeChange()."
                    );
            }

            return result;
        }

        /// <summary>
        /// Event Handler When Reason Code is entered
        /// </summary>
        public Result OnReasonChange()
        {
            Result result = Result.Success;
            IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;
            if (objDepositAdjustment != null)
            {
                // The entered text only decides between loading and clearing. Load is called on
                // the component's Reason rather than being given this text.
                string sEnteredReason = (GetControlValue(GetDecoratedName(REASON_EDITBOX))).ToString();
                if (!(sEnteredReason.IsNullOrWhitespace()))
                {
                    result += objDepositAdjustment.Reason.Load();

                    if (result.IsSuccess)
                    {
                        // A successful load with no data means the reason code is unknown.
                        if (result.IsNoDataFound)
                        {
                            result += DisplayMessage("InvalidReason", REASON_EDITBOX);
                        }
                        else
                        {
                            // Writes the loaded reason description through the decorated control
                            // name.
                            result += SetControlValue(GetDecoratedName(REASON_DESC_EDITBOX), objDepositAdjustment.Reason.Description);
                        }
                    }

                    // Need to show the popup search on TooManyRows
                    else if (result.Code == ResultCodes.TooManyRows)
                    {
                        //We need to set the result to success otherwise the result message box will appear
                        result = Result.Success;
                        result += SystemPopupSearch(m_DepositAdjustmentMoniker, "DepositAdjustment.Reason.Code");
                    }
                }
                else
                {
                    // A blank entry clears the reason, ignoring the result of Clear, and empties
                    // the description box.
                    objDepositAdjustment.Reason.Clear();
                    result += SetControlValueContaining(REASON_DESC_EDITBOX, NullDefault.StringDefault);
                }
            }
            else
            {
                result += new Result(this,
                    ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error,
                    LoadLocalString("AdjustmentNullOnReasonChange"));
            }

            return result;
        }

        /// <summary>
        /// Event Handler when the Reason Code popup is clicked
        /// </summary>
        public Result OnClickReasonPopup()
        {
            Result objResult = Result.Success;
            // Opens the generic search window. The selection returns through OnCloseReasonPopup.
            objResult += OpenGenericSearchWindow(new EventDelegate(OnCloseReasonPopup), true, true);
            return objResult;
        }

        /// <summary>
        /// Close Reason Popup Window
        /// </summary>
        public Result OnCloseReasonPopup(params object[] p_oParams)
        {
            Result objResult = Result.Success;
            if (p_oParams != null && p_oParams.Length > 0)
            {
                // A soft cast, so an argument that is not a GridState is ignored without error.
                GridState stateGrid = p_oParams[0] as GridState;
                if (stateGrid != null && stateGrid.SelectedRows.Count > 0)
                {
                    IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;
                    if (objDepositAdjustment != null)
                    {
                        // Only the code is taken from the row; LoadByKey then fills in the rest,
                        // including the description.
                        objDepositAdjustment.Reason.Code = Converter.CastToString(stateGrid.SelectedRows[0].Cells.GetByInternalColumnID("Code").Value);
                        objResult += objDepositAdjustment.Reason.LoadByKey();
                        if (objResult.IsSuccess)
                        {
                            objResult += SetControlValueContaining(REASON_DESC_EDITBOX, objDepositAdjustment.Reason.Description);
                        }
                    }
                    else
                    {
                        objResult += new Result(this,
                        ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error,
                        LoadLocalString("AdjustmentNullOnCloseReasonPopup"));
                    }

                }
            }

            return objResult;
        }

        /// <summary>
        /// Event Handler when Priority is entered
        /// </summary>
        public Result OnPriorityChange()
        {
            Result result = Result.Success;
            IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

            if (objDepositAdjustment != null)
            {
                // Works like OnReasonChange: the entered text only decides between loading the
                // priority and clearing it.
                string sEnteredPriority = (GetControlValue(GetDecoratedName(PRIORITY_EDITBOX))).ToString();
                if (!(sEnteredPriority.IsNullOrWhitespace()))
                {
                    // Load works from the component's Priority. TooManyRows leads to the popup
                    // search below.
                    result += objDepositAdjustment.Priority.Load();

                    if (result.IsSuccess)
                    {
                        if (result.IsNoDataFound)
                        {
                            result += DisplayMessage("InvalidPriority", PRIORITY_EDITBOX);
                        }
                        else
                        {
                            result += SetControlValue(GetDecoratedName(PRIORITY_DESC_EDITBOX), objDepositAdjustment.Priority.Description);
                        }
                    }
                    // Need to show the popup search on TooManyRows
                    else if (result.Code == ResultCodes.TooManyRows)
                    {
                        //We need to set the result to success otherwise the result message box will appear
                        result = Result.Success;


                        result += SystemPopupSearch(m_DepositAdjustmentMoniker, "DepositAdjustment.Priority.Code");
                    }
                }
                else
                {
                    // A blank entry clears the priority, ignoring the result of Clear, and empties
                    // its description box.
                    objDepositAdjustment.Priority.Clear();
                    result += SetControlValueContaining(PRIORITY_DESC_EDITBOX, NullDefault.StringDefault);
                }
            }
            else
            {
                result += new Result(this,
                    ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error,
                    LoadLocalString("AdjustmentNullOnPriorityChange"));
            }

            return result;
        }

        /// <summary>
        /// Event Handler when Priority popup is clicked
        /// </summary>
        public Result OnClickPriorityPopup()
        {
            Result objResult = Result.Success;
            // Same generic search as for the reason, but with a localized priority title. The
            // selection returns through OnClosePriorityPopup.
            objResult += OpenGenericSearchWindow(new EventDelegate(OnClosePriorityPopup), true, true, LoadLocalString("ApprovalPriorityPopupTitle"));

            return objResult;
        }

        /// <summary>
        /// Close Priority Popup Window
        /// </summary>
        public Result OnClosePriorityPopup(params object[] p_oParams)
        {
            Result objResult = Result.Success;

            if (p_oParams != null && p_oParams.Length > 0)
            {
                // A soft cast, as in OnCloseReasonPopup.
                GridState stateGrid = p_oParams[0] as GridState;
                if (stateGrid != null && stateGrid.SelectedRows.Count > 0)
                {
                    IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;
                    if (objDepositAdjustment != null)
                    {
                        // The code is read from the first selected row, and LoadByKey fills the
                        // description shown below.
                        objDepositAdjustment.Priority.Code = Converter.CastToString(stateGrid.SelectedRows[0].Cells.GetByInternalColumnID("Code").Value);
                        objResult += objDepositAdjustment.Priority.LoadByKey();
                        if (objResult.IsSuccess)
                        {
                            objResult += SetControlValueContaining(PRIORITY_DESC_EDITBOX, objDepositAdjustment.Priority.Description);
                        }
                    }
                    else
                    {
                        objResult += new Result(this,
                        ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error,
                        LoadLocalString("AdjustmentNullOnClosePriorityPopup"));
                    }
                }
            }

            return objResult;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Display Message
        /// </summary>
        private Result DisplayMessage(string p_sMsgID, string p_sControlID)
        {
            // Loads a localized string by message ID. It shows the string in a message box when
            // the control ID is NullDefault.StringDefault, and otherwise as a validation message
            // on that control.
            Result result = Result.Success;
            string sErrorMsg = NullDefault.StringDefault;

            // The string is looked up for this applet. If the lookup fails, nothing is shown and a
            // resource error is returned.
            result += ServerApplication.Strings.LoadLocalString(ref sErrorMsg, this, p_sMsgID);

            if (result.IsSuccess)
            {
                // This comparison chooses between a message box and a field message, so callers
                // pass NullDefault.StringDefault to get a box.
                if (p_sControlID.Equals(NullDefault.StringDefault))
                {
                    result += OpenMessageBox(sErrorMsg, CmdShowMessageBox.MessageBoxType.Exclamation);
                }
                else
                {
                    result += Page.AddCommand(new CmdSetValidationMsg(p_sControlID, sErrorMsg));
                }

                // If the display step fails, a second FAILEDOperation result is added on top of
                // the failure.
                if (!(result.IsSuccess))
                {
                    result += new Result(
                        this,
                        ResultCodesApplet.FAILEDOperation,
                        ResultSeverity.Error,
                        "Display Message failed in DisplayMessage()."
                        );
                }
            }
            else
            {
                result += new Result(
                    this,
                    ResultCodesApplet.FAILEDOperation,
                    ResultSeverity.Error,
                    "Unable to read resource file in DisplayMessage()."
                    );
            }

            return result;
        }

        /// <summary>
        /// Set Controls on Load
        /// </summary>
        private Result SetControlsOnLoad()
        {
            Result result = Result.Success;
            IDepositAdjustment objDepositAdjustment = CompList.GetByID(m_DepositAdjustment) as IDepositAdjustment;

            if (objDepositAdjustment != null)
            {
                // Loads the account by the key InitView set. A successful load with no data is
                // treated as a failure here.
                result += objDepositAdjustment.Account.LoadByKey();

                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    // Records the local time when the page loads, not when the adjustment is
                    // saved.
                    objDepositAdjustment.AdjustmentDateTime = DateTime.Now;

                    // Sets the adjusted-by employee to the current user's employee. The name box
                    // is filled only if the copy succeeds.
                    result += objDepositAdjustment.AdjustedBy.CopyFrom(CurrentUser.Employee);

                    if (result.IsSuccess)
                    {
                        result += Page.AddCommand(new CmdSetControlValue(m_AdjustedByNameEditBox, objDepositAdjustment.AdjustedBy.Name));
                    }
                }
                else
                {
                    result += new Result(
                        this,
                        ResultCodesApplet.FAILEDOperation,
                        ResultSeverity.Error,
                        "Could not load the Account Information in SetControlsOnLoad()."
                        );
                }
            }
            else
            {
                result += new Result(
                    this,
                    ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error,
                    "Adjustment component is null in SetControlsOnLoad()."
                    );
            }

            return result;
        }

        /// <summary>
        /// Function to check if the entered billtype is valid.
        /// </summary>
        private Result ValidateBillType(IDepositAdjustment p_objDepositAdjustment, out bool p_bIsBillTypeValid)
        {
            Result result = Result.Success;
            bool isValid = NullDefault.BoolDefault;

            // An empty bill type skips the lookup entirely: the method returns Success with the
            // flag false and shows no message.
            if (p_objDepositAdjustment.BillType.BillType.Length > 0)
            {
                IBillTypeCollection objBillTypes = NewComponent(m_BILLTYPESMoniker, CurrentUser) as IBillTypeCollection;

                if (objBillTypes != null)
                {
                    // Loads the ACTIVE bill types matching the entered code; only the first one is
                    // used.
                    result += objBillTypes.LoadBillTypes(p_objDepositAdjustment.BillType.BillType, "ACTIVE");

                    if (result.IsSuccess)
                    {
                        if (objBillTypes.Count > 0)
                        {
                            // Copies the match onto the component, so the key and description now
                            // match the typed code.
                            result += p_objDepositAdjustment.BillType.CopyFrom(objBillTypes[0] as IBillType);
                            isValid = true;
                        }
                        else
                        {
                            result += DisplayMessage("InvalidBillType", m_BILLTYPEEditBox);
                        }
                    }
                }
                else
                {
                    result += new Result(
                        this,
                        ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error,
                        "BillTypes component is null in ValidateBillType()."
                        );
                }
            }

            p_bIsBillTypeValid = isValid;
            return result;
        }

        /// <summary>
        ///  check for bill type line item setups list association to the adjustment line item setup
        /// </summary>
        private Result ValidateBillTypeLineItemSetupAssociation(IDepositAdjustment p_objDepositAdjustment, out bool p_bIsLineItemAssociated)
        {
            Result result = Result.Success;
            bool isLineItemAssociated = NullDefault.BoolDefault;

            // Reloads the bill type by key so that its line item setups match the stored bill type
            // before they are searched.
            result += p_objDepositAdjustment.BillType.LoadByKey();

            if (result.IsSuccess)
            {
                try
                {
                    foreach (IBillTypeLineItemSetup objBillTypeLineItemSetup in p_objDepositAdjustment.BillType.BillTypeLineItemSetups)
                    {
                        // Compares line item setup keys; the first match ends the loop.
                        if (objBillTypeLineItemSetup.LineItemSetup.LineItemSetupKey == p_objDepositAdjustment.AdjustmentTypeSetup.LineItemSetupKey)
                        {
                            isLineItemAssociated = true;
                            break;
                        }
                    }
                }
                catch
                {
                    // An exception during the walk becomes a FAILEDOperation result, and the flag
                    // stays false.
                    result += new Result(
                        this,
                        ResultCodesApplet.FAILEDOperation,
                        ResultSeverity.Error,
                        "Operation Failed to check Association in ValidateBillTypeLineItemSetupAssociation()"
                        );
                }
            }

            // If LoadByKey failed, the flag is still false and the error result goes back to the
            // caller.
            p_bIsLineItemAssociated = isLineItemAssociated;
            return result;
        }

        /// <summary>
        /// Validates the adjustment amount to see if it can fit within the deposit and unpaid amounts.
        /// </summary>
        private Result ValidateAdjustmentAmount(IDepositAdjustment depositAdjustment, out bool isAdjustmentAmountValid)
        {
            Result result = Result.Success;
            isAdjustmentAmountValid = NullDefault.BoolDefault;
            // Compared as an absolute value, because CheckAmountSign may have made the amount
            // negative.
            decimal amount = Math.Abs(depositAdjustment.Amount);

            // Only a credit larger than the unpaid deposit demand is checked further. Every debit,
            // and every credit within the unpaid demand, passes.
            if (depositAdjustment.AdjustmentTypeSetup.Designation == AdjustmentDesignation.Credit && depositAdjustment.Account.UnpaidDepositDemand < amount)
            {
                // Example: with an unpaid demand of 100 and a demand of 300, a credit of 250
                // passes, while a credit of 350 fails and shows InvalidAmount.
                if (depositAdjustment.Account.DepositDemand < amount)
                {
                    result += DisplayMessage("InvalidAmount", NullDefault.StringDefault);
                }
                else
                {
                    isAdjustmentAmountValid = true;
                }
                
                // A failed message display adds a FAILEDOperation result, which stops the save
                // path.
                if (!(result.IsSuccess))
                {
                    result += new Result(
                        this,
                        ResultCodesApplet.FAILEDOperation,
                        ResultSeverity.Error,
                        "Display Message failed in DisplayMessage()."
                        );
                }
            }
            else
            {
                isAdjustmentAmountValid = true;
            }

            return result;
        }
        #endregion Private Methods

        #region ResultCodes

        /// <summary>
        /// Codes used in the Result objects this applet creates: NULLComponent when a component
        /// lookup fails, and FAILEDOperation for failed loads, displays or caught exceptions.
        /// </summary>
        public struct ResultCodesApplet
        {
            public static long NULLComponent = 0;
            public static long NOTFOUNDControl = 1;
            public static long FAILEDOperation = 2;
        }
        #endregion ResultCodes
    }
}
