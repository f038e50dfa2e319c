using System.Collections;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.Billing
{
    /// <summary>
    /// Lookup of the active bill types that start with a code; a pick closes with the bill type's
    /// BillType, Description and BillTypeKey.
    /// </summary>
    public class TransactionLookupBillTypePopupApplet : SearchApplet
    {
        protected override string PageUrl
        {
            get { return PagePath + "/TransactionLookupBillTypePopup.ascx"; }
        }

        public Result InitView(string billType, bool isSingleSelect)
        {
            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("Billing", "BillType.BillType", ComparisonOperator.Like, billType));
            where.Add(new IDOperativeByCommonID("Billing", "BillType.Status", ComparisonOperator.Equal, "ACTIVE"));
            return InitView(true, !isSingleSelect, PageUrl, where);
        }

        protected override Result InitialLoad()
        {
            return PerformSearch(new DBOperativeCollection(), true);
        }
    }

    /// <summary>
    /// Lookup of the line item setups of a type among given keys, of a billing family where one is
    /// given, that start with a code; a pick closes with the setup's columns.
    /// </summary>
    public class LineItemSearchApplet : SearchApplet
    {
        protected override string PageUrl
        {
            get { return PagePath + "/LineItemSearch.ascx"; }
        }

        public Result InitView(string typeIndicator, string code, bool isSingleSelect, string billingFamily, ArrayList lineItemSetupKeys, bool isModal)
        {
            DBOperativeCollection where = new DBOperativeCollection();
            DBOperativeCollection keys = new DBOperativeCollection();
            foreach (object key in lineItemSetupKeys)
                keys.Add(new IDOperativeByCommonID("Billing", "LineItemSetup.LineItemSetupKey", ComparisonOperator.Equal, key));
            where.Add(new IDOperativeByCommonID("Billing", "LineItemSetup.TypeIndicator", ComparisonOperator.Equal, typeIndicator));
            where.Add(new IDOperativeByCommonID("Billing", "LineItemSetup.Code", ComparisonOperator.Like, code));
            where.Add(new IDOpNestCollection(keys, Concatinator.Or, Concatinator.And));
            if (!string.IsNullOrEmpty(billingFamily))
                where.Add(new IDOperativeByCommonID("Billing", "LineItemSetup.BillingFamily", ComparisonOperator.Equal, billingFamily));
            return InitView(isModal, !isSingleSelect, PageUrl, where);
        }

        protected override Result InitialLoad()
        {
            return PerformSearch(new DBOperativeCollection(), true);
        }
    }
}
