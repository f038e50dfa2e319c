using Welririx.Core;

namespace Welririx.Billing
{
    /// <summary>
    /// A deposit adjustment submitted for approval: a copy of the adjustment and the level asked
    /// to approve it.
    /// </summary>
    public class DepositAdjustmentApproval : IDepositAdjustmentApproval
    {
        private const string m_STATUS_WaitingForApproval = "PENDING";

        public DepositAdjustmentApproval()
        {
            DepositAdjustment = new DepositAdjustment();
            ApprovalLevel = new ApprovalLevel();
        }

        public IDepositAdjustment DepositAdjustment { get; private set; }
        public ApprovalLevel ApprovalLevel { get; set; }

        /// <summary>
        /// Saves the adjustment and its comments as waiting for approval by the approval level,
        /// or, where none is set, by the lowest level whose link covers the amount. The account is
        /// not changed.
        /// </summary>
        public Result SubmitDepositAdjustmentApproval()
        {
            Result result = Result.Success;
            DepositAdjustment adjustment = (DepositAdjustment)DepositAdjustment;
            if (ApprovalLevel.ApprovalLevelKey <= 1)
            {
                ApprovalLink link;
                ApprovalLinkCollection links = new ApprovalLinkCollection { LineItemSetup = adjustment.AdjustmentTypeSetup.LineItemSetupKey };
                result += links.GetLowestCoveringLink(adjustment.Amount, out link);
                if (link != null)
                    ApprovalLevel.ApprovalLevelKey = link.ApprovalLevelKey;
            }
            if (result.IsSuccess)
                result += adjustment.Save(m_STATUS_WaitingForApproval, ApprovalLevel.ApprovalLevelKey);
            return result;
        }
    }
}
