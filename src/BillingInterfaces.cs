/*
 * Declares the string constants that classify line item setups and sign adjustment amounts, and
 * the interfaces through which a deposit adjustment, its advanced approval and its approval
 * submission reach their parts. DepositAdjustment implements IDepositAdjustment and holds an
 * ILineItemSetup and an IBillType. Its GetAdvanceApprovalInstance hands out an IAdvancedApproval,
 * and DepositAdjustmentApproval exposes a DepositAdjustment through IDepositAdjustmentApproval.
 * Approval rests on the setup's own limit and on its approval links.
 */
using System.Collections;

using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.Billing
{
    /// <summary>
    /// Line item setup type indicators; a deposit adjustment type is DAJ.
    /// </summary>
    public struct LineItemSetupTypeIndicator
    {
        /// <summary>
        /// The TypeIndicator value of deposit adjustment setups; DepositAdjustment holds the same
        /// string, so either name matches.
        /// </summary>
        public const string DAJ = "DAJ";
        public const string DepositAdjustment = DAJ;
    }

    /// <summary>
    /// Designations of an adjustment type.
    /// </summary>
    public struct AdjustmentDesignation
    {
        /// <summary>
        /// SetAmountSign compares Designation with these: DR turns 50 into -50, CR turns -50 into
        /// 50, and any other value leaves the amount as entered.
        /// </summary>
        public const string Debit = "DR";
        public const string Credit = "CR";
    }

    public interface IDepositAdjustmentBase
    {
        ILineItemSetup AdjustmentTypeSetup { get; }
    }

    public interface IDepositAdjustment : IDepositAdjustmentBase
    {
        Account Account { get; }
        Employee AdjustedBy { get; }
        CodeDescription Reason { get; }
        CodeDescription Priority { get; }
        Comments Comments { get; }
        IBillType BillType { get; }
        decimal Amount { get; set; }
        System.DateTime AdjustmentDateTime { get; set; }
        ApprovalLevel TargetLevel { get; }
        ApprovalLevel ApprovalLevel { get; }
        /// <summary>
        /// DepositAdjustment reads this from the account's AdvancedApproval flag, and
        /// GetAdvanceApprovalInstance returns null while it is false.
        /// </summary>
        bool IsAdvancedApprovalRequired { get; }
        IAdvancedApproval GetAdvanceApprovalInstance();
        Result AddApprovedAdjustmentAndApplyNecessaryCredit();
        Result CopyFrom(object source);
    }

    public interface ILineItemSetup
    {
        string Code { get; set; }
        string Description { get; set; }
        int LineItemSetupKey { get; set; }
        string Designation { get; }
        string TypeIndicator { get; }
        Result CopyFrom(object source);
        Result Clear();
        Result LoadByKey();
        Result SetAmountSign(ref decimal amount);
        /// <summary>
        /// LineItemSetup approves when ApprovalLimit is at least the absolute amount, so a limit of
        /// 100 approves -100 but not 100.01.
        /// </summary>
        Result CheckForApproval(decimal amount, ref bool isApproved);
    }

    public interface IBillType
    {
        string BillType { get; set; }
        string Description { get; set; }
        int BillTypeKey { get; set; }
        string BillingFamily { get; }
        /// <summary>
        /// BillTypeSetup runs its database query again on each read of this property.
        /// </summary>
        IEnumerable BillTypeLineItemSetups { get; }
        Result LoadByKey();
        Result Clear();
        Result CopyFrom(object source);
    }

    public interface IBillTypeLineItemSetup
    {
        ILineItemSetup LineItemSetup { get; }
    }

    public interface ILineItemSetupCollection
    {
        Result GetLineItemSetup(string code, string status, string typeIndicator);
        int Count { get; }
        object this[int index] { get; }
    }

    public interface IBillTypeCollection
    {
        Result LoadBillTypes(string billType, string status);
        int Count { get; }
        object this[int index] { get; }
    }

    public interface IApprovalLink
    {
        decimal Amount { get; }
        ApprovalLevel ApprovalLevel { get; }
    }

    public interface IApprovalLinkCollection : IEnumerable
    {
        /// <summary>
        /// Holds a line item setup key; Load filters approval links on it, so set it before
        /// loading.
        /// </summary>
        int LineItemSetup { get; set; }
        Result SetOrderBy(string column, Welririx.Core.Data.OrderByDirection direction);
        Result Load();
        Result CheckMaxAmount(decimal amount, ref bool isApprovalRequired);
    }

    public interface IAdvancedApproval
    {
        ApprovalLevel SubmittingLevel { get; }
        /// <summary>
        /// Add saves with the adjustment's ApprovalLevel key; Submit clears that level and fills it
        /// only when the user's own level does not cover the amount, so call Submit first.
        /// </summary>
        Result Submit(bool validate);
        Result Add();
    }

    public interface IDepositAdjustmentApproval
    {
        IDepositAdjustment DepositAdjustment { get; }
        ApprovalLevel ApprovalLevel { get; set; }
        Result SubmitDepositAdjustmentApproval();
    }
}
