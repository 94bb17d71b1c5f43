/*
 * Builds and runs the data operations behind security administration: accounts, roles, data roles
 * and their items, system operations and system functions. Each method wraps one table or view
 * object in a dtBaseOpr, using the current user info and data provider inherited from
 * clsBasicBizOpr. It then fills the query set's select, where, order-by or update parts and
 * counts, searches, updates, deletes or inserts. List methods share one paging pattern and return
 * a total through an out parameter. Update methods save the main row with FulfillUserOperate and
 * then rebuild its link rows by deleting them all and inserting the new set. Logical deletes mark
 * a row as deleted only where both its ID and its SYS_UpdatedKey match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Framework;

namespace PrilaNor.BISuit.Portal.Data
{
	/// <summary>
	/// clsSecurityProvider.
	/// </summary>
	public class clsSecurityProvider : clsBasicBizOpr
	{
		/// <summary>
		/// 开放帐户查询
		/// </summary>
		/// <param name="key"></param>
		/// <param name="startPage"></param>
		/// <param name="pageSize"></param>
		/// <param name="iCount"></param>
		/// <returns></returns>
		public ArrayList Get_AccountList(string key, int startPage, int pageSize, out int iCount)
		{
			// Searches the account view and returns one page of rows as hashtables, with the
			// filtered total in iCount; the key is passed through GetSafeString before it is used
			// in any condition.
			key = clsString.GetSafeString(key);
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECAccountVw(this._CurUserInfo), this._CurDataProvider);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			// A negative startPage or pageSize leaves the paging values that GetQuerySet supplied;
			// for example, Get_AccountList("x", -1, 20, out n) changes only the page size.
			if (startPage > -1)
			{
				spInfo.mStartPage = startPage;
			}
			if (pageSize > -1)
			{
				spInfo.mPageSize = pageSize;
			}
			// SYS_UpdatedKey is selected with AccountID, so a returned row can be handed back as
			// is to Set_Account_LogicDelete, which reads exactly those two keys from each
			// hashtable.
			spInfo.mSelectSet.AddSelItem(dtSECAccount.FLD_NAME_AccountID);
			spInfo.mSelectSet.AddSelItem(dtSECAccount.FLD_NAME_UserID);
			spInfo.mSelectSet.AddSelItem(dtSECAccount.FLD_NAME_EmployeeName);
			spInfo.mSelectSet.AddSelItem(dtSECAccount.FLD_NAME_EmployeeEmail);
			spInfo.mSelectSet.AddSelItem(dtSECAccount.FLD_NAME_DepartmentName);
			spInfo.mSelectSet.AddSelItem(dtSECAccount.FLD_NAME_AccountName);
			spInfo.mSelectSet.AddSelItem(dtSECAccount.FLD_NAME_ExpiredDate);
			spInfo.mSelectSet.AddSelItem(dtSECAccount.FLD_NAME_IsEnabled);
			spInfo.mSelectSet.AddSelItem(dtSECAccount.FLD_NAME_SYS_UpdatedKey);
			// A null or empty key adds no text filter, so every row that is not deleted is listed.
			// Otherwise one nested set, built with false, compares the key with enuLikeAll against
			// the account name, the employee name and the literal column DepartmentMgrName.
			if (!string.IsNullOrEmpty(key))
			{
				clsWhereSet condSet = new clsWhereSet(false);
				condSet.AddItem(dtSECAccount.FLD_NAME_AccountName, enuSQLCompare.enuLikeAll, key);
				condSet.AddItem(dtSECAccount.FLD_NAME_EmployeeName, enuSQLCompare.enuLikeAll, key);
				condSet.AddItem("DepartmentMgrName", enuSQLCompare.enuLikeAll, key);
				spInfo.mWhereSet.AddItem(condSet);
			}
			// Rows with IsDeleted set to 1 are left out whether or not a key is given, so
			// logically deleted accounts never appear in this list.
			spInfo.mWhereSet.AddItem(dtSECAccount.FLD_NAME_IsDeleted, 0);
			spInfo.mOrderBySet.AddOrderBy(dtSECAccount.FLD_NAME_AccountName);
			spInfo.mOrderBySet.AddOrderBy(dtSECAccount.FLD_NAME_IsEnabled);
			// The total is counted on the same query, with the same filters, before the page is
			// fetched, so callers can size a pager from iCount.
			iCount = dataOpr.mDataAccessProvider.ExecuteCount(spInfo);
			return dataOpr.SearchIntoArrayList(spInfo);
		}

		/// <summary>
		/// 开放帐户项目
		/// </summary>
		/// <param name="accID"></param>
		/// <returns></returns>
		public Hashtable Get_Account_Item(string accID)
		{
			// Looks up a single account row in the view by ID and returns it as a hashtable.
			accID = clsString.GetSafeString(accID);
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECAccountVw(this._CurUserInfo), this._CurDataProvider);
			return dataOpr.SearchByIDIntoHashTable(accID);
		}

		/// <summary>
		/// 开放帐户角色清单
		/// </summary>
		/// <param name="accID"></param>
		/// <returns></returns>
		public ArrayList Get_Account_Role_List(string accID)
		{
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECAccountRoles(this._CurUserInfo), this._CurDataProvider);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			// accID is used as given here, without the GetSafeString step that the single-item
			// lookups apply.
			spInfo.mWhereSet.AddItem(dtSECAccountRoles.FLD_NAME_AccountID, accID);
			return dataOpr.SearchIntoArrayList(spInfo);
		}

		/// <summary>
		/// 开放帐户更新
		/// </summary>
		/// <param name="htItem"></param>
		/// <param name="roleIDs"></param>
		/// <param name="dataRoleIDs"></param>
		/// <returns></returns>
		public ArrayList Set_Account_Update(Hashtable htItem, ArrayList roleIDs, ArrayList dataRoleIDs)
		{
			ArrayList refValList = new ArrayList();
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECAccount(this._CurUserInfo), this._CurDataProvider);
			// FulfillUserOperate saves htItem and puts the saved rows into refValList. A false
			// result returns null, which lets callers tell a failed save apart from a save that
			// returned no rows.
			if (!dataOpr.FulfillUserOperate(htItem, refValList))
			{
				return null;
			}
			if (refValList != null && refValList.Count > 0)
			{
				// The account ID is taken from the first returned row, so it is also the ID of a
				// newly created account, not only of an edited one.
				string accID = clsArrayOpr.GetHashTableString(refValList[0] as Hashtable, dtSECAccount.FLD_NAME_AccountID);
				// 删除相应的既有管控角色
				dataOpr = new dtBaseOpr(new dtSECAccountRoles(this._CurUserInfo), this._CurDataProvider);
				// Every existing link row for the account is deleted first. After the inserts, the
				// links match roleIDs plus dataRoleIDs exactly; each entry is inserted, duplicates
				// included.
				clsQuery spDel = dataOpr.mCurDataInfo.GetQuerySet();
				spDel.mWhereSet.AddItem(dtSECAccountRoles.FLD_NAME_AccountID, accID);
				dataOpr.Delete(spDel);
				// 处理角色清单
				dtSECAccountRoles da = new dtSECAccountRoles(this._CurUserInfo);
				// roleIDs and dataRoleIDs must not be null, and every element must be a string, or
				// the foreach throws after the old links are gone. A single dtSECAccountRoles
				// object is reused, with New() called before each insert.
				foreach (string item in roleIDs)
				{
					da.New();
					da.mAccountID = accID;
					da.mRoleID = item;
					dataOpr.Insert(da);
				}
                // Data-role links go into the same link table, but set mDataRoleID instead of
                // mRoleID.
                foreach (string item in dataRoleIDs)
                {
                    da.New();
                    da.mAccountID = accID;
                    da.mDataRoleID = item;
                    dataOpr.Insert(da);
                }
            }
			// When the save returned no rows, the list comes back empty and the links are left
			// untouched.
			return refValList;
		}

		/// <summary>
		/// 开放帐户逻辑删
		/// </summary>
		/// <param name="arrList"></param>
		/// <param name="errMsg"></param>
		/// <returns></returns>
		public int Set_Account_LogicDelete(ArrayList arrList, out string errMsg)
		{
			// result stays 0 if anything throws; the exception message is returned through errMsg
			// instead of being rethrown.
			int result = 0;
			errMsg = string.Empty;
			try
			{
				dtBaseOpr dataOpr = new dtBaseOpr(new dtSECAccount(this._CurUserInfo), this._CurDataProvider);
				clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
				// The update marks rows as deleted and stamps the current user's ID and the
				// current time; no row is physically removed.
				spInfo.mUpdateSet.AddItem(dtSECAccount.FLD_NAME_IsDeleted, 1);
				spInfo.mUpdateSet.AddItem(dtSECAccount.FLD_NAME_SYS_UpdatedBy, this._CurUserInfo.mUserID);
				spInfo.mUpdateSet.AddItem(dtSECAccount.FLD_NAME_SYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
				clsWhereSet condSet = new clsWhereSet(false);
				// Each element of arrList must be a Hashtable, such as a row from Get_AccountList.
				// Rows with an empty AccountID are skipped.
				foreach (Hashtable item in arrList)
				{
					string id = clsArrayOpr.GetHashTableString(item, dtSECAccount.FLD_NAME_AccountID);
					string skey = clsArrayOpr.GetHashTableString(item, dtSECAccount.FLD_NAME_SYS_UpdatedKey);
					if (!string.IsNullOrEmpty(id))
					{
						// Each row adds a nested set, built with true, that pairs its ID with its
						// SYS_UpdatedKey. A row whose stored key no longer equals the key the
						// caller read is not matched, so it is not deleted.
						clsWhereSet idSet = new clsWhereSet(true);
						idSet.AddItem(dtSECAccount.FLD_NAME_AccountID, id);
						idSet.AddItem(dtSECAccount.FLD_NAME_SYS_UpdatedKey, skey);
						condSet.AddItem(idSet);
					}
				}
				spInfo.mWhereSet.AddItem(condSet);
				// Returns the number of rows Update reports as changed. For example, three rows
				// passed in with one stale key would be expected to give 2.
				result = dataOpr.Update(spInfo);
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
			return result;
		}

		/// <summary>
		/// 系统角色清单
		/// </summary>
		/// <param name="key"></param>
		/// <param name="startPage"></param>
		/// <param name="pageSize"></param>
		/// <param name="iCount"></param>
		/// <param name="onlyEnabled"></param>
		/// <returns></returns>
		public ArrayList Get_RoleList(string key, bool onlyEnabled, int startPage, int pageSize, out int iCount)
		{
			// Lists roles following the same paging, key and count pattern as Get_AccountList,
			// with the key matched against RoleTitle only.
			key = clsString.GetSafeString(key);
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECRole(this._CurUserInfo), this._CurDataProvider);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			if (startPage > -1)
			{
				spInfo.mStartPage = startPage;
			}
			if (pageSize > -1)
			{
				spInfo.mPageSize = pageSize;
			}
			if (!string.IsNullOrEmpty(key))
			{
				clsWhereSet condSet = new clsWhereSet(false);
				condSet.AddItem(dtSECRole.FLD_NAME_RoleTitle, enuSQLCompare.enuLikeAll, key);
				spInfo.mWhereSet.AddItem(condSet);
			}

            spInfo.mWhereSet.AddItem(dtSECRole.FLD_NAME_IsDeleted, 0);
			// onlyEnabled adds IsEnabled = 1, so pickers can hide disabled roles while the admin
			// list shows all of them.
			if (onlyEnabled)
			{
				spInfo.mWhereSet.AddItem(dtSECRole.FLD_NAME_IsEnabled, 1);
			}
            
            // SecurityLevel is named as a literal column. It and IsEnabled are passed true as a
            // second argument, and RoleTitle breaks ties.
            spInfo.mOrderBySet.AddOrderBy("SecurityLevel", true);
            spInfo.mOrderBySet.AddOrderBy(dtSECRole.FLD_NAME_IsEnabled, true);
			spInfo.mOrderBySet.AddOrderBy(dtSECRole.FLD_NAME_RoleTitle);
			iCount = dataOpr.mDataAccessProvider.ExecuteCount(spInfo);
			return dataOpr.SearchIntoArrayList(spInfo);
		}

		/// <summary>
		/// 系统角色项目
		/// </summary>
		/// <param name="roleID"></param>
		/// <returns></returns>
		public Hashtable Get_Role_Item(string roleID)
		{
			// Returns one role row by ID as a hashtable.
			roleID = clsString.GetSafeString(roleID);
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECRole(this._CurUserInfo), this._CurDataProvider);
			return dataOpr.SearchByIDIntoHashTable(roleID);
		}

		/// <summary>
		/// 系统角色的功能操作清单
		/// </summary>
		/// <param name="roleID"></param>
		/// <returns></returns>
		public ArrayList Get_Role_FunctionOprList(string roleID)
		{
			// Returns every function link of the role, with its OprIDs value, ordered by FunID.
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECRoleFunctions(this._CurUserInfo), this._CurDataProvider);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			spInfo.mSelectSet.AddSelItem(dtSECRoleFunctions.FLD_NAME_RoleID);
			spInfo.mSelectSet.AddSelItem(dtSECRoleFunctions.FLD_NAME_FunID);
			spInfo.mSelectSet.AddSelItem(dtSECRoleFunctions.FLD_NAME_OprIDs);

			spInfo.mWhereSet.AddItem(dtSECRoleFunctions.FLD_NAME_RoleID, roleID);
			spInfo.mOrderBySet.AddOrderBy(dtSECRoleFunctions.FLD_NAME_FunID);
			return dataOpr.SearchIntoArrayList(spInfo);
		}

		/// <summary>
		/// 系统角色的功能清单
		/// </summary>
		/// <param name="roleID"></param>
		/// <returns></returns>
		public ArrayList Get_Role_FunIDs(string roleID)
		{
			// Returns the same link rows as Get_Role_FunctionOprList, limited to FunID and OprIDs
			// and in no set order.
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECRoleFunctions(this._CurUserInfo), this._CurDataProvider);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			spInfo.mSelectSet.AddSelItem(dtSECRoleFunctions.FLD_NAME_FunID);
			spInfo.mSelectSet.AddSelItem(dtSECRoleFunctions.FLD_NAME_OprIDs);
			spInfo.mWhereSet.AddItem(dtSECRoleFunctions.FLD_NAME_RoleID, roleID);
			return dataOpr.SearchIntoArrayList(spInfo);
		}

		/// <summary>
		/// 系统角色更新
		/// </summary>
		/// <param name="htItem"></param>
		/// <param name="arrFunList"></param>
		/// <returns></returns>
		public ArrayList Set_Role_Update(Hashtable htItem, ArrayList arrFunList)
		{
			ArrayList refValList = new ArrayList();
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECRole(this._CurUserInfo), this._CurDataProvider);
			if (!dataOpr.FulfillUserOperate(htItem, refValList))
			{
				return null;
			}
			// A save that wrote nothing (a removed row that was never saved) returns no row, and
			// leaves the functions alone.
			if (refValList.Count == 0)
			{
				return refValList;
			}
			// The role ID comes from the first saved row, so newly created roles also get their
			// function links.
			string roleID = clsArrayOpr.GetHashTableString(refValList[0] as Hashtable, dtSECRole.FLD_NAME_RoleID);
			// 删除原有功能操作
			dataOpr = new dtBaseOpr(new dtSECRoleFunctions(this._CurUserInfo), this._CurDataProvider);
			clsQuery spDel = dataOpr.mCurDataInfo.GetQuerySet();
			spDel.mWhereSet.AddItem(dtSECRoleFunctions.FLD_NAME_RoleID, roleID);
			// All existing function links for the role are removed before the new list is
			// inserted, so arrFunList becomes the role's complete set.
			dataOpr.Delete(spDel);
			// 添加新的功能操作清单
			dtSECRoleFunctions da = null;
			// arrFunList must be non-null and hold Hashtables. A fresh dtSECRoleFunctions is made
			// for each entry.
			foreach (Hashtable item in arrFunList)
			{
				da = new dtSECRoleFunctions(this._CurUserInfo);
				da.New();
				da.mRoleID = roleID;
				// FunID and OprIDs are read from each entry under the same field names that
				// Get_Role_FunctionOprList returns, so its rows can be sent back unchanged.
				da.mFunID = clsArrayOpr.GetHashTableString(item, dtSECRoleFunctions.FLD_NAME_FunID);
				da.mOprIDs = clsArrayOpr.GetHashTableString(item, dtSECRoleFunctions.FLD_NAME_OprIDs);
				dataOpr.Insert(da);
			}
			return refValList;
		}

		/// <summary>
		/// 系统角色逻辑删
		/// </summary>
		/// <param name="arrList"></param>
		/// <param name="errMsg"></param>
		/// <returns></returns>
		public int Set_Role_LogicDelete(ArrayList arrList, out string errMsg)
		{
			int result = 0;
			errMsg = string.Empty;
			try
			{
				// Same soft-delete pattern as Set_Account_LogicDelete, matching on RoleID and
				// SYS_UpdatedKey.
				dtBaseOpr dataOpr = new dtBaseOpr(new dtSECRole(this._CurUserInfo), this._CurDataProvider);
				clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
				spInfo.mUpdateSet.AddItem(dtSECRole.FLD_NAME_IsDeleted, 1);
				spInfo.mUpdateSet.AddItem(dtSECRole.FLD_NAME_SYS_UpdatedBy, this._CurUserInfo.mUserID);
				spInfo.mUpdateSet.AddItem(dtSECRole.FLD_NAME_SYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
				clsWhereSet condSet = new clsWhereSet(false);
				foreach (Hashtable item in arrList)
				{
					string id = clsArrayOpr.GetHashTableString(item, dtSECRole.FLD_NAME_RoleID);
					string skey = clsArrayOpr.GetHashTableString(item, dtSECRole.FLD_NAME_SYS_UpdatedKey);
					if (!string.IsNullOrEmpty(id))
					{
						clsWhereSet idSet = new clsWhereSet(true);
						idSet.AddItem(dtSECRole.FLD_NAME_RoleID, id);
						idSet.AddItem(dtSECRole.FLD_NAME_SYS_UpdatedKey, skey);
						condSet.AddItem(idSet);
					}
				}
				spInfo.mWhereSet.AddItem(condSet);
				result = dataOpr.Update(spInfo);
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
			return result;
		}

		/// <summary>
		/// 系统数据角色清单
		/// </summary>
		/// <param name="key"></param>
		/// <param name="startPage"></param>
		/// <param name="pageSize"></param>
		/// <param name="iCount"></param>
		/// <param name="onlyEnabled"></param>
		/// <returns></returns>
		public ArrayList Get_DataRoleList(string key, bool onlyEnabled, int startPage, int pageSize, out int iCount)
		{
			// Lists data roles with the same paging and count pattern, matching the key against
			// RoleTitle and ordering by title only.
			key = clsString.GetSafeString(key);
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECDataRole(this._CurUserInfo), this._CurDataProvider);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			if (startPage > -1)
			{
				spInfo.mStartPage = startPage;
			}
			if (pageSize > -1)
			{
				spInfo.mPageSize = pageSize;
			}
			if (!string.IsNullOrEmpty(key))
			{
				clsWhereSet condSet = new clsWhereSet(false);
				condSet.AddItem(dtSECDataRole.FLD_NAME_RoleTitle, enuSQLCompare.enuLikeAll, key);
				spInfo.mWhereSet.AddItem(condSet);
			}
			spInfo.mWhereSet.AddItem(dtSECDataRole.FLD_NAME_IsDeleted, 0);
			// onlyEnabled limits the list to enabled data roles; deleted ones are always excluded.
			if (onlyEnabled)
			{
				spInfo.mWhereSet.AddItem(dtSECDataRole.FLD_NAME_IsEnabled, 1);
			}
			spInfo.mOrderBySet.AddOrderBy(dtSECDataRole.FLD_NAME_RoleTitle);
			iCount = dataOpr.mDataAccessProvider.ExecuteCount(spInfo);
			return dataOpr.SearchIntoArrayList(spInfo);
		}

		/// <summary>
		/// 系统数据角色项目
		/// </summary>
		/// <param name="dataRoleID"></param>
		/// <returns></returns>
		public Hashtable Get_DataRole_Item(string dataRoleID)
		{
			// Returns one data role row by ID as a hashtable.
			dataRoleID = clsString.GetSafeString(dataRoleID);
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECDataRole(this._CurUserInfo), this._CurDataProvider);
			return dataOpr.SearchByIDIntoHashTable(dataRoleID);
		}

		/// <summary>
		/// 系统数据角色项目更新
		/// </summary>
		/// <param name="htItem"></param>
		/// <returns></returns>
		public ArrayList Set_DataRole_Update(Hashtable htItem)
		{
			ArrayList refValList = new ArrayList();
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECDataRole(this._CurUserInfo), this._CurDataProvider);
			// A failed save returns null, as the other Set_*_Update methods do.
			if (!dataOpr.FulfillUserOperate(htItem, refValList))
			{
				return null;
			}
			// No link rows are rebuilt here; data role items are saved one at a time through
			// Set_DataRoleItem_Update.
			return refValList;
		}

		/// <summary>
		/// 系统数据角色逻辑删
		/// </summary>
		/// <param name="arrList"></param>
		/// <param name="errMsg"></param>
		/// <returns></returns>
		public int Set_DataRole_LogicDelete(ArrayList arrList, out string errMsg)
		{
			int result = 0;
			errMsg = string.Empty;
			try
			{
				// Same soft-delete pattern as the other LogicDelete methods, matching on
				// DataRoleID and SYS_UpdatedKey.
				dtBaseOpr dataOpr = new dtBaseOpr(new dtSECDataRole(this._CurUserInfo), this._CurDataProvider);
				clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
				spInfo.mUpdateSet.AddItem(dtSECDataRole.FLD_NAME_IsDeleted, 1);
				spInfo.mUpdateSet.AddItem(dtSECDataRole.FLD_NAME_SYS_UpdatedBy, this._CurUserInfo.mUserID);
				spInfo.mUpdateSet.AddItem(dtSECDataRole.FLD_NAME_SYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
				clsWhereSet condSet = new clsWhereSet(false);
				foreach (Hashtable item in arrList)
				{
					string id = clsArrayOpr.GetHashTableString(item, dtSECDataRole.FLD_NAME_DataRoleID);
					string skey = clsArrayOpr.GetHashTableString(item, dtSECDataRole.FLD_NAME_SYS_UpdatedKey);
					if (!string.IsNullOrEmpty(id))
					{
						clsWhereSet idSet = new clsWhereSet(true);
						idSet.AddItem(dtSECDataRole.FLD_NAME_DataRoleID, id);
						idSet.AddItem(dtSECDataRole.FLD_NAME_SYS_UpdatedKey, skey);
						condSet.AddItem(idSet);
					}
				}
				spInfo.mWhereSet.AddItem(condSet);
				result = dataOpr.Update(spInfo);
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
			return result;
		}
        /// <summary>
        /// 系统数据角色内容逻辑删
        /// </summary>
        /// <param name="arrList"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int Set_DataRoleItems_Delete(ArrayList arrList, out string errMsg)
        {
            // Unlike the methods above, this one physically deletes item rows and returns the
            // count from Delete. Exceptions are reported through errMsg with a result of 0.
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr dataOpr = new dtBaseOpr(new dtSECDataRoleItems(this._CurUserInfo), this._CurDataProvider);
                clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
                clsWhereSet condSet = new clsWhereSet(false);
                foreach (Hashtable item in arrList)
                {
                    string id = clsArrayOpr.GetHashTableString(item, dtSECDataRoleItems.FLD_NAME_DataRoleItemID);
                    if (!string.IsNullOrEmpty(id))
                    {
                        // Each non-empty DataRoleItemID goes straight into the outer set built
                        // with false. No update key is checked, so a row is removed even if it
                        // changed after it was read.
                        condSet.AddItem(dtSECDataRoleItems.FLD_NAME_DataRoleItemID, id);
                    }
                }
                spInfo.mWhereSet.AddItem(condSet);
                result = dataOpr.Delete(spInfo);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 数据角色内容清单
        /// </summary>
        /// <param name="dataRoleID"></param>
        /// <param name="startPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="iCount"></param>
        ///  <returns></returns>
        public ArrayList Get_DataRowItems_List(string dataRoleID, int startPage, int pageSize, out int iCount)
		{
			// Pages through the item view for one data role, ordered by data source category,
			// source name and database name.
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECDataRoleItemsVw(this._CurUserInfo), this._CurDataProvider);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			if (startPage > -1)
			{
				spInfo.mStartPage = startPage;
			}
			if (pageSize > -1)
			{
				spInfo.mPageSize = pageSize;
			}
			// The filter uses the field name declared on dtSECDataRoleItems while the query runs
			// against dtSECDataRoleItemsVw.
			spInfo.mWhereSet.AddItem(dtSECDataRoleItems.FLD_NAME_DataRoleID, dataRoleID);
			spInfo.mOrderBySet.AddOrderBy(dtSECDataRoleItemsVw.FLD_NAME_DataSourceCategory);
			spInfo.mOrderBySet.AddOrderBy(dtSECDataRoleItemsVw.FLD_NAME_DSName);
			spInfo.mOrderBySet.AddOrderBy(dtSECDataRoleItemsVw.FLD_NAME_DatabaseName);
			iCount = dataOpr.mDataAccessProvider.ExecuteCount(spInfo);
			return dataOpr.SearchIntoArrayList(spInfo);
		}

		/// <summary>
		/// 系统数据角色详细项目更新
		/// </summary>
		/// <param name="htItem"></param>
		/// <returns></returns>
		public ArrayList Set_DataRoleItem_Update(Hashtable htItem)
		{
			ArrayList refValList = new ArrayList();
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECDataRoleItems(this._CurUserInfo), this._CurDataProvider);
			// DataRoleID and AccountID are read from htItem before the save, to check whether this
			// pair is already linked.
			string dataRoleID = clsArrayOpr.GetHashTableString(htItem, dtSECDataRoleItems.FLD_NAME_DataRoleID);
			string accID = clsArrayOpr.GetHashTableString(htItem, dtSECDataRoleItems.FLD_NAME_AccountID);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			spInfo.mWhereSet.AddItem(dtSECDataRoleItems.FLD_NAME_AccountID, accID);
			spInfo.mWhereSet.AddItem(dtSECDataRoleItems.FLD_NAME_DataRoleID, dataRoleID);
			// The count goes directly through _CurDataProvider rather than through
			// dataOpr.mDataAccessProvider as the list methods do.
			if (this._CurDataProvider.ExecuteCount(spInfo) < 1)
			{
				// The save runs only when no row links this account to this data role. The result
				// of FulfillUserOperate is not checked, so the caller sees only what it put into
				// refValList; when the pair already exists, the list is empty.
				dataOpr.FulfillUserOperate(htItem, refValList);
			}
			return refValList;
		}

		/// <summary>
		/// 系统操作清单
		/// </summary>
		/// <param name="key"></param>
		/// <param name="startPage"></param>
		/// <param name="pageSize"></param>
		/// <param name="iCount"></param>
		/// <param name="isOnlyEnabled"></param>
		/// <returns></returns>
		public ArrayList Get_SysOperation(string key, bool isOnlyEnabled, int startPage, int pageSize, out int iCount)
		{
			// Lists system operations, matching the key against both OprTitle and OprKey in one
			// nested set.
			key = clsString.GetSafeString(key);
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysOperation(this._CurUserInfo), this._CurDataProvider);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			if (startPage > -1)
			{
				spInfo.mStartPage = startPage;
			}
			if (pageSize > -1)
			{
				spInfo.mPageSize = pageSize;
			}
			if (!string.IsNullOrEmpty(key))
			{
				clsWhereSet condSet = new clsWhereSet(false);
				condSet.AddItem(dtSECSysOperation.FLD_NAME_OprTitle, enuSQLCompare.enuLikeAll, key);
				condSet.AddItem(dtSECSysOperation.FLD_NAME_OprKey, enuSQLCompare.enuLikeAll, key);
				spInfo.mWhereSet.AddItem(condSet);
			}
			spInfo.mWhereSet.AddItem(dtSECSysOperation.FLD_NAME_IsDeleted, 0);
			if (isOnlyEnabled)
			{
				spInfo.mWhereSet.AddItem(dtSECSysOperation.FLD_NAME_IsEnabled, 1);
			}
			// Ordered by category, then sort value, then key, then IsEnabled, so operations of one
			// category stay together in their set order.
			spInfo.mOrderBySet.AddOrderBy(dtSECSysOperation.FLD_NAME_OprCategory);
			spInfo.mOrderBySet.AddOrderBy(dtSECSysOperation.FLD_NAME_OprSortBy);
			spInfo.mOrderBySet.AddOrderBy(dtSECSysOperation.FLD_NAME_OprKey);
			spInfo.mOrderBySet.AddOrderBy(dtSECSysOperation.FLD_NAME_IsEnabled);
			iCount = dataOpr.mDataAccessProvider.ExecuteCount(spInfo);
			return dataOpr.SearchIntoArrayList(spInfo);
		}

		/// <summary>
		/// 系统操作项目
		/// </summary>
		/// <param name="oprID"></param>
		/// <returns></returns>
		public Hashtable Get_SysOperation_Item(string oprID)
		{
			// Returns one system operation row by ID as a hashtable.
			oprID = clsString.GetSafeString(oprID);
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysOperation(this._CurUserInfo), this._CurDataProvider);
			return dataOpr.SearchByIDIntoHashTable(oprID);
		}

		/// <summary>
		/// 系统操作更新
		/// </summary>
		/// <param name="htItem"></param>
		/// <returns></returns>
		public ArrayList Set_SysOperation_Update(Hashtable htItem)
		{
			ArrayList refValList = new ArrayList();
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysOperation(this._CurUserInfo), this._CurDataProvider);
			// A failed save returns null; otherwise the saved rows are returned.
			if (!dataOpr.FulfillUserOperate(htItem, refValList))
			{
				return null;
			}
			return refValList;
		}

		/// <summary>
		/// 系统操作逻辑删
		/// </summary>
		/// <param name="arrList"></param>
		/// <param name="errMsg"></param>
		/// <returns></returns>
		public int Set_SysOperation_LogicDelete(ArrayList arrList, out string errMsg)
		{
			int result = 0;
			errMsg = string.Empty;
			try
			{
				// Same soft-delete pattern, matching on OprID and SYS_UpdatedKey.
				dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysOperation(this._CurUserInfo), this._CurDataProvider);
				clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
				spInfo.mUpdateSet.AddItem(dtSECSysOperation.FLD_NAME_IsDeleted, 1);
				spInfo.mUpdateSet.AddItem(dtSECSysOperation.FLD_NAME_SYS_UpdatedBy, this._CurUserInfo.mUserID);
				spInfo.mUpdateSet.AddItem(dtSECSysOperation.FLD_NAME_SYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
				clsWhereSet condSet = new clsWhereSet(false);
				foreach (Hashtable item in arrList)
				{
					string id = clsArrayOpr.GetHashTableString(item, dtSECSysOperation.FLD_NAME_OprID);
					string skey = clsArrayOpr.GetHashTableString(item, dtSECSysOperation.FLD_NAME_SYS_UpdatedKey);
					if (!string.IsNullOrEmpty(id))
					{
						clsWhereSet idSet = new clsWhereSet(true);
						idSet.AddItem(dtSECSysOperation.FLD_NAME_OprID, id);
						idSet.AddItem(dtSECSysOperation.FLD_NAME_SYS_UpdatedKey, skey);
						condSet.AddItem(idSet);
					}
				}
				spInfo.mWhereSet.AddItem(condSet);
				result = dataOpr.Update(spInfo);
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
			return result;
		}

		/// <summary>
		/// 系统功能操作列树
		/// </summary>
		/// <param name="oprIDs"></param>
		/// <returns></returns>
		public ArrayList Get_SysFunctionOprItems_ForTree(string oprIDs)
		{
			// Null or empty oprIDs returns an empty list without querying.
			if (!string.IsNullOrEmpty(oprIDs))
			{
				dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysOperation(this._CurUserInfo), this._CurDataProvider);
				clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
				spInfo.mSelectSet.AddSelItem(dtSECSysOperation.FLD_NAME_OprID);
				spInfo.mSelectSet.AddSelItem(dtSECSysOperation.FLD_NAME_OprKey);
				spInfo.mSelectSet.AddSelItem(dtSECSysOperation.FLD_NAME_OprTitle);
				spInfo.mWhereSet.AddItem(dtSECSysOperation.FLD_NAME_IsDeleted, 0);
				spInfo.mWhereSet.AddItem(dtSECSysOperation.FLD_NAME_IsEnabled, 1);
				// The condition CHARINDEX(OprID, 'list') > 0 keeps operations whose ID appears
				// inside the oprIDs text. For example, with "A1,B2" the ID B2 is found at position
				// 4, so it is included. Single quotes are doubled so the text stays within the SQL
				// string literal.
				spInfo.mWhereSet.AddItem(string.Format("CHARINDEX({0},'{1}')", dtSECSysOperation.FLD_NAME_OprID, oprIDs.Replace("'", "''")), enuSQLCompare.enuBig, 0);
				spInfo.mOrderBySet.AddOrderBy(dtSECSysOperation.FLD_NAME_OprSortBy);
				return dataOpr.SearchIntoArrayList(spInfo);
			}
			else
			{
				// Callers can iterate the result without a null check.
				return new ArrayList();
			}
		}

		/// <summary>
		/// 系统功能列树
		/// </summary>
		/// <returns></returns>
		public ArrayList Get_SysFunctionList_ForTree()
		{
			// Returns the function tree nodes that are not deleted, with only ID, parent ID and
			// icon key. They are ordered by sort value and then by structure path.
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysFunctionVw(this._CurUserInfo), this._CurDataProvider);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_FunID);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_ParentFunID);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_IconKey);
			spInfo.mWhereSet.AddItem(dtSECSysFunctionVw.FLD_NAME_IsDeleted, 0);
			spInfo.mOrderBySet.AddOrderBy(dtSECSysFunctionVw.FLD_NAME_FunSortBy);
			spInfo.mOrderBySet.AddOrderBy(dtSECSysFunctionVw.FLD_NAME_FunStructurePath);
			return dataOpr.SearchIntoArrayList(spInfo);
		}

		/// <summary>
		/// 系统功能列表
		/// </summary>
		/// <returns></returns>
		public ArrayList Get_SysFunctionList()
		{
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysFunctionVw(this._CurUserInfo), this._CurDataProvider);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			// DISTINCT removes identical rows that the view might return for one function, for
			// example through joins to its operations.
			spInfo.mSelectSet.mIsDistinct = true;
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_FunTitle);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_IconKey);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_FunKey);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_FunURL);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_IsPopup);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_IsEnabled);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_FunSortBy);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_MenuType);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_SYS_UpdatedKey);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_FunID);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_ParentFunID);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_FunStructurePath);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_ParentFunStrucutrePath);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_FunOprSet);
			spInfo.mWhereSet.AddItem(dtSECSysFunctionVw.FLD_NAME_IsDeleted, 0);
			// Ordering by the parent's structure path first keeps siblings together; within a
			// group, rows follow FunSortBy and then the title.
			spInfo.mOrderBySet.AddOrderBy(dtSECSysFunctionVw.FLD_NAME_ParentFunStrucutrePath);
			spInfo.mOrderBySet.AddOrderBy(dtSECSysFunctionVw.FLD_NAME_FunSortBy);
			spInfo.mOrderBySet.AddOrderBy(dtSECSysFunctionVw.FLD_NAME_FunTitle);
			return dataOpr.SearchIntoArrayList(spInfo);
		}

		/// <summary>
		/// 系统功能列更新
		/// </summary>
		/// <param name="htItem"></param>
		/// <param name="oprIDs"></param>
		/// <returns></returns>
		public ArrayList Set_SysFunction_Update(Hashtable htItem, List<string> oprIDs)
		{
			ArrayList refValList = new ArrayList();
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysFunction(this._CurUserInfo), this._CurDataProvider);
			// A failed save returns null before the structure path or operation links are touched.
			if (!dataOpr.FulfillUserOperate(htItem, refValList))
			{
				return null;
			}
			if (refValList != null && refValList.Count > 0)
			{
				string funID = clsArrayOpr.GetHashTableString(refValList[0] as Hashtable, dtSECSysFunction.FLD_NAME_FunID);
				// The structure path is recalculated before the operation links are replaced, so
				// the path is already updated even if the link rebuild later throws.
				Set_SysFunction_StructurePath(funID);
				// 批量功能操作
				dataOpr = new dtBaseOpr(new dtSECSysFunctionOpr(this._CurUserInfo), this._CurDataProvider);
				// All existing operation links of the function are deleted; oprIDs then becomes
				// its complete set, and it must not be null.
				clsQuery spDel = dataOpr.mCurDataInfo.GetQuerySet();
				spDel.mWhereSet.AddItem(dtSECSysFunctionOpr.FLD_NAME_FunID, funID);
				dataOpr.Delete(spDel);
				dtSECSysFunctionOpr da = new dtSECSysFunctionOpr(this._CurUserInfo);
				// One dtSECSysFunctionOpr object is reused, with New() called before each insert.
				foreach (string item in oprIDs)
				{
					da.New();
					da.mFunID = funID;
					da.mOprID = item;
					dataOpr.Insert(da);
				}
			}
			return refValList;
		}

		/// <summary>
		/// 系统功能列逻辑删
		/// </summary>
		/// <param name="arrList"></param>
		/// <param name="errMsg"></param>
		/// <returns></returns>
		public int Set_SysFunction_LogicDelete(ArrayList arrList, out string errMsg)
		{
			int result = 0;
			errMsg = string.Empty;
			// The child check runs outside the try, so any exception it throws reaches the caller
			// instead of going into errMsg.
			if (this.hasSubSysFunction(arrList))
			{
				// If any selected function still has a child that is not deleted, nothing is
				// marked, 0 is returned and errMsg is set to this fixed text.
				errMsg = "子目录不为空.";
				return result;
			}
			try
			{
				// Same soft-delete pattern, matching on FunID and SYS_UpdatedKey.
				dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysFunction(this._CurUserInfo), this._CurDataProvider);
				clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
				spInfo.mUpdateSet.AddItem(dtSECSysFunction.FLD_NAME_IsDeleted, 1);
				spInfo.mUpdateSet.AddItem(dtSECSysFunction.FLD_NAME_SYS_UpdatedBy, this._CurUserInfo.mUserID);
				spInfo.mUpdateSet.AddItem(dtSECSysFunction.FLD_NAME_SYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
				clsWhereSet condSet = new clsWhereSet(false);
				foreach (Hashtable item in arrList)
				{
					string id = clsArrayOpr.GetHashTableString(item, dtSECSysFunction.FLD_NAME_FunID);
					string skey = clsArrayOpr.GetHashTableString(item, dtSECSysFunction.FLD_NAME_SYS_UpdatedKey);
					if (!string.IsNullOrEmpty(id))
					{
						clsWhereSet idSet = new clsWhereSet(true);
						idSet.AddItem(dtSECSysFunction.FLD_NAME_FunID, id);
						idSet.AddItem(dtSECSysFunction.FLD_NAME_SYS_UpdatedKey, skey);
						condSet.AddItem(idSet);
					}
				}
				spInfo.mWhereSet.AddItem(condSet);
				result = dataOpr.Update(spInfo);
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
			return result;
		}

		/// <summary>
		/// 是否有子功能
		/// </summary>
		/// <param name="arrList"></param>
		/// <returns></returns>
		public bool hasSubSysFunction(ArrayList arrList)
		{
			// Returns true when any function that is not deleted has one of the given functions as
			// its parent.
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysFunction(this._CurUserInfo), this._CurDataProvider);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			clsWhereSet condSet = new clsWhereSet(false);
			foreach (Hashtable item in arrList)
			{
				// Every FunID in arrList is added as a ParentFunID condition in one outer set
				// built with false. Unlike the delete loop, empty IDs are not skipped here.
				condSet.AddItem(dtSECSysFunction.FLD_NAME_ParentFunID, clsArrayOpr.GetHashTableString(item, dtSECSysFunction.FLD_NAME_FunID));
			}
			spInfo.mWhereSet.AddItem(condSet);
			spInfo.mWhereSet.AddItem(dtSECSysFunction.FLD_NAME_IsDeleted, 0);
			// Only the count is needed, so no rows are fetched.
			return dataOpr.mDataAccessProvider.ExecuteCount(spInfo) > 0;
		}

		/// <summary>
		/// 系统功能项目
		/// </summary>
		/// <param name="funID"></param>
		/// <returns></returns>
		public Hashtable Get_SysFunction_Item(string funID)
		{
			// Reads from the function view rather than the table, so the returned hashtable
			// includes view columns such as the parent's structure path.
			funID = clsString.GetSafeString(funID);
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysFunctionVw(this._CurUserInfo), this._CurDataProvider);
			return dataOpr.SearchByIDIntoHashTable(funID);
		}

		/// <summary>
		/// 系统功能路径
		/// </summary>
		/// <param name="funID"></param>
		public void Set_SysFunction_StructurePath(string funID)
		{
			// 父级功能路径构造
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysFunctionVw(this._CurUserInfo), this._CurDataProvider);
			// Looks up the function's parent ID and the parent's structure path in the view. If
			// funID has no row, nothing is updated.
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_ParentFunID);
			spInfo.mSelectSet.AddSelItem(dtSECSysFunctionVw.FLD_NAME_ParentFunStrucutrePath);
			spInfo.mWhereSet.AddItem(dtSECSysFunctionVw.FLD_NAME_FunID, funID);
			ArrayList refRetVal = dataOpr.SearchIntoArrayList(spInfo);
			if (refRetVal != null && refRetVal.Count > 0)
			{
				string path = clsArrayOpr.GetHashTableString(refRetVal[0] as Hashtable, dtSECSysFunctionVw.FLD_NAME_ParentFunStrucutrePath);
				string parentFunID = clsArrayOpr.GetHashTableString(refRetVal[0] as Hashtable, dtSECSysFunctionVw.FLD_NAME_ParentFunID);
				// The new path is the parent's path with the parent ID appended directly, with no
				// separator. For example, a parent path of "P1" and a parent ID of "P2" give
				// "P1P2", while an empty parent path gives just "P2".
				if (string.IsNullOrEmpty(path))
				{
					path = parentFunID;
				}
				else
				{
					path += parentFunID;
				}
				dtBaseOpr dataOprSub = new dtBaseOpr(new dtSECSysFunction(this._CurUserInfo), this._CurDataProvider);
				clsQuery spSub = dataOprSub.mCurDataInfo.GetQuerySet();
				spSub.mUpdateSet.AddItem(dtSECSysFunction.FLD_NAME_FunStructurePath, path);
				// The update matches ParentFunID, so every function under the same parent receives
				// the path, including the one just saved.
				spSub.mWhereSet.AddItem(dtSECSysFunction.FLD_NAME_ParentFunID, parentFunID);
				dataOprSub.Update(spSub);
			}
		}

		/// <summary>
		/// 功能包含操作列表
		/// </summary>
		/// <param name="funID"></param>
		/// <returns></returns>
		public ArrayList Get_SysFunction_OprList(string funID)
		{
			// Returns the enabled operations of one function that are not deleted, ordered by each
			// operation's sort value.
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysFunctionOprVw(this._CurUserInfo), this._CurDataProvider);
			clsQuery spInfo = dataOpr.mCurDataInfo.GetQuerySet();
			spInfo.mWhereSet.AddItem(dtSECSysFunctionOprVw.FLD_NAME_FunID, funID);
			spInfo.mWhereSet.AddItem(dtSECSysFunctionOprVw.FLD_NAME_IsEnabled, 1);
			spInfo.mWhereSet.AddItem(dtSECSysFunctionOprVw.FLD_NAME_IsDeleted, 0);
			spInfo.mOrderBySet.AddOrderBy(dtSECSysFunctionOprVw.FLD_NAME_OprSortBy);
			return dataOpr.SearchIntoArrayList(spInfo);
		}

		/// <summary>
		/// 系统功能操作列表
		/// </summary>
		/// <returns></returns>
		public ArrayList Get_SysFunctionOprList()
		{
			dtBaseOpr dataOpr = new dtBaseOpr(new dtSECSysFunctionOprVw(this._CurUserInfo), this._CurDataProvider);
			clsQuery qs = dataOpr.mCurDataInfo.GetQuerySet();
			// Returns all enabled function-operation pairs that are not deleted, grouped by FunID
			// and then ordered by operation sort value.
			qs.mSelectSet.mIsDistinct = true;
			qs.mSelectSet.AddSelItem(dtSECSysFunctionOprVw.FLD_NAME_FunOprID);
			qs.mSelectSet.AddSelItem(dtSECSysFunctionOprVw.FLD_NAME_FunID);
			qs.mSelectSet.AddSelItem(dtSECSysFunctionOprVw.FLD_NAME_OprID);
			qs.mSelectSet.AddSelItem(dtSECSysFunctionOprVw.FLD_NAME_OprKey);
			qs.mSelectSet.AddSelItem(dtSECSysFunctionOprVw.FLD_NAME_OprTitle);
			qs.mWhereSet.AddItem(dtSECSysFunctionOprVw.FLD_NAME_IsDeleted, 0);
			qs.mWhereSet.AddItem(dtSECSysFunctionOprVw.FLD_NAME_IsEnabled, 1);
			qs.mOrderBySet.AddOrderBy(dtSECSysFunctionOprVw.FLD_NAME_FunID);
            qs.mOrderBySet.AddOrderBy(dtSECSysFunctionOprVw.FLD_NAME_OprSortBy);
			return dataOpr.SearchIntoArrayList(qs);
		}

		/// <summary>
		/// 功能权限验证
		/// </summary>
		/// <param name="funKey"></param>
		/// <returns></returns>
		public bool Validate_User_Feature(string funKey)
		{
			bool result = false;
			// A null or empty funKey returns false without calling the procedure.
			if (!string.IsNullOrEmpty(funKey))
			{
				procSECValidateUserFeatureAccess proc = new procSECValidateUserFeatureAccess(this._CurDataProvider);
				proc.mAccountID = this._CurUserInfo.mAccountID;
				proc.mFunctionKey = funKey;
				proc.ProcExecute();
				// Access is granted only when the procedure's check result equals "PASS" exactly,
				// in the same case; any other value counts as denied.
				result = (proc.mChkResult == "PASS");
			}
			return result;
		}
	}
}
