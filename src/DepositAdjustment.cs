using System;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
    /// <summary>
    /// An adjustment of an account's deposit demand.
    /// </summary>
    public class DepositAdjustment : Component, IDepositAdjustment
    {
        private const string m_STATUS_Posted = "POSTED";
        private AdvancedApproval m_advancedApproval;

        public DepositAdjustment() : base("DepositAdjustment", "DepositAdjustmentKey", "DepositAdjustmentKey")
        {
            Account = new Account();
            AdjustedBy = new Employee();
            AdjustmentTypeSetup = new LineItemSetup();
            Reason = new CodeDescription("Reason");
            Priority = new CodeDescription("Priority");
            Comments = new Comments();
            BillType = new BillTypeSetup();
            TargetLevel = new ApprovalLevel();
            ApprovalLevel = new ApprovalLevel();
        }

        public int DepositAdjustmentKey { get; set; }
        public decimal Amount { get; set; }
        public DateTime AdjustmentDateTime { get; set; }
        public Account Account { get; private set; }
        public Employee AdjustedBy { get; private set; }
        public ILineItemSetup AdjustmentTypeSetup { get; private set; }
        public CodeDescription Reason { get; private set; }
        public CodeDescription Priority { get; private set; }
        public Comments Comments { get; private set; }
        public IBillType BillType { get; private set; }

        /// <summary>
        /// The level that must approve the adjustment, set by an advanced approval submission.
        /// </summary>
        public ApprovalLevel TargetLevel { get; private set; }
        public ApprovalLevel ApprovalLevel { get; private set; }

        public bool IsAdvancedApprovalRequired
        {
            get { return Account.AdvancedApproval; }
        }

        /// <summary>
        /// The advanced approval of an account set up for it, else null.
        /// </summary>
        public IAdvancedApproval GetAdvanceApprovalInstance()
        {
            if (!IsAdvancedApprovalRequired)
                return null;
            return m_advancedApproval ?? (m_advancedApproval = new AdvancedApproval(this));
        }

        /// <summary>
        /// Posts the adjustment and changes the account's deposit demand by it: a credit goes
        /// first against the unpaid deposit demand, and the part beyond it is kept as a credit on
        /// the account; a debit adds to the unpaid deposit demand.
        /// </summary>
        public Result AddApprovedAdjustmentAndApplyNecessaryCredit()
        {
            decimal applied = Math.Min(Amount, Account.UnpaidDepositDemand);
            Account.DepositDemand -= Amount;
            Account.UnpaidDepositDemand -= applied;
            Account.Credit += Amount - applied;
            Database.Execute("UPDATE Account SET DepositDemand = @p0, UnpaidDepositDemand = @p1, Credit = @p2 WHERE AccountKey = @p3",
                Account.DepositDemand, Account.UnpaidDepositDemand, Account.Credit, Account.AccountKey);
            return Save(m_STATUS_Posted, ApprovalLevel.ApprovalLevelKey);
        }

        /// <summary>
        /// Saves the adjustment with its comments, status and approval level.
        /// </summary>
        public Result Save(string status, int approvalLevelKey)
        {
            DepositAdjustmentKey = (int)Database.Execute("INSERT INTO DepositAdjustment (AccountKey, BillTypeKey, LineItemSetupKey, Amount, ReasonCode, PriorityCode, EmployeeID, AdjustmentDateTime, Comments, Status, ApprovalLevelKey) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                Account.AccountKey, BillType.BillTypeKey, AdjustmentTypeSetup.LineItemSetupKey, Amount, Reason.Code, Priority.Code,
                AdjustedBy.EmployeeID, AdjustmentDateTime, Comments.Text, status, approvalLevelKey);
            return Result.Success;
        }
    }

    /// <summary>
    /// Approval of an adjustment on an account set up for advanced approval: the user's own level
    /// posts what it covers, and a higher level must approve the rest.
    /// </summary>
    public class AdvancedApproval : IAdvancedApproval
    {
        private readonly DepositAdjustment m_adjustment;

        public AdvancedApproval(DepositAdjustment adjustment)
        {
            m_adjustment = adjustment;
            SubmittingLevel = new ApprovalLevel();
        }

        public ApprovalLevel SubmittingLevel { get; private set; }

        /// <summary>
        /// Takes the user's level as the submitting level and, when the user's own link does not
        /// cover the amount, sets the target and approval levels to the lowest level that does.
        /// </summary>
        public Result Submit(bool validate)
        {
            Result result = Result.Success;
            decimal amount = Math.Abs(m_adjustment.Amount);
            SubmittingLevel.ApprovalLevelKey = m_adjustment.User.Employee.ApprovalLevelKey;
            result += SubmittingLevel.LoadByKey();

            ApprovalLinkCollection links = new ApprovalLinkCollection { LineItemSetup = m_adjustment.AdjustmentTypeSetup.LineItemSetupKey };
            ApprovalLink lowest;
            result += links.GetLowestCoveringLink(amount, out lowest);
            bool isCoveredByUser = false;
            foreach (ApprovalLink link in links)
                isCoveredByUser |= link.ApprovalLevelKey == SubmittingLevel.ApprovalLevelKey && link.Amount >= amount;

            result += m_adjustment.TargetLevel.Clear();
            result += m_adjustment.ApprovalLevel.Clear();
            if (!isCoveredByUser && lowest != null)
            {
                m_adjustment.TargetLevel.ApprovalLevelKey = lowest.ApprovalLevelKey;
                result += m_adjustment.TargetLevel.LoadByKey();
                result += m_adjustment.ApprovalLevel.CopyFrom(m_adjustment.TargetLevel);
            }
            return result;
        }

        /// <summary>
        /// Posts the adjustment.
        /// </summary>
        public Result Add()
        {
            return m_adjustment.AddApprovedAdjustmentAndApplyNecessaryCredit();
        }
    }
}
