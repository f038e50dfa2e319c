/*
 * Lets the user pick a deposit-adjustment line item setup in a search popup. InitView stores the
 * caller's adjustment type code in state and starts the base search view, filtered by that code
 * when one is given. InitialLoad then runs an automatic search limited to deposit-adjustment
 * setups already effective today and not yet expired, again narrowed by the stored code. The
 * Search button rebuilds the criteria from the effective-only checkbox and the designation
 * drop-down instead. CleanUpStateSettings removes the stored code.
 */
using log4net;

using System;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;

using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.Billing
{
	/// <summary>
	/// AdjustDepositAdjustmentTypePopupApplet custom extension of the SearchApplet.
	/// </summary>
	public class AdjustDepositAdjustmentTypePopupApplet : SearchApplet
	{
		#region Result Codes Structure

		/// <summary>
		/// ResultCodesApplet struct for custom AdjustDepositAdjustmentTypePopupApplet Result Codes.
		/// </summary>
		public struct ResultCodesApplet
		{
			public static long NULLComponent = 0;
            public static long ObjectIsNull = 0;
		}

		#endregion

		#region Member Variables

		/// <summary>
		/// Product family passed with every field name in the search criteria built here.
		/// </summary>
		private const string m_ProductFamily = "Billing";

		/// <summary>
		/// State key holding the code from InitView so that PerformSearchOnLoad can read it on a
		/// later request.
		/// </summary>
		private const string m_STATE_AdjustmentTypeCode = "AdjustmentTypeCode";

		#endregion

		#region Private Properties

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/AdjustDepositAdjustmentTypePopup.ascx";
			}
		}
		
		#endregion
		
		/// <summary>
		/// AdjustDepositAdjustmentTypePopupApplet constructor.
		/// </summary>
		public AdjustDepositAdjustmentTypePopupApplet()
		{
		}

		#region Public Methods

		protected override Result SetDefaultValues()
		{
			Result result;
			result = Result.Success;

			result += base.SetDefaultValues();

			return result;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Clearing the code keeps an old filter from being applied the next time the popup
			// opens.
			ClearStateValue(m_STATE_AdjustmentTypeCode);
		}
		public Result InitView(string sAdjustmentType)
        {
            Result result;
            result = Result.Success;

            // The code is saved even when null or empty; PerformSearchOnLoad treats both as no
            // filter.
            SaveStateValue(m_STATE_AdjustmentTypeCode, sAdjustmentType);

            DBOperativeCollection col = new DBOperativeCollection();

            if (sAdjustmentType != null && sAdjustmentType.Length > 0)
            {
                // Like comparison on the code, handed to the base view only when a non-empty code
                // was given.
                col.Add(new IDOperativeByCommonID(m_ProductFamily, "LineItemSetup.Code", ComparisonOperator.Like, sAdjustmentType));

                result += base.InitView(true, false, this.PageUrl, col);
            }
            else
            {
                result += base.InitView(true, false, this.PageUrl);
            }


            return result;
        }

        protected override Result InitialLoad()
        {
            Result result;
            result = Result.Success;

            result += base.InitialLoad();
            if (result.IsSuccess)
            {
                // The automatic search runs only after the base load succeeds.
                result += PerformSearchOnLoad();
            }

            return result;
        }

        /// <summary>
        /// The Search Button performs Search.
        /// </summary>
        /// <returns></returns>
        public Result PerformSearch()
        {
            Result result;
            result = Result.Success;

            // The checkbox value is cast straight to bool, so the control must return a boolean
            // value.
            bool bChecked = (bool)(GetControlValue(GetDecoratedName("ckEffectiveOnly")));

            DBOperativeCollection dbWhere = new DBOperativeCollection();

            // Both searches share these two conditions: an effective date on or before today and a
            // type indicator equal to DepositAdjustment.
            dbWhere.Add(new IDOperativeByCommonID(m_ProductFamily, "LineItemSetup.EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday()));
            dbWhere.Add(new IDOperativeByCommonID(m_ProductFamily, "LineItemSetup.TypeIndicator", ComparisonOperator.Equal, LineItemSetupTypeIndicator.DepositAdjustment));

            // Effective-only adds the expiry condition; without it, expired setups are listed too.
            if (bChecked)
                BuildEffectiveOnlyWhereClause(ref dbWhere);

            //Apply logic to Design field
            object oDesignation = GetControlValueContaining("ddDesignation");

            if ((oDesignation != null) && (dbWhere != null))
            {
                string sDesignation = Converter.CastToString(oDesignation);
                // "None" matches setups whose designation is stored as "None" or is null, joined
                // as an OR group; "All" adds no designation condition; any other value must match
                // exactly.
                if (sDesignation.Equals("None"))
                {
                    DBOperativeCollection nestCollection = new DBOperativeCollection();
                    nestCollection.Add(new IDOperativeByCommonID(m_ProductFamily, "LineItemSetup.Designation", ComparisonOperator.Equal, sDesignation));
                    nestCollection.Add(new IDOperativeByCommonID(m_ProductFamily, "LineItemSetup.Designation", ComparisonOperator.IsNull, "null"));
                    dbWhere.Add(new IDOpNestCollection(nestCollection, Concatinator.Or, Concatinator.And));
                }
                else if (!sDesignation.Equals("All"))
                {
                    dbWhere.Add(new IDOperativeByCommonID(m_ProductFamily, "LineItemSetup.Designation", ComparisonOperator.Equal, sDesignation));
                }
            }

            // No code filter from state is added here, so the Search button's results are not
            // limited to the code the caller passed.
            result += base.PerformSearch(dbWhere, false);
            return result;
        }

        /// <summary>
		/// Perform the search onInit.
		/// </summary>
		/// <returns></returns>
		private Result PerformSearchOnLoad()
		{

			Result result = Result.Success;			

            DBOperativeCollection dbWhere = new DBOperativeCollection();
            // Unlike PerformSearch, the expiry condition is always applied on load, whatever the
            // checkbox says.
            BuildEffectiveOnlyWhereClause(ref dbWhere);

            dbWhere.Add(new IDOperativeByCommonID(m_ProductFamily, "LineItemSetup.EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday()));
            dbWhere.Add(new IDOperativeByCommonID(m_ProductFamily, "LineItemSetup.TypeIndicator", ComparisonOperator.Equal, LineItemSetupTypeIndicator.DepositAdjustment));

			// The state value carries the adjustment type code passed in by the calling applet (AdjustDeposit)
			string sAdjustmentTypeCode = Converter.CastToString(GetStateValue(m_STATE_AdjustmentTypeCode));
			// An empty or missing code adds no Like condition.
			if (sAdjustmentTypeCode != null && sAdjustmentTypeCode.Length > 0)
				dbWhere.Add(new IDOperativeByCommonID(m_ProductFamily, "LineItemSetup.Code", ComparisonOperator.Like, sAdjustmentTypeCode));

			result += base.PerformSearch(dbWhere, true);

			return result;
		}

		#endregion

		#region Private Methods
        /// <summary>
        /// Adds the group (ExpireDate is null OR ExpireDate on or after today) to the given
        /// collection, joined to the other criteria with AND. Example: a setup that expired
        /// yesterday is excluded, and one with no expiry date is kept.
        /// </summary>
        private void BuildEffectiveOnlyWhereClause(ref DBOperativeCollection dbWhere)
        {
            DBOperativeCollection nestCollection = new DBOperativeCollection();
            nestCollection.Add(new IDOperativeByCommonID(m_ProductFamily, "LineItemSetup.ExpireDate", ComparisonOperator.IsNull, "null"));
            nestCollection.Add(new IDOperativeByCommonID(m_ProductFamily, "LineItemSetup.ExpireDate", ComparisonOperator.GreaterThanOrEqual, ServerApplication.GetDateToday()));
            dbWhere.Add(new IDOpNestCollection(nestCollection, Concatinator.Or, Concatinator.And));

        }

		#endregion
	}
}
